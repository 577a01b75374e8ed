/*
 * Builds, through Kit, the Unity objects that stage 3's tests drive. Build creates the UI manager,
 * the menu with its stage manager, and the end-screen prefab. Each public panel method from Drink
 * to Breakup then describes one popup prefab under its resource path: it sets the panel's tuning
 * fields and adds the children the panel looks up. The tests call Build, then a panel method, then
 * Open, which shows the panel and returns its component. Hearts reads the menu's red hearts back
 * afterwards. Add, Tween and Chat are shared helpers that put children under a panel root.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage 3's part of the scene assets: the UI root, the stage manager with its menu at three
/// hearts (as ChangeScene(3) leaves it), the end screen, and the D1-D10 panel prefabs.
/// </summary>
public static class Stage3Scene
{
    public static HorizontalMenu Build()
    {
        Kit.Make<UIManager>("UI");
        // The trailing strings "heart/middle" and "heart/right" are extra child paths handed to
        // Kit.Make next to the configure callback.
        HorizontalMenu menu = Kit.Make<HorizontalMenu>("menu", m =>
        {
            foreach (string p in new[] { "time/year", "time/month", "time/day" })
            {
                Kit.Add<Text>(m.transform, p);
            }
            // Six red hearts are named 1 to 6 under heart/red, and Hearts later counts them.
            for (int i = 1; i <= 6; i++)
            {
                Kit.Path(m.transform, "heart/red/" + i);
            }
            // The break animator gets a controller with a single 0.5-second clip named "break".
            Kit.Add<Animator>(m.transform, "break").runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("break", 0.5f));
        }, "heart/middle", "heart/right");
        Kit.Make<HorizontalSceneManager>("stage", s => s.menu = menu);
        // OnInit runs only after the stage manager holds this menu and the menu's time texts and
        // hearts exist.
        menu.OnInit(3, 3);
        Kit.Prefab<UI_End>("popup/EndPopup", e =>
        {
            // The end image's tween does not autoplay.
            Tween(e, "end/Image", false);
            Add<Button>(e, "success/home", "success/next", "fail/home", "fail/restart");
            Add<Text>(e, "success/Image/Text", "fail/tips");
            // Both result groups start hidden, so the fail test can check that the end screen
            // turned fail on.
            Kit.Path(e.transform, "success").SetActive(false);
            Kit.Path(e.transform, "fail").SetActive(false);
        }, "end/anim");
        return menu;
    }

    /// <summary>Red hearts the menu shows.</summary>
    public static int Hearts(HorizontalMenu menu)
    {
        // Counts the children of heart/red whose x scale is above 0.5. For example, with three
        // hearts at scale 1 and three at 0, n ends at 3. A heart that is shrinking counts only
        // while it is still more than half its size.
        int n = 0;
        Transform red = menu.transform.Find("heart/red");
        for (int i = 0; i < red.childCount; i++)
        {
            n += red.GetChild(i).localScale.x > 0.5f ? 1 : 0;
        }
        return n;
    }

    /// <summary>Opens the panel as an item does and runs its first frame.</summary>
    public static T Open<T>(EnumPopupUI ui) where T : UIPanelBase
    {
        UIManager.instance.ShowUI(ui);
        // Running one frame lets the panel's first-frame setup happen before the test touches it.
        Kit.Run(UnityHost.FrameTime);
        Transform root = UIManager.instance.root;
        // Assumes the panel just shown is the last child of the UI root. If that child has no T,
        // GetComponent gives null.
        return root.GetChild(root.childCount - 1).GetComponent<T>();
    }

    /// <summary>
    /// Adds one T at each path under root, so a single call can place several buttons or texts.
    /// </summary>
    private static void Add<T>(Component root, params string[] paths) where T : Component
    {
        foreach (string p in paths)
        {
            Kit.Add<T>(root.transform, p);
        }
    }

    /// <summary>
    /// Every tween made here reports completion, and duration defaults to 0.5 seconds. The tween is
    /// returned so callers can hide its object or set its id.
    /// </summary>
    private static DOTweenAnimation Tween(Component root, string path, bool autoPlay, float duration = 0.5f)
    {
        DOTweenAnimation t = Kit.Add<DOTweenAnimation>(root.transform, path);
        t.autoPlay = autoPlay;
        t.duration = duration;
        t.hasOnComplete = true;
        return t;
    }

    public static void Drink()
    {
        Kit.Prefab<UI_Drink>("popup/DrinkPopup", d =>
        {
            d.finishStayTime = 0.5f;
            d.rightAutoDrinkTime = 1f;
            // The left, right and middle water totals are 3, 2 and 2. The drink tests tap cup_left
            // three times and cup_middle twice.
            d.leftWaterTotalValue = 3;
            d.rightWaterTotalValue = 2;
            d.middleWaterTotalValue = 2;
            Add<Button>(d, "state1/cup_left", "state2/cup_middle");
            Add<Image>(d, "state1/water_left", "state1/water_right", "state2/water_middle");
        });
    }

    public static void Movie()
    {
        Kit.Prefab<UI_Movie>("popup/MoviePopup", m =>
        {
            m.finishStayTime = 0.5f;
            m.playingTime = 1f;
            m.others.SetActive(false);
            // grid1 becomes tranRoot and grid2 becomes tranGrid2. Each grid gets four buttons, and
            // each button has a cd image plus play and finish children.
            m.tranRoot = Kit.Path(m.transform, "grid1").transform;
            m.tranGrid2 = Kit.Path(m.transform, "grid2").transform;
            foreach (Transform grid in new[] { m.tranRoot, m.tranGrid2 })
            {
                for (int i = 1; i <= 4; i++)
                {
                    Kit.Add<Button>(grid, "Button_" + i);
                    Kit.Add<Image>(grid, "Button_" + i + "/cd");
                    Kit.Path(grid, "Button_" + i + "/play");
                    Kit.Path(grid, "Button_" + i + "/finish");
                }
            }
        });
    }

    public static void ScrollSwitch(float perfectTime)
    {
        Kit.Prefab<UI_ScrollSwitch>("popup/ScrollSwitchPopup", s =>
        {
            s.finishStayTime = 0.5f;
            s.imageCount = 3;
            // Two thresholds split the slider into three ranges, one for each of the three images.
            // The test expects 0.65 to show img3 and 0.4 to show img2.
            s.thresholdValue = new List<float> { 0.3f, 0.6f };
            s.perfectTime = perfectTime;
            Add<Slider>(s, "Slider");
            Add<Image>(s, "Slider/TrueFill");
        }, "img1", "img2", "img3");
    }

    public static void CatchDoll()
    {
        Kit.Prefab<UI_CatchDoll>("popup/CatchDollPopup", c =>
        {
            c.finishStayTime = 0.5f;
            c.catchingTime = 1f;
            c.catchIndex = 3;
            c.uiSoundTime = 0.5f;
            Add<Button>(c, "btnstart");
            // The hook's animator starts in catchDoll_idle. The catch-doll test switches its state
            // by hand to check that drops happen only from idle.
            Kit.Add<Animator>(c.transform, "hook").defaultState = "catchDoll_idle";
        });
    }

    public static void HandInHand()
    {
        Kit.Prefab<UI_HandInHand>("popup/HandInHandPopup", h =>
        {
            h.finishStayTime = 0.5f;
            // totalNumber 3 matches the three hands added under mask.
            h.totalNumber = 3;
            Add<Button>(h, "bg");
        }, "mask/hand1", "mask/hand2", "mask/hand3");
    }

    /// <summary>A chat of the given rounds with two replies each, its items hidden as the prefab has them.</summary>
    private static void Chat(Transform root, int rounds)
    {
        Add<ScrollRect>(root, "ScrollViewTop", "ScrollViewBottom");
        // Round i adds top item i, bottom items i_1 and i_2, and buttons choose1 and choose2 under
        // answergroup i. With rounds 2, that makes two top items, four bottom items and four
        // buttons.
        for (int i = 1; i <= rounds; i++)
        {
            Kit.Path(root, "ScrollViewTop/Viewport/Content/item" + i).SetActive(false);
            for (int j = 1; j <= 2; j++)
            {
                Kit.Path(root, "ScrollViewBottom/Viewport/Content/item" + i + "_" + j).SetActive(false);
                Kit.Add<Button>(root, "answergroup" + i + "/choose" + j);
            }
            // The answer group is hidden only after its buttons have been added under it.
            Kit.Path(root, "answergroup" + i).SetActive(false);
        }
    }

    public static void ChatWithGirl()
    {
        Kit.Prefab<UI_ChatWithGirl>("popup/ChatWithGirlPopup", c =>
        {
            c.finishStayTime = 0.5f;
            c.beginShowTime = 0.5f;
            c.chatNumber = 2;
            c.optionNumber = 2;
            c.girlResponse = new List<float> { 1f, 1f };
            c.boyResponse = new List<float> { 0.5f, 0.5f };
            // The only wrong reply is group 1, choice 1.
            c.wrongAnswers = new List<WrongAnswer> { new WrongAnswer { groupID = 1, chooseID = 1 } };
            Kit.Add<ChatToGirlItem>(c.transform, "ChatToGirl");
            // The chat's child objects are built under the ChatToGirl object that the previous
            // line created.
            Chat(c.transform.Find("ChatToGirl"), 2);
        });
    }

    public static void Dinner()
    {
        Kit.Prefab<UI_Dinner>("popup/DinnerPopup", d =>
        {
            d.finishStayTime = 0.5f;
            d.cameraImageNumber = 3;
            PageView page = Kit.Add<PageView>(d.transform, "ScrollView");
            // PageView and ScrollRect sit on the same ScrollView object and share one content
            // transform, which holds pages named 1 to 3.
            page.content = (RectTransform)Kit.Path(page.transform, "Viewport/Content").transform;
            Kit.Add<ScrollRect>(d.transform, "ScrollView").content = page.content;
            for (int i = 1; i <= 3; i++)
            {
                Kit.Path(page.content, i.ToString());
                // The three camera images match cameraImageNumber 3.
                Kit.Path(d.transform, "camera/img_" + i);
            }
            // The page view starts hidden. The dinner test expects it to appear only after the
            // third photo.
            page.gameObject.SetActive(false);
            Add<Button>(d, "camera/btn");
            Tween(d, "flash1to0", false).gameObject.SetActive(false);
            Tween(d, "flash0to1", false).gameObject.SetActive(false);
            Animator anim = Kit.Add<Animator>(d.transform, "anim");
            anim.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("dinner", 1f));
            anim.gameObject.SetActive(false);
        });
    }

    public static void GotoInterview(int perfectTime)
    {
        Kit.Prefab<UI_GotoInterview>("popup/GotoInterviewPopup", g =>
        {
            g.finishStayTime = 0.5f;
            g.changingTime = 1f;
            g.suitNumber = 3;
            g.girlFaceNumber = 3;
            // perfectTime is an int here, unlike in ScrollSwitch. The interview test passes 5 and
            // then checks the remaining count in Panel_Interview/Text.
            g.perfectTime = perfectTime;
            Add<Button>(g, "Panel_Interview/clothes_left", "Panel_Interview/clothes_right", "Panel_Interview/pants_left", "Panel_Interview/pants_right");
            Add<Text>(g, "Panel_Interview/Text");
        }, "Panel_Interview/curtainclose", "Panel_Interview/boy/clothes1", "Panel_Interview/boy/clothes2", "Panel_Interview/boy/clothes3",
            "Panel_Interview/boy/pants1", "Panel_Interview/boy/pants2", "Panel_Interview/boy/pants3",
            "Panel_Interview/girl/face1", "Panel_Interview/girl/face2", "Panel_Interview/girl/face3");
    }

    public static void CookWithGirl()
    {
        Kit.Prefab<UI_CookWithGirl>("popup/CookWithGirlPopup", c =>
        {
            c.finishStayTime = 0.5f;
            c.beginShowTime = 0.5f;
            c.eggCookingMaxDelayTime = 0.5f;
            c.eggCookingMaxLevel = 3;
            c.tomatoCookingMaxDelayTime = 0.5f;
            c.tomatoCookingMaxLevel = 3;
            c.successThreshold = 3f;
            // Only egg1 starts visible among the autoplaying tweens. egg3, tomato1 and tomato3
            // start hidden.
            Tween(c, "cooking/egg1", true);
            foreach (string p in new[] { "cooking/egg3", "cooking/tomato1", "cooking/tomato3" })
            {
                Tween(c, p, true).gameObject.SetActive(false);
            }
            Kit.Path(c.transform, "cooking/egg2").SetActive(false);
            Kit.Path(c.transform, "cooking/tomato2").SetActive(false);
            Kit.Path(c.transform, "cooked").SetActive(false);
            Add<Text>(c, "cooking/Image/Text");
            DOTweenAnimation warn = Tween(c, "cooking/Image/Text", false);
            // The countdown text's tween gets the id "1".
            warn.id = "1";
        }, "cooking/required/egg", "cooking/required/tomato", "cooking/tomato");
    }

    /// <summary>
    /// The breakup chat: a black mask that plays when the panel opens, a girl line with a reply,
    /// then a narration mask and a last girl line with no reply.
    /// </summary>
    public static void Breakup()
    {
        Kit.Prefab<UI_Breakup>("popup/BreakupPopup", b =>
        {
            b.finishStayTime = 0.5f;
            ChatToGirl chat = Kit.Add<ChatToGirl>(b.transform, "ChatToGirl");
            // Two girl lines and one boy reply. Only the first ChatAction has an answerGroup, and
            // only the second carries a mask text and mask delay.
            chat.girlChatNumber = 2;
            chat.boyChatNumber = 1;
            chat.optionNumber = 2;
            chat.chatAction = new List<ChatAction>
            {
                new ChatAction { questionGroup = new List<int> { 1 }, responseDelayTime = new List<float> { 0.5f }, answerGroup = 1, chooseDelayTime = 0.5f },
                new ChatAction { questionGroup = new List<int> { 2 }, responseDelayTime = new List<float> { 0.5f }, chooseDelayTime = 0.5f, maskContent = "一年后", maskDelayTime = 0.5f },
            };
            // Chat builds only round 1, because only the first line has replies. The second girl
            // line's top item is added next without any answer group.
            Chat(chat.transform, 1);
            Kit.Path(chat.transform, "ScrollViewTop/Viewport/Content/item2").SetActive(false);
            // The mask tween autoplays for one second.
            Tween(chat, "mask", true, 1f);
            Add<Text>(chat, "mask/txt");
        });
    }
}
