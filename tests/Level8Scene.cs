using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level8 scene's part: the UI root with the typewriter phone "Mobile", the groups "Group1".. (only
/// the first shown), each with its player, the girl and the five scrolling layers, and the group manager.
/// </summary>
public static class Level8Scene
{
    /// <summary>Loads "level8" through the game's scene router.</summary>
    public static HorizontalGroupManager Load()
    {
        HorizontalGroupManager manager = null;
        UnityHost.RegisterScene("level8", () => manager = Build());
        GameScene.Instance.ChangeScene(8);
        Kit.Run(0.1f);
        return manager;
    }

    private static HorizontalGroupManager Build()
    {
        Kit.Make<UIManager>("UI", ui =>
        {
            NewMobileController mobile = Kit.Add<NewMobileController>(ui.root, "Mobile");
            Kit.Add<Text>(mobile.transform, "input");
            mobile.inputController = Kit.Add<TW_MultiStrings_Regular>(mobile.transform, "input");
            mobile.maximumClick = 0;
            mobile.thresholdTime = 0.01f;
            mobile.inputBtnList = new List<Button> { Kit.Add<Button>(mobile.transform, "btn1"), Kit.Add<Button>(mobile.transform, "btn2") };
            mobile.gameObject.SetActive(false);
        });
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        List<HorizontalGroup> groups = new List<HorizontalGroup>();
        for (int n = 1; n <= 4; n++)
        {
            groups.Add(Kit.Make<HorizontalGroup>("Group" + n, g =>
            {
                g.player = Player(g.transform, "player");
                g.player.tag = "Player";
                g.otherPlayer = Player(g.transform, "girl");
                g.horizontal = Kit.Add<Scroller>(g.transform, "Horizontal");
                g.horizontal.speedCoefficient = 1f;
                foreach (string layer in new[] { "Farthest", "Far", "Middle", "Near", "Nearest" })
                {
                    Kit.Set(g.horizontal, layer.ToLower(), Kit.Path(g.horizontal.transform, layer).transform);
                    Kit.Set(g.horizontal, layer.ToLower() + "Speed", 1f);
                }
            }));
            groups[n - 1].gameObject.SetActive(n == 1);
        }
        return Kit.Make<HorizontalGroupManager>("Manager", m => m.horizontalGroups = groups);
    }

    private static PlayerController Player(Transform group, string name)
    {
        PlayerController p = Kit.Add<PlayerController>(group, name);
        Kit.Add<Animator>(p.transform, "boy");
        Kit.Add<Animator>(p.transform, "boyandgirl");
        Kit.Path(p.transform, "boy/shadow");
        p.gameObject.AddComponent<BoxCollider2D>();
        p.isSingle = true;
        p.jumpHeight = 2f;
        p.upTime = 0.3f;
        p.downTime = 0.3f;
        return p;
    }

    /// <summary>
    /// The mini-game of a panel: a ProhibitArea with one bar at 50 creeping left 10 a second, lost at 10,
    /// won once a tap on "grow/item1/click" pushes it past 90.
    /// </summary>
    public static ProhibitArea Game(Transform panel)
    {
        ProhibitArea game = Kit.Add<ProhibitArea>(panel, "game");
        game.areaSpeed = new List<float> { 10f };
        game.redeuceWidth = 50f;
        ((RectTransform)Kit.Path(game.transform, "diearea").transform).sizeDelta = new Vector2(10f, 10f);
        ((RectTransform)Kit.Path(game.transform, "bornarea").transform).sizeDelta = new Vector2(10f, 10f);
        Kit.Path(game.transform, "bg");
        Animator bar = Kit.Add<Animator>(game.transform, "grow/item1");
        bar.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("idle", 1f), new AnimationClip("g", 0.2f));
        ((RectTransform)bar.transform).anchoredPosition = new Vector2(50f, 0f);
        Kit.Add<Button>(bar.transform, "click");
        game.gameObject.SetActive(false);
        return game;
    }

    /// <summary>Wins the shown mini-game with one tap and waits for its result.</summary>
    public static void Win(ProhibitArea game)
    {
        Kit.Click(game, "grow/item1/click");
        Kit.Run(1.2f);
    }

    /// <summary>The panel of type T shown under the UI root.</summary>
    public static T Panel<T>() where T : Component
    {
        return UIManager.instance.root.GetComponentInChildren<T>();
    }

    /// <summary>The current group.</summary>
    public static HorizontalGroup Group()
    {
        return HorizontalGroupManager.instance.horizontalGroups[HorizontalGroupManager.instance.curIndex];
    }

    /// <summary>The player walks into the trigger.</summary>
    public static void Touch(Component trigger)
    {
        UnityHost.TriggerEnter(trigger.gameObject, Group().player.GetComponent<BoxCollider2D>());
    }
}
