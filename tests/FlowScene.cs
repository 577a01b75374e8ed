using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The flow's scene parts: "HorizontalScene" with its UI root and stage manager, and the start and
/// end panels' prefabs, holding only what GameScene, UI_Start and UI_End look up.
/// </summary>
public static class FlowScene
{
    /// <summary>Registers "HorizontalScene"; counts how often it was built.</summary>
    public static int builds;

    public static void Horizontal()
    {
        builds = 0;
        UnityHost.RegisterScene("HorizontalScene", () =>
        {
            builds++;
            Kit.Make<UIManager>("UIRoot");
            Kit.Make<HorizontalSceneManager>("HorizontalSceneManager");
        });
    }

    /// <summary>"popup/StartPopup": the mask "Image" (its tween ends the panel) and intros by stage.</summary>
    public static UI_Start StartPopup(Action<UI_Start> setup = null)
    {
        return Kit.Prefab<UI_Start>(Config.StartPopup(), p =>
        {
            Tween(p.transform, "Image", 0.5f).gameObject.SetActive(false);
            setup?.Invoke(p);
        });
    }

    /// <summary>"popup/EndPopup": success and fail pages, and the "end" page with its tween.</summary>
    public static UI_End EndPopup(float stayTime = 2f)
    {
        return Kit.Prefab<UI_End>(Config.EndPopup(), p =>
        {
            p.stayTime = stayTime;
            foreach (string b in new[] { "success/home", "success/next", "fail/home", "fail/restart" })
            {
                Kit.Add<Button>(p.transform, b);
            }
            Kit.Add<Text>(p.transform, "success/Image/Text");
            Kit.Add<Text>(p.transform, "fail/tips");
            Kit.Path(p.transform, "end/anim").SetActive(false);
            Tween(p.transform, "end/Image", 1f);
            foreach (string page in new[] { "success", "fail", "end" })
            {
                p.transform.Find(page).gameObject.SetActive(false);
            }
        });
    }

    /// <summary>A child whose tween plays when it is shown.</summary>
    public static DOTweenAnimation Tween(Transform root, string path, float duration)
    {
        DOTweenAnimation t = Kit.Add<DOTweenAnimation>(root, path);
        t.duration = duration;
        return t;
    }

    /// <summary>The looping background source.</summary>
    public static AudioSource Music()
    {
        return Kit.Field<AudioSource>(AudioManager.Instance, "audioBg");
    }
}
