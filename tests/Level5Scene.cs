using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Stage2Scene;

/// <summary>
/// The level5 scene asset's part: the event hub, the WorkController with its hand slots, choice
/// buttons, bars, intro, pile browser and end screen, and its WorkCardFather with the deck; and the
/// card prefabs (the story cards and the usual ones) the scene refers to.
/// </summary>
public static class Level5Scene
{
    /// <summary>The controller of the level5 scene last loaded.</summary>
    public static WorkController game;

    /// <summary>The card prefabs by name; a test may add its own before the scene loads.</summary>
    public static Dictionary<string, WorkCard> cards;

    /// <summary>A card prefab named name, with five star icons.</summary>
    public static T Card<T>(string name, Action<T> setup = null) where T : WorkCard
    {
        return UnityHost.Asset(() => Kit.Make<T>(name, c =>
        {
            c.cardName = name;
            c.content = name + " text";
            for (int i = 0; i < 5; i++)
            {
                c.starGo.Add(Kit.Path(c.transform, "star" + i));
                c.starGo[i].SetActive(false);
            }
            setup?.Invoke(c);
        }));
    }

    /// <summary>A story card shown once, with its three choice texts.</summary>
    public static WorkShowOnce Once(string name, Action<WorkShowOnce> setup = null)
    {
        return Card<WorkShowOnce>(name, c =>
        {
            c.scenarioCard = true;
            c.btnOneDescString = name + " 1";
            c.btnTwoDescString = name + " 2";
            c.btnThreeDescString = name + " 3";
            setup?.Invoke(c);
        });
    }

    /// <summary>
    /// Registers the level5 builder: the deck (card names) as the scene holds it, the HR card on
    /// top, setup for the scene's own values. The story cards: HR choice 1 gives 10 days and 20
    /// mood, choice 2 one day, and adds LaoWei and Xiaoming; seasonTwo and seasonThree give 10 KPI
    /// (an S); decide, seasonFour and seasonFour2 start the finale; resign ends the game.
    /// </summary>
    public static void Register(Action<WorkController> setup, params string[] deck)
    {
        cards = new Dictionary<string, WorkCard>();
        Person<LaoWei>("laowei");
        Person<Xiaoming>("xiaoming");
        cards["deadline"] = Card<DeadLineCard>("deadline", c => c.maxStar = 2);
        cards["moyu"] = Card<Moyu>("moyu", c => { c.addHeart = 2; c.maxStar = 2; });
        cards["hardword"] = Card<HardWordCard>("hardword");
        cards["nightwork"] = Card<NightWork>("nightwork");
        cards["hoilday"] = Card<HoildayCard>("hoilday", c => c.maxStar = 2);
        cards["image"] = Card<ImageCard>("image", c => c.maxStar = 2);
        cards["xiaojiejieInit"] = Card<XiaojiejieInitCard>("xiaojiejieInit", c => c.addHeart1 = 4);
        Person<LaoDai>("laodai", 1);
        Person<XiaoxiaoCard>("xiaoxiao", 1);
        Person<Xiaojiejie>("xiaojiejie", 1);
        cards["hr"] = Card<HrCard>("hr", c =>
        {
            c.scenarioCard = true;
            c.resetDay1 = 10;
            c.resetHeartMax1 = 20;
            c.resetDay2 = 1;
            c.resetHeartMax2 = 20;
            c.btnOneDescString = "easy";
            c.addCardGoList.Add(cards["laowei"].gameObject);
            c.addCardGoList.Add(cards["xiaoming"].gameObject);
        });
        foreach (string s in new[] { "seasonTwo", "seasonThree", "seasonFour", "seasonFour2", "decide", "decide2", "idle", "fear", "escape", "resign" })
        {
            cards[s] = Once(s, c =>
            {
                c.addKpi = s.StartsWith("seasonT") ? 10 : 0;
                c.isFinallyPlotFlag = s == "decide" || s.StartsWith("seasonFour");
                c.isNotifyGameOver = s == "resign";
            });
        }
        UnityHost.RegisterScene("level5", () => game = Build(setup, deck));
    }

    /// <summary>A colleague's card: help needs the given friendship, up to five stars.</summary>
    private static void Person<T>(string name, int need = 0) where T : WorkCard
    {
        cards[name] = Card<T>(name, c =>
        {
            c.cardCategory = WORK_CARD_CATEGORY.PEOPLE;
            c.seekHelpNeedStar = need;
            c.maxStar = 5;
        });
    }

    /// <summary>Loads level5 as the game does and lets it start.</summary>
    public static WorkController Load()
    {
        SingletonForMono<GameScene>.Instance.ChangeScene(5);
        Kit.Run(0.1f);
        return game;
    }

    /// <summary>The hand slot holding the card named name, or -1.</summary>
    public static int Slot(string name)
    {
        return game.operateCardFatherList.FindIndex(c => c != null && c.cardName == name);
    }

    /// <summary>A tap on the card named name in the hand, then on its choice button (0..2).</summary>
    public static void Choose(string name, int button)
    {
        Kit.Click(game.operateCardFatherButton[Slot(name)]);
        Kit.Click(game.chooseBtnList[button]);
    }

