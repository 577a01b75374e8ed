/*
 * Builds the "house" level's object tree for the house tests. Load registers a builder for
 * "house", enters it through GameScene.ChangeScene(4) and runs 1.1 s past the intro. Build creates
 * the HouseController through Kit.Make, and in its setup adds the typing screen, the news app, the
 * pet game and the end popup under the controller's own objects. Part adds a component, runs its
 * setup and then calls Kit.Fill, so the setup values are in place before the remaining serialized
 * fields are filled. Buttons and Anim create children at slash-separated paths.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "house" scene's part of the assets (level 4): the room with its buttons, cats, calendar and
/// end popup, the computer's typing screen and news app, and the pet game with its stages (egg
/// lottery, egg soothing, feeding, the girl's base with training and battle).
/// </summary>
public static class HouseScene
{
    /// <summary>Loads "house" as the game does (GameScene.ChangeScene(4)) from the given month, past the intro.</summary>
    public static HouseController Load(int month = 1)
    {
        // The controller is captured from the builder's closure when the scene is built.
        HouseController house = null;
        UnityHost.RegisterScene("house", () => house = Build(month));
        SingletonForMono<GameScene>.Instance.ChangeScene(4);
        Kit.Run(1.1f);
        return house;
    }

    /// <summary>A component added to the object, set up, then its other serialized fields filled.</summary>
    private static T Part<T>(GameObject go, Action<T> setup) where T : Component
    {
        // The setup runs before Kit.Fill, so the values it assigns are already present when the
        // rest are filled.
        T c = go.AddComponent<T>();
        setup(c);
        Kit.Fill(c);
        return c;
    }

    private static List<Button> Buttons(Transform root, params string[] paths)
    {
        // One Button per path, in the given order. List index i therefore matches paths[i]; for
        // the desk, index 0 is "game" and index 1 is "news".
        return new List<string>(paths).ConvertAll(p => Kit.Add<Button>(root, p));
    }

    private static Animator Anim(Transform root, string path, params float[] lengths)
    {
        Animator a = Kit.Add<Animator>(root, path);
        // One clip per length, all named "clip". The egg, for example, gets four 0.5 s clips.
        a.runtimeAnimatorController = new RuntimeAnimatorController(Array.ConvertAll(lengths, l => new AnimationClip("clip", l)));
        return a;
    }

    /// <summary>A girl's picture: its Animator, and the phase controllers of three girl types ("type1phase2").</summary>
    public static Animator Girl(Transform root, string path)
    {
        Animator a = Anim(root, path, 1f);
        // The girl starts in the "stand" state. The feeding tests expect "showup" first and then
        // switch her back to "stand" themselves.
        a.defaultState = "stand";
        CharacterImages images = a.gameObject.AddComponent<CharacterImages>();
        // Sets maxPhase to 2, then adds nine override controllers, three girl types by three
        // phases. With type 1 the feeding stage is expected to use "type1phase1".
        Kit.Set(images, "maxPhase", 2);
        for (int t = 0; t < 3; t++)
        {
            for (int p = 0; p < 3; p++)
            {
                images.Characters[t].anims.Add(new AnimatorOverrideController { name = "type" + t + "phase" + p });
            }
        }
        return a;
    }

    private static HouseController Build(int month)
    {
        Kit.Prefab<InfoPopupControl>("popup/ShootInfoPopup");
        Kit.Prefab<Image>("popup/ToBlackAndFade");
        return Kit.Make<HouseController>("house", h =>
        {
            h.currentMonth = month;
            // One car position per month, twelve in all, cycling 1, 2, 3.
            h.carPosition = new List<int> { 1, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3 };
            Buttons(h.catGroup, "cat1", "cat2", "cat3");
            h.starAnim.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("start", 1f));
            h.deskOperateUIList = Buttons(h.deskUIGo.transform, "game", "news");
            // The death tips last 2 s. I1 expects them gone after the 0.6 s tap wait plus 1.5 s
            // more.
            h.animDeadTime.duration = 2f;
            h.deadTips.SetActive(false);
            Mobile(h.mobileGo);
            h.newsController = News(h.newsGo);
            Game(h.yearOneGameFatherGo);
            End(Kit.Path(h.transform, "EndPopup"));
        });
    }

    private static void Mobile(GameObject go)
    {
        Kit.Add<Text>(go.transform, "screen");
        Part<KeyboardInput>(go, k =>
        {
            // The typewriter component sits on the same "screen" object as the Text it fills.
            k.inputController = Kit.Add<TW_MultiStrings_Regular>(go.transform, "screen");
            k.inputBtnList = Buttons(go.transform, "key0", "key1", "key2");
            k.maximumClick = 1;
            k.thresholdTime = 0.01f;
        });
        // Hidden at build time. I2 expects it to be showing again after a month-1 load.
        go.SetActive(false);
    }

    private static NewsController News(GameObject go)
    {
        // Deactivated before the component is added, so Unity holds back the component's Awake
        // until the object is shown. By then all its fields are filled.
        go.SetActive(false);
        return Part<NewsController>(go, n =>
        {
            n.newsGoList = new List<GameObject>();
            n.unreadGoList = new List<GameObject>();
            // Eight news entries, each a button "srTitle/i" with an "unread" marker under it.
            for (int i = 0; i < 8; i++)
            {
                n.newsGoList.Add(Kit.Add<Button>(go.transform, "srTitle/" + i).gameObject);
                n.unreadGoList.Add(Kit.Path(go.transform, "srTitle/" + i + "/unread"));
            }
            n.titleText = Kit.Add<Text>(go.transform, "newsGo/title");
            n.contentText = Kit.Add<Text>(go.transform, "newsGo/content");
        });
    }

    private static void End(GameObject go)
    {
        // Hidden before adding UI_End, for the same reason as the news app. The 1 s stay time is
        // why I1 waits 2.1 s after Next before expecting level5.
        go.SetActive(false);
        Part<UI_End>(go, e => e.stayTime = 1f);
        Buttons(go.transform, "success/home", "success/next", "fail/home", "fail/restart");
        Kit.Add<Text>(go.transform, "success/Image/Text");
        Kit.Add<Text>(go.transform, "fail/tips");
        Kit.Add<DOTweenAnimation>(go.transform, "end/Image");
        Kit.Path(go.transform, "end/anim").SetActive(false);
        // All three pages start hidden, so only the page chosen by the outcome shows.
        foreach (string p in new[] { "success", "fail", "end" })
        {
            Kit.Path(go.transform, p).SetActive(false);
        }
    }

    /// <summary>The pet game: the shell with its info, quit popup and start page, and one stage a month group.</summary>
    private static void Game(GameObject go)
    {
        // The shell starts hidden. Every stage root is hidden at the end, so the start page
        // decides which stage appears.
        go.SetActive(false);
        Transform t = go.transform;
        Part<YearOnePetingGameController>(go, g =>
        {
            Kit.Add<Text>(t, "infoGo");
            g.gameOverTips = Kit.Add<Text>(t, "gameOverPopup/tips");
            g.quitGameBtn = Kit.Add<Button>(t, "gameOverPopup/quit");
            g.hiddenPopupBtn = Kit.Add<Button>(t, "gameOverPopup/hide");
            g.startBtn = Kit.Add<Button>(t, "startPageGo/start");
        });
        Part<YearOneGetEggController>(Kit.Path(t, "yearOneGetEggGo"), e =>
        {
            // Ten sign-ins at one diamond each pay for a ten-draw: I4 goes from 10 diamonds to 0.
            e.maxSignInCount = 10;
            e.costDiamond = 1;
            e.awardProbability = 20;
            e.maskShowTime = 0.5f;
            // One calendar mark per sign-in, 1 to 10, all hidden until signed.
            for (int i = 1; i <= 10; i++)
            {
                Kit.Path(e.transform, "goNormal/rili/sign/" + i).SetActive(false);
            }
            e.goLottery = Anim(e.transform, "goLottery", 1f).gameObject;
            e.goAward = Anim(e.transform, "goAward", 1f).gameObject;
        });
        Part<YearOneFourController>(Kit.Path(t, "yearOneEggGo"), f =>
        {
            f.eggAnimator = Anim(f.transform, "egg", 0.5f, 0.5f, 0.5f, 0.5f);
            f.eggAnimator.defaultState = "idle";
            f.operateTimeList = new List<Image>();
            // Eight markers, one per shower. I5 expects the eighth to turn grey once the count
            // reaches 0.
            for (int i = 0; i < 8; i++)
            {
                f.operateTimeList.Add(Kit.Add<Image>(f.transform, "times/" + i));
            }
        });
        Part<YearOneFeedController>(Kit.Path(t, "yearOneBabyGo"), f =>
        {
            f.myAnimator = Girl(f.transform, "girl");
            // Order matters: index 2 is chips, used by I6, and index 0 is chicken, used by the
            // running-out test.
            f.eatStaffBtnList = Buttons(f.transform, "eatDetailGo/chicken", "eatDetailGo/drink", "eatDetailGo/chips");
            f.backBtn = Kit.Add<Button>(f.transform, "eatDetailGo/back");
            f.eatDetailGo = Kit.Path(f.transform, "eatDetailGo");
        });
        Part<YearOneJulyController>(Kit.Path(t, "yearOneGirlGo"), Base);
        foreach (string s in new[] { "yearOneGetEggGo", "yearOneEggGo", "yearOneBabyGo", "yearOneGirlGo" })
        {
            t.Find(s).gameObject.SetActive(false);
        }
    }

    /// <summary>The girl's base with its buttons, the candy training and the battle with one enemy a month (8 to 11).</summary>
    private static void Base(YearOneJulyController j)
    {
        Transform t = j.transform;
        // Min/max pairs. Three recharges in I7 must take attack 3 and blood 12 to at least 3+3·1=6
        // and 12+3·10=42.
        j.cmAddAttackMin = 1;
        j.cmAddAttackMax = 3;
        j.cmAddBloodMin = 10;
        j.cmAddBloodMax = 20;
        j.maskShowTime = 1f;
        // The "baseGo/girl" path creates the baseGo parent as well, so the base is the Girl
        // object's parent. The training root is made the same way.
        j.baseGo = Girl(t, "baseGo/girl").transform.parent.gameObject;
        j.trainBtn = Kit.Add<Button>(t, "baseGo/trainBtn");
        j.battleBtn = Kit.Add<Button>(t, "baseGo/battleBtn");
        j.chargeMoneyBtn = Kit.Add<Button>(t, "baseGo/chargeMoneyBtn");
        j.imgBtnMask = Kit.Add<Image>(t, "baseGo/chargeMoneyBtn/mask");
        j.trainGo = Girl(t, "trainGo/girl").transform.parent.gameObject;
        Part<YearOneTrainController>(j.trainGo, r =>
        {
            Transform tr = r.transform;
            r.father = j;
            r.checkBallMachine = Kit.Add<CheckBallController>(tr, "catch");
            // This checker marks the catch area where a candy must be when its colour is tapped.
            r.checkBallMachine.checkCategory = CheckCategory.CATCH_AREA;
            CheckBallController checker = Kit.Add<CheckBallController>(tr, "checker");
            // The second checker is the one I7 triggers to expect a 5 s time loss and a reset hit
            // count.
            checker.father = r;
            r.hitEffect = Anim(tr, "hitEffect", 0.3f).gameObject;
            r.myTimeSlider = Kit.Add<Slider>(tr, "time");
            // The training timer holds 30 s. I7 expects more than 25 s left after 1.7 s.
            r.myTimeSlider.maxValue = 30f;
            r.popupGo = Kit.Add<DOTweenAnimation>(tr, "popup").gameObject;
            Kit.Add<Image>(tr, "popup");
            r.popupGo.SetActive(false);
            r.ballFather = Kit.Add<BallFather>(tr, "balls");
            Kit.Fill(r.ballFather);
            // Kit.Fill runs first, then the ball template is set to the first child, "balls/ball".
            // Fired candies are added after it as later children.
            r.ballFather.ball = Kit.Path(tr, "balls/ball");
            foreach (Type c in new[] { typeof(BallController), typeof(Image), typeof(DOTweenAnimation), typeof(Collider2D) })
            {
                r.ballFather.ball.AddComponent(c);
            }
            r.ballFather.ball.SetActive(false);
        });
        j.trainGo.SetActive(false);
        j.battleGo = Kit.Path(t, "battleGo");
        Part<YearOneBattleController>(j.battleGo, b =>
        {
            b.timeInterval = 2f;
            b.avtorGo = Girl(b.transform, "avtorGo").gameObject;
            for (int i = 1; i <= 3; i++)
            {
                // Three tweens on the girl's avatar, told apart by the ids "1" to "3".
                b.avtorGo.AddComponent<DOTweenAnimation>().id = i.ToString();
            }
            b.enemyList = new List<EnemyDataClass>();
            for (int m = 8; m <= 11; m++)
            {
                Animator enemy = Kit.Add<Animator>(b.transform, "enemy" + m);
                enemy.gameObject.AddComponent<DOTweenAnimation>();
                enemy.gameObject.SetActive(false);
                // Enemy i is month i+8, with blood 10·(m-7) and attack 5·(m-7). Month 9, index 1,
                // gives blood 20 and attack 10, matching I7's "20 / 20".
                b.enemyList.Add(new EnemyDataClass { blood = 10 * (m - 7), attack = 5 * (m - 7), enemy = enemy, slider = Kit.Add<Slider>(enemy.transform, "hp"), desc = Kit.Add<Text>(enemy.transform, "desc") });
            }
        });
        j.battleGo.SetActive(false);
    }
}
