/*
 * Builds the cardGame scene's objects for the tests and registers that build with the host, so
 * each load creates them anew and stores the controller in game. Build makes the settings menu,
 * the card event manager and the controller. It fills the controller's tuning fields, child paths
 * and objects, hides the popups and masks, and only then lets the caller's setup add cards. Card
 * and State make operate and state cards, either placed in the controller's row or as prefab
 * assets, each with one life-digit child per day of life.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "cardGame" scene's part: the pause menu, the card event manager and the controller with its
/// meters (max 10 at level 1, 8 at level 2, 6 at level 3), day digits, running slot, phone, delete
/// mask, pick panel, idle card and end popup. A test adds its cards through the setup it registers.
/// </summary>
public static class CardGameScene
{
    /// <summary>
    /// Set on every load, so after a restart it holds a new controller; H5 checks that it differs.
    /// </summary>
    public static CardGameController game;

    public static void Register(Action<CardGameController> setup = null)
    {
        // The same setup runs on each load, so a restarted level gets the test's cards again.
        UnityHost.RegisterScene("cardGame", () => game = Build(setup));
    }

    private static CardGameController Build(Action<CardGameController> setup)
    {
        // The settings buttons are made by path, and H5 clicks "on/home" among them.
        Kit.Make<UI_SystemSettings>("UI_Settings", s => Buttons(s.transform, "icon", "on/go", "on/musicon", "on/musicoff", "on/home", "on/return"));
        Kit.Make<CardEventManager>("CardEventManager");
        return Kit.Make<CardGameController>("CardGame", c =>
        {
            c.tag = "CardGameController";
            c.myGameStage = GameStage.Deny;
            c.operateCardMaximum = 3;
            c.eachStageNumber = 2;
            c.timeInterval = 0.2f;
            // Forty days at the start: the ones digit reads 0, and after a two-day card it reads 8
            // for 38.
            c.currentDay = 40;
            c.startCDNumber = 3;
            // Ready picks level 3, so most tests play with a maximum of 6.
            c.maxDepression = c.maxFear = c.maxAngry = 10;
            c.maxDepressionDiff2 = c.maxFearDiff2 = c.maxAngryDiff2 = 8;
            c.maxDepressionDiff3 = c.maxFearDiff3 = c.maxAngryDiff3 = 6;
            c.dayFailTips = "days out";
            c.depressionFailTips = "too sad";
            c.fearFailTips = "too afraid";
            c.angryFailTips = "too angry";
            c.numAnimSpeed = c.optCardEffectSpeed = 1f;
            c.sliderPlayTime = c.tipsTime = 0.5f;
            c.starAnim.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("start", 1f));
            foreach (Component t in new Component[] { c.depressionText, c.fearText, c.angryText, c.operateCardEffect.transform })
            {
                t.gameObject.AddComponent<Animator>();
            }
            c.goDelMask.AddComponent<Button>();
            Buttons(c.goDelMask.transform, "btn");
            c.dayCDRoot.AddComponent<DOTweenAnimation>().autoPlay = false;
            // Ten digits for each day place; the operate-count and countdown names cycle through
            // 1, 2 and 3, so for i = 4 the name is 4 % 3 + 1 = 2 again.
            for (int i = 0; i < 10; i++)
            {
                Kit.Path(c.transform, "bg/head/day/bg1/" + i);
                Kit.Path(c.transform, "bg/head/day/bg2/" + i);
                Kit.Path(c.transform, "bg/operatebg/num/" + (i % c.operateCardMaximum + 1));
                Kit.Path(c.dayCDRoot.transform, (i % c.startCDNumber + 1).ToString());
            }
            c.animDeadTime = c.deadTips.AddComponent<DOTweenAnimation>();
            // The slot is tagged so that Drop can find it by tag and drag cards onto its position.
            GameObject slot = Kit.Path(c.transform, "RunningCard");
            slot.tag = "RunningCard";
            slot.transform.localPosition = new Vector3(0, 5, 0);

            MobileInHouseController phone = Kit.Add<MobileInHouseController>(c.transform, "phone");
            Kit.Add<Text>(phone.transform, "text");
            phone.inputController = Kit.Add<TW_MultiStrings_Regular>(phone.transform, "text");
            phone.inputBtnList = new List<Button> { Kit.Add<Button>(phone.transform, "screen") };
            // Two taps before the monologue types itself; H5 expects 1 on the retried level.
            phone.maximumClick = 2;
            phone.thresholdTime = 0.01f;
            c.mobileController = phone;

            // Three offer positions with empty targets and one button each, for the pick panel
            // that H4 drives.
            ChooseCardCtrl choose = c.chooseCardCtrlGo.AddComponent<ChooseCardCtrl>();
            choose.posList = new List<GameObject> { Kit.Path(choose.transform, "pos1"), Kit.Path(choose.transform, "pos2"), Kit.Path(choose.transform, "pos3") };
            choose.targetList = new List<GameObject> { null, null, null };
            choose.buttonList = new List<Button> { Kit.Add<Button>(choose.transform, "btn1"), Kit.Add<Button>(choose.transform, "btn2"), Kit.Add<Button>(choose.transform, "btn3") };

            UI_End end = Kit.Add<UI_End>(c.transform, "EndPopup");
            end.stayTime = 1f;
            Buttons(end.transform, "success/home", "success/next", "fail/home", "fail/restart");
            Kit.Add<Text>(end.transform, "success/Image/Text");
            Kit.Add<Text>(end.transform, "fail/tips");
            Kit.Add<DOTweenAnimation>(end.transform, "end/Image");
            Kit.Path(end.transform, "end/anim");

            // The idle card has one day of life and builds at random; its builder is kept so tests
            // can add to its list.
            c.changeIdleBuilder = Card(c, "idle", 1, OperateCardCategory.randomBuild).gameObject.AddComponent<ChangeCardRandomBuildCtrl>();
            Kit.Fill(c.changeIdleBuilder);
            // Popups, masks, effects and the fear and anger meters start inactive, and the level's
            // own code shows them.
            foreach (GameObject go in new[] { end.gameObject, end.transform.Find("success").gameObject, end.transform.Find("fail").gameObject, end.transform.Find("end").gameObject,
                c.deadTips, c.chooseCardCtrlGo, c.goDelMask, c.optTipsMask.gameObject, c.goTips, c.dayCDRoot, c.fearGo, c.angryGo, c.operateMask,
                c.depressionEffect1, c.depressionEffect2, c.fearEffect1, c.fearEffect2, c.angryEffect1, c.angryEffect2 })
            {
                go.SetActive(false);
            }
            // setup runs after every default so a test can override any of them, such as
            // operateCardMaximum or myGameStage.
            if (setup != null)
            {
                setup(c);
            }
        }, "operateCardFather", "stateCardFather");
    }

    private static void Buttons(Transform root, params string[] paths)
    {
        foreach (string p in paths)
        {
            Kit.Add<Button>(root, p);
        }
    }

    /// <summary>
    /// An operate card in the game's row (parent null: a prefab): life digits "num/1".., a delete
    /// button "btn", the effect tween; it changes no meter unless setup says so.
    /// </summary>
    public static Card Card(CardGameController c, string name, int life, OperateCardCategory category, Action<Card> setup = null)
    {
        // make is a deferred call so that, with no controller, UnityHost.Asset builds a prefab
        // instead of a card in the row.
        Func<Card> make = () => Kit.Make<Card>(name, k =>
        {
            k.maxLife = life;
            k.cardCategory = category;
            k.depressionAdd = 0;
            k.gameObject.AddComponent<DOTweenAnimation>().duration = 0.2f;
            Kit.Add<Button>(k.transform, "btn").gameObject.SetActive(false);
            if (c != null)
            {
                k.transform.SetParent(c.operateCardFather.transform, false);
            }
            // Only a card named "idle" gets the idle tag.
            if (name == "idle")
            {
                k.tag = global::Card.idleCardTag;
            }
            if (setup != null)
            {
                setup(k);
            }
        }, Nums(life));
        return c != null ? make() : UnityHost.Asset(make);
    }

    /// <summary>A state card prefab named name; it changes no meter unless setup says so.</summary>
    public static GameObject State(string name, int life, StateCardCategory category, Action<StateCard> setup = null)
    {
        return UnityHost.Asset(() => Kit.Make<StateCard>(name, s =>
        {
            s.cardName = name;
            s.life = life;
            s.myStateCardCategory = category;
            s.depressionAdd = s.fearAdd = 0;
            // Short enable and break animation lengths keep state changes within the tests' waits.
            s.fAnimEnableLen = s.fAnimBreakLen = 0.1f;
            Kit.Add<Animator>(s.transform, "anim");
            if (setup != null)
            {
                setup(s);
            }
        }, Nums(life))).gameObject;
    }

    /// <summary>
    /// Life 2 gives "num", "num/1" and "num/2"; life 0 gives only "num".
    /// </summary>
    private static string[] Nums(int life)
    {
        string[] paths = new string[life + 1];
        paths[0] = "num";
        for (int i = 1; i <= life; i++)
        {
            paths[i] = "num/" + i;
        }
        return paths;
    }
}
