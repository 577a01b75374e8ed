using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "HorizontalScene" asset's part: the UI root with UIManager, HorizontalSceneManager with its
/// Scroller layers and sakura, the menu (time texts, six hearts, break effect), and what a stage
/// loads from Resources: its content (ItemGroup with items item1..itemN opening groupUI in order,
/// the last one UI_End, and the "end" flag before it), its player, and the start and end popups.
/// A stage is entered as the game enters it: GameScene.ChangeScene(id).
/// </summary>
public static class StageScene
{
    public static UIManager ui;
    public static HorizontalMenu menu;

    /// <summary>Registers the scene, the start and end popups, and stage id's player and content.</summary>
    public static ItemGroup Register(int id, PopupType type, params EnumPopupUI[] groupUI)
    {
        UnityHost.RegisterScene("HorizontalScene", Build);
        Kit.Prefab<UI_Start>("popup/StartPopup", p => Tween(p.transform, "Image", 0.5f).gameObject.SetActive(false));
        Kit.Prefab<UI_End>("popup/EndPopup", p =>
        {
            p.stayTime = 1f;
            Kit.Add<Text>(p.transform, "success/Image/Text");
            Kit.Add<Button>(p.transform, "success/home");
            Kit.Add<Button>(p.transform, "success/next");
            Kit.Add<Button>(p.transform, "fail/home");
            Kit.Add<Button>(p.transform, "fail/restart");
            Kit.Add<Text>(p.transform, "fail/tips");
            Tween(p.transform, "end/Image", 0.5f);
            Kit.Path(p.transform, "end/anim").SetActive(false);
            foreach (string s in new[] { "success", "fail", "end" })
            {
                p.transform.Find(s).gameObject.SetActive(false);
            }
        });
        Player(id, true);
        Kit.Prefab<SpriteRenderer>("Background/bgFar" + id);
        return Content(id, type, groupUI);
    }

    /// <summary>A DOTweenAnimation at the path, playing for its duration when shown.</summary>
    public static DOTweenAnimation Tween(Transform root, string path, float duration)
    {
        DOTweenAnimation t = Kit.Add<DOTweenAnimation>(root, path);
        t.duration = duration;
        return t;
    }

    /// <summary>Stage id's content: item i opens groupUI[i-1]; "end" (HorizontalEndController) names stage id+1 next.</summary>
    public static ItemGroup Content(int id, PopupType type, params EnumPopupUI[] groupUI)
    {
        return Kit.Prefab<ItemGroup>("ContentPosition/contentPostion" + id, g =>
        {
            g.groupUI = new List<EnumPopupUI>(groupUI);
            for (int i = 1; i <= groupUI.Length; i++)
            {
                ItemController item = Kit.Add<ItemController>(g.transform, "item" + i);
                item.index = i;
                item.popupType = EnumPopupUI.UI_End == groupUI[i - 1] ? PopupType.Assign : type;
            }
            HorizontalEndController end = Kit.Add<HorizontalEndController>(g.transform, "end");
            end.nextSceneType = GameScene.SceneType.Horizontal;
            end.nextSceneID = id + 1;
            SceneBlackController black = Kit.Add<SceneBlackController>(g.transform, "positionblack1");
            black.gameObject.AddComponent<SpriteRenderer>();
            black.delayTime = 0.2f;
            black.duration = 0.5f;
            black.desColor = Color.black;
        });
    }

    /// <summary>Stage id's player: tagged "Player" with a collider, "boy" (with shadow) and "boyandgirl" animators, a hidden soul.</summary>
    public static PlayerController Player(int id, bool single)
    {
        return Kit.Prefab<PlayerController>("Player/player" + id, p =>
        {
            p.tag = "Player";
            p.isSingle = single;
            p.gameObject.AddComponent<BoxCollider2D>();
            Kit.Add<Animator>(p.transform, "boy");
            Kit.Add<Animator>(p.transform, "boyandgirl");
            p.soul = Kit.Add<SoulController>(p.transform, "soul");
            p.soul.anim = p.soul.gameObject.AddComponent<Animator>();
            p.soul.gameObject.AddComponent<SpriteRenderer>();
            p.soul.sperateDistance = 2f;
            p.soul.catchingSpeed = 4f;
            p.soul.gameObject.SetActive(false);
        }, "boy/shadow");
    }

    /// <summary>Builds the scene's objects (the scene builder registered for "HorizontalScene").</summary>
    public static void Build()
    {
        ui = Kit.Make<UIManager>("Canvas");
        Scroller scroller = Kit.Make<Scroller>("Scroller", s =>
        {
            s.speedCoefficient = 1f;
            s.farthestSpeed = 0.5f;
            s.farSpeed = 1f;
            s.middleSpeed = 2f;
            s.nearSpeed = 3f;
            s.nearestSpeed = 4f;
        });
        menu = Kit.Make<HorizontalMenu>("menu", m =>
        {
            foreach (string t in new[] { "time/year", "time/month", "time/day" })
            {
                Kit.Add<Text>(m.transform, t);
            }
            for (int i = 1; i <= 6; i++)
            {
                Kit.Path(m.transform, "heart/red/" + i);
            }
            Kit.Path(m.transform, "heart/middle");
            Kit.Path(m.transform, "heart/right");
            Animator brk = Kit.Add<Animator>(m.transform, "break");
            brk.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("break", 0.5f));
            brk.gameObject.SetActive(false);
        });
        menu.transform.SetParent(ui.transform, false);
        Kit.Make<HorizontalSceneManager>("HorizontalSceneManager", m =>
        {
            m.horizontal = scroller;
            m.menu = menu;
        });
    }

    /// <summary>Enters stage id through the game's router and lets UI_Start close.</summary>
    public static HorizontalSceneManager Load(int id)
    {
        GameScene.Instance.ChangeScene(id);
        Kit.Run(1f);
        return HorizontalSceneManager.instance;
    }

    /// <summary>The loaded content's object at the path.</summary>
    public static GameObject Find(string path)
    {
        return Kit.Field<GameObject>(HorizontalSceneManager.instance, "goContentPosition").transform.Find(path).gameObject;
    }

    /// <summary>The player walks into the content's object at the path (the physics engine's trigger).</summary>
    public static void Touch(string path)
    {
        UnityHost.TriggerEnter(Find(path), HorizontalSceneManager.instance.ctrlPlayer.GetComponent<Collider2D>());
    }

    /// <summary>The panel of type T shown under the UI root, or null.</summary>
    public static T Panel<T>() where T : UIPanelBase
    {
        return ui.root.GetComponentInChildren<T>();
    }
}
