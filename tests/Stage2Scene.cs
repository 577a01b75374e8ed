using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage 2's part of the scene assets: the UI root, the stage manager with its menu's hearts, and
/// the pieces the C1-C10 panels look up (animators with clip lengths, tweens, a mini-game).
/// </summary>
public static class Stage2Scene
{
    /// <summary>The stage with a UI root and a menu of six empty hearts, as stage 2 starts.</summary>
    public static HorizontalMenu Stage()
    {
        Kit.Make<UIManager>("UI");
        HorizontalMenu menu = Kit.Make<HorizontalMenu>("menu", m =>
        {
            foreach (string p in new[] { "time/year", "time/month", "time/day" })
            {
                Kit.Add<Text>(m.transform, p);
            }
            Kit.Add<RectTransform>(m.transform, "heart/middle");
            Kit.Add<RectTransform>(m.transform, "heart/right");
            Anim(m.transform, "break", 0.5f).gameObject.SetActive(false);
            for (int i = 1; i <= 6; i++)
            {
                Kit.Path(m.transform, "heart/red/" + i);
            }
        });
        Kit.Make<HorizontalSceneManager>("stage", s => s.menu = menu);
        menu.OnInit(2, 4);
        return menu;
    }

    /// <summary>The red hearts the menu shows or is popping in.</summary>
    public static int Hearts(HorizontalMenu menu)
    {
        Transform red = menu.transform.Find("heart/red");
        int n = 0;
        for (int i = 0; i < red.childCount; i++)
        {
            n += 0f < red.GetChild(i).localScale.x ? 1 : 0;
        }
        return n;
    }

    /// <summary>An Animator at the path whose first clip lasts the given seconds.</summary>
    public static Animator Anim(Transform root, string path, params float[] lengths)
    {
        Animator a = Kit.Add<Animator>(root, path);
        AnimationClip[] clips = new AnimationClip[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            clips[i] = new AnimationClip("clip" + i, lengths[i]);
        }
        a.runtimeAnimatorController = new RuntimeAnimatorController(clips);
        return a;
    }

    /// <summary>A hidden object at the path with a tween that plays when it shows.</summary>
    public static DOTweenAnimation Tween(Transform root, string path, float duration)
    {
        DOTweenAnimation t = Kit.Add<DOTweenAnimation>(root, path);
        t.duration = duration;
        t.gameObject.SetActive(false);
        return t;
    }

    /// <summary>
    /// The panel's mini-game (a ProhibitArea with one bar): a tap on its bar wins, leaving it
    /// alone loses in under a second.
    /// </summary>
    public static ProhibitArea Game(Transform panel)
    {
        ProhibitArea g = Kit.Add<ProhibitArea>(panel, "game");
        g.areaSpeed.Add(100f);
        g.redeuceWidth = 50f;
        Kit.Add<RectTransform>(g.transform, "bg").sizeDelta = new Vector2(100f, 10f);
        Kit.Add<RectTransform>(g.transform, "diearea").sizeDelta = new Vector2(10f, 10f);
        Kit.Add<RectTransform>(g.transform, "bornarea").sizeDelta = new Vector2(10f, 10f);
        Kit.Add<RectTransform>(g.transform, "grow/item1").anchoredPosition = new Vector2(50f, 0f);
        Anim(g.transform, "grow/item1", 0.1f, 0.1f);
        Kit.Add<Button>(g.transform, "grow/item1/click");
        g.gameObject.SetActive(false);
        return g;
    }

    /// <summary>A tap on the running mini-game's bar, then time for it to report its win.</summary>
    public static void Win(Component panel)
    {
        Kit.Click(panel, "game/grow/item1/click");
        Kit.Run(1.2f);
    }

    /// <summary>Registers the panel's prefab, opens it as its stage item does and lets it start.</summary>
    public static T Show<T>(EnumPopupUI ui, string path, Action<T> setup) where T : UIPanelBase
    {
        Kit.Prefab(path, setup);
        UIManager.instance.ShowUI(ui);
        Kit.Run(0.1f);
        Transform root = UIManager.instance.root;
        return root.GetChild(root.childCount - 1).GetComponent<T>();
    }
}