    private static WorkController Build(Action<WorkController> setup, string[] deck)
    {
        Kit.Make<WorkEventManager>("WorkEventManager");
        return Kit.Make<WorkController>("level5", w =>
        {
            w.maxHeart = 20;
            w.maxKpi = 10;
            w.maxDay = 10;
            w.noticeHeart = 2;
            w.maxKpiList = new List<float> { 10, 10, 10, 10 };
            w.heartSlider.maxValue = 20;
            Kit.Add<Text>(w.transform, "tmpEndPopup");
            w.continueBtn = Kit.Add<Button>(w.transform, "tmpEndPopup/continue");
            w.lifePlanMask = Kit.Add<Button>(w.transform, "lifePlan/mask");
            w.planPaper = Kit.Path(w.transform, "lifePlan/paper").transform;
            w.starAnim = Anim(w.transform, "animObj/start", 2f);
            w.endBtn = Kit.Add<Button>(w.transform, "endAnimObj/endBtn");
            w.animDeadTime = Kit.Add<DOTweenAnimation>(w.transform, "deadTips/time");
            w.animDeadTime.duration = 1f;
            Kit.Path(w.transform, "talkIcon/default");
            for (int i = 0; i < 4; i++)
            {
                w.backgroundGroup.Add(Kit.Path(w.transform, "bg/" + i));
            }
            w.lstScenarioAnim.Add(Anim(w.transform, "scenario/1", 1f));
            Kit.Add<Button>(w.transform, "scenario/1").gameObject.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                w.operateCardFatherButton.Add(Kit.Add<Button>(w.transform, "hand/" + i));
                w.chooseBtnList.Add(Kit.Add<Button>(w.transform, "choose/" + i));
                Kit.Add<Text>(w.transform, "choose/" + i + "/Text");
                w.chooseList.Add(Kit.Path(w.transform, "chosen/" + i));
            }
            Kit.Add<Button>(w.transform, "cardGroupView");
            Kit.Add<ScrollRect>(w.transform, "cardGroupView/ScrollView");
            Kit.Add<Text>(w.transform, "cardGroupView/desc/1");
            for (int i = 1; i <= 4; i++)
            {
                string cell = "cardGroupView/ScrollView/Viewport/Content/item/" + i;
                Kit.Add<Button>(w.transform, cell);
                Kit.Add<Button>(w.transform, cell + "/add");
                Kit.Add<Button>(w.transform, cell + "/del");
            }
            Kit.Path(w.transform, "cardGroupView/ScrollView/Viewport/Content/item").SetActive(false);
            EndPopup(w.transform);

            WorkCardFather f = w.cardFather = Kit.Add<WorkCardFather>(w.transform, "cardFather");
            f.cemeteryNumText = Kit.Add<Text>(f.transform, "cemetery");
            f.cardStackNumText = Kit.Add<Text>(f.transform, "stack");
            f.currentCardList = new List<WorkCard>();
            f.dropCardList = new List<WorkCard>();
            f.chooseCardList = new List<WorkCard> { cards["hardword"], cards["nightwork"] };
            f.hrInit = cards["hr"].gameObject;
            f.seasonTwoGo = cards["seasonTwo"].gameObject;
            f.seasonThreeGo = cards["seasonThree"].gameObject;
            f.seasonFourGo = cards["seasonFour"].gameObject;
            f.seasonFour2Go = cards["seasonFour2"].gameObject;
            f.decideGo = cards["decide"].gameObject;
            f.decide2Go = cards["decide2"].gameObject;
            f.idleGo = cards["idle"].gameObject;
            f.fearGo = cards["fear"].gameObject;
            f.escapeGo = cards["escape"].gameObject;
            f.resignGo = cards["resign"].gameObject;
            foreach (string name in deck)
            {
                WorkCard c = UnityEngine.Object.Instantiate(cards[name], f.transform);
                c.gameObject.SetActive(false);
                f.currentCardList.Add(c);
            }
            foreach (GameObject go in new[] { w.tmpEndPopup, w.lifePlan, w.animObj, w.endAnimObj, w.deadTips, w.cardGroupView })
            {
                go.SetActive(false);
            }
            setup?.Invoke(w);
        });
    }

    /// <summary>The end screen (UI_End) the controller opens as its child "EndPopup".</summary>
    private static void EndPopup(Transform w)
    {
        UI_End end = Kit.Add<UI_End>(w, "EndPopup");
        end.stayTime = 5f;
        foreach (string b in new[] { "success/home", "success/next", "fail/home", "fail/restart" })
        {
            Kit.Add<Button>(end.transform, b);
        }
        Kit.Add<Text>(end.transform, "success/Image/Text");
        Kit.Add<Text>(end.transform, "fail/tips");
        Kit.Add<DOTweenAnimation>(end.transform, "end/Image").duration = 1f;
        Kit.Path(end.transform, "end/anim").SetActive(false);
        foreach (string p in new[] { "success", "fail", "end" })
        {
            Kit.Path(end.transform, p).SetActive(false);
        }
        end.gameObject.SetActive(false);
    }
}
