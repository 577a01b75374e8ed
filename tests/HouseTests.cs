/*
 * Plays the house level month by month on the scene built by HouseScene.Load. Tap clicks and then
 * waits, Start opens the pet game from the desk, and Quit leaves it through its quit popup.
 * Assertions read the room's popups and texts, the pet game under yearOneGameFatherGo, the game's
 * info line, and the music clip taken from the AudioManager's private field. Until polls the game
 * in 0.1 s steps for stage outcomes whose timing varies.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>I1-I8: the house (level 4), loaded as GameScene.ChangeScene(4) loads it, played month by month.</summary>
public class HouseTests : GameTest
{
    /// <summary>What the room's newest popup says.</summary>
    private static string Said(HouseController h)
    {
        InfoPopupControl[] popups = h.GetComponentsInChildren<InfoPopupControl>();
        // GetComponentsInChildren returns popups in hierarchy order, so the last one is taken as
        // the newest. It returns null when there are none.
        return popups.Length == 0 ? null : popups[popups.Length - 1].infoText.text;
    }

    /// <summary>A tap, then time for the game to answer.</summary>
    private static void Tap(Button b, float wait = 0.6f)
    {
        Kit.Click(b);
        Kit.Run(wait);
    }

    /// <summary>The pet game's object at the path, under the computer.</summary>
    private static T Game<T>(HouseController h, string path) where T : Component
    {
        // Transform.Find also reaches inactive children, so stage components can be looked up
        // before the game is shown.
        return h.yearOneGameFatherGo.transform.Find(path).GetComponent<T>();
    }

    private static bool On(HouseController h, string path)
    {
        // activeInHierarchy is used so that a stage counts as shown only while its parents are
        // active too.
        return h.yearOneGameFatherGo.transform.Find(path).gameObject.activeInHierarchy;
    }

    /// <summary>Desk, then the computer's game; start pressed on its start page.</summary>
    private static void Start(HouseController h)
    {
        Tap(h.deskBtn, 0.1f);
        Tap(h.deskOperateUIList[0], 0.1f);
        Tap(h.gameController.startBtn, 0.1f);
    }

    /// <summary>The background music playing.</summary>
    private static string Music()
    {
        // audioBg is a private field of AudioManager, read through Kit.Field.
        return Kit.Field<AudioSource>(SingletonForMono<AudioManager>.Instance, "audioBg").clip.name;
    }

    /// <summary>Runs the game until done holds; fails after a minute.</summary>
    private static void Until(System.Func<bool> done)
    {
        // At most 600 steps of 0.1 s, which is 60 s of game time. The assertion after the loop
        // fails if the condition never held.
        for (int i = 0; i < 600 && !done(); i++)
        {
            Kit.Run(0.1f);
        }
        Assert.True(done());
    }

    /// <summary>The game's info line.</summary>
    private static string Info(HouseController h)
    {
        // Returns null while the info line is hidden, so a hidden line can be told apart from
        // empty text.
        return h.gameController.infoGo.activeSelf ? h.gameController.infoGo.GetComponentInChildren<Text>().text : null;
    }

    /// <summary>Quits through the game's quit popup and waits for the room.</summary>
    private static void Quit(HouseController h)
    {
        Assert.True(h.gameController.gameOverPopup.activeSelf);
        // Waits 1.6 s for the game to close and return to the room.
        Tap(h.gameController.quitGameBtn, 1.6f);
        Assert.False(h.yearOneGameFatherGo.activeSelf);
    }

    [Fact]
    public void I1TheBedAdvancesTheMonthsWithDeathTipsAndTheDoorInMonth12LeadsToLevel5()
    {
        HouseController h = HouseScene.Load();
        Assert.False(h.animObj.activeSelf);
        Assert.Equal("1月1日", h.monthText.text);
        Assert.True(h.catGroup.Find("cat1").gameObject.activeSelf && !h.catGroup.Find("cat2").gameObject.activeSelf);
        Tap(h.mirrorBtn);
        Assert.Equal("这……是我吗？", Said(h));
        Tap(h.catGroup.Find("cat1").GetComponent<Button>());
        Assert.Equal("喵", Said(h));
        Tap(h.doorBtn);
        Assert.Equal("我不想出门", Said(h));
        Tap(h.deskBtn);
        Assert.Equal("我什么都不想做", Said(h));
        // The bed moves month 1 to month 2 and brings in the second cat.
        Tap(h.bedBtn);
        Assert.Equal("2月1日", h.monthText.text);
        Assert.True(h.catGroup.Find("cat2").gameObject.activeSelf);
        // The next bed tap shows the death countdown. The following two taps reach month 4, where
        // the bed refuses with a prompt until something has been done.
        Tap(h.bedBtn);
        Assert.True(h.deadTips.activeSelf);
        Assert.Equal("距离死亡6年10月2天", h.deadTipsContent.text);
        Kit.Run(1.5f);
        Assert.False(h.deadTips.activeSelf);
        Tap(h.bedBtn);
        Tap(h.bedBtn);
        Assert.Equal("找点事情做吧", Said(h));
        Assert.Equal(4, h.Month);
        // From month 4 on, each month is played through the game and quit, which sets the date to
        // the 30th. Only then does the bed advance.
        for (int m = 4; m < 12; m++)
        {
            Tap(h.deskBtn, 0.1f);
            Tap(h.deskOperateUIList[0], 0.1f);
            // Every stage ends in the game's QuitGame (the stages are played in the tests below).
            h.gameController.QuitGame();
            Kit.Run(1.6f);
            Assert.Equal(m + "月30日", h.monthText.text);
            if (m == 4)
            {
                // After the month's game has been played, the desk refuses a second round in month
                // 4.
                Tap(h.deskBtn, 0.1f);
                Tap(h.deskOperateUIList[0]);
                Assert.Equal("太晚了，休息吧", Said(h));
            }
            Tap(h.bedBtn);
        }
        Assert.Equal("12月1日", h.monthText.text);
        Assert.Equal("距离死亡6年零30天", h.deadTipsContent.text);
        Assert.True(h.catGroup.Find("cat3").gameObject.activeSelf && !h.catGroup.Find("cat2").gameObject.activeSelf);
        Tap(h.bedBtn);
        Assert.Equal("不想睡觉了, 出门吧", Said(h));
        Tap(h.deskBtn);
        Assert.Equal("不想待在家里了。出门吧", Said(h));
        // In month 12 the bed and desk refuse, and the door opens the end popup. The popup saves
        // chapter 4, and Next leads on to level5.
        Tap(h.doorBtn, 0.1f);
        Transform end = h.transform.Find("EndPopup");
        Assert.Equal("剥开空洞的生活，是迷路的心", end.Find("success/Image/Text").GetComponent<Text>().text);
        Assert.Equal(4, PlayerPrefs.GetInt("unlockchapter"));
        Kit.Click(end, "success/next");
        Kit.Run(2.1f);
        Assert.Equal("level5", UnityHost.activeScene);
    }

    [Fact]
    public void I2TheComputerTypesMonth1sTextAsKeysArePressedAndClosesOnceDone()
    {
        HouseController h = HouseScene.Load();
        Text screen = h.mobileGo.transform.Find("screen").GetComponent<Text>();
        Assert.True(h.mobileGo.activeSelf);
        Assert.Equal("", screen.text);
        // One key press starts the month-1 text. After 2 s the whole text has been typed, and the
        // next press closes the screen.
        Kit.Click(h.mobileGo.transform, "key1");
        Kit.Run(0.1f);
        Assert.StartsWith("我", screen.text);
        Kit.Run(2f);
        Assert.Equal("我毕业了。\n但也失去了她。\n终究，我无法摆脱那个诅咒。", screen.text);
        Kit.Click(h.mobileGo.transform, "key0");
        Kit.Run(1.1f);
        Assert.False(h.mobileGo.activeSelf);
        // Moving to the next month must not bring the screen back.
        Tap(h.bedBtn, 3.1f);
        Assert.False(h.mobileGo.activeSelf);
    }

    [Fact]
    public void I3NewsOfTheMonthsSoFarOpenAndReadingThemClearsTheDesksTip()
    {
        HouseController h = HouseScene.Load(5);
        Tap(h.deskBtn, 0.1f);
        Assert.True(h.deskUIGo.activeSelf && h.newsTipsIcon.activeSelf);
        Tap(h.deskOperateUIList[1], 0.1f);
        Transform list = h.newsGo.transform.Find("srTitle");
        // Only entries 0 and 1 are offered when loaded in month 5.
        Assert.True(list.Find("1").gameObject.activeSelf && !list.Find("2").gameObject.activeSelf);
        Tap(list.Find("1").GetComponent<Button>(), 0.1f);
        Assert.Equal("小长假期间各景区人数创历史最低", h.newsController.titleText.text);
        Assert.False(list.Find("1/unread").gameObject.activeSelf);
        Tap(h.newsController.closeBtn, 2f);
        Assert.False(h.newsGo.activeSelf || h.deskUIGo.activeSelf);
        Tap(h.deskBtn, 0.1f);
        // The desk's news tip stays on while entry 0 is unread and clears once both entries have
        // been read.
        Assert.True(h.newsTipsIcon.activeSelf);
        Tap(h.deskOperateUIList[1], 0.1f);
        Tap(list.Find("0").GetComponent<Button>(), 0.1f);
        Assert.Equal("《蛋生少女》上线！预约过百万！二次元大厂十年磨一剑！知名声优倾情献声！", h.newsController.contentText.text);
        Tap(h.newsController.closeBtn, 2f);
        Tap(h.deskBtn, 0.1f);
        Assert.False(h.newsTipsIcon.activeSelf);
    }

    [Fact]
    public void I4SignInsBuyATenDrawThatWinsTheEggAndTheGameQuitsToTheRoom()
    {
        HouseController h = HouseScene.Load(4);
        Start(h);
        YearOneGetEggController e = Game<YearOneGetEggController>(h, "yearOneGetEggGo");
        // A ten-draw with no diamonds only shows the shortage message.
        Tap(e.btnTenDraw, 0.1f);
        Assert.Equal("钻石数量不足！", Info(h));
        for (int i = 0; i < 10; i++)
        {
            Tap(e.btnSignIn);
        }
        Assert.Equal("10", e.txtDiamond.text);
        Assert.True(e.goNormal.transform.Find("rili/sign/10").gameObject.activeSelf);
        Tap(e.btnTenDraw, 0.1f);
        Assert.Equal("0", e.txtDiamond.text);
        Assert.True(e.goLottery.activeSelf && !e.goNormal.activeSelf);
        // The lottery clip lasts 1 s, after which the award shows.
        Kit.Run(1f);
        Assert.True(e.goAward.activeSelf && !e.goLottery.activeSelf);
        Kit.Run(2f);
        Tap(e.btnBg, 0.1f);
        // The quit popup offered here has no hide button, unlike the one in I5.
        Assert.Equal("退出游戏？", h.gameController.gameOverTips.text);
        Assert.False(h.gameController.hiddenPopupBtn.gameObject.activeSelf);
        Quit(h);
        // Quitting finishes month 4 (the 30th) and brings back the level's own music. The next
        // time the game opens, it shows the start page again.
        Assert.Equal("4月30日", h.monthText.text);
        Assert.Equal(AudioPath.bgLevel4, Music());
        Tap(h.bedBtn);
        Tap(h.deskBtn, 0.1f);
        Tap(h.deskOperateUIList[0], 0.1f);
        Assert.True(On(h, "startPageGo") && !On(h, "yearOneGetEggGo"));
    }

    [Fact]
    public void I5EightShowersUseTheEggsActionsThenTheGameEndsWithTheLowestGirl()
    {
        HouseController h = HouseScene.Load(5);
        Start(h);
        YearOneFourController f = Game<YearOneFourController>(h, "yearOneEggGo");
        Assert.Equal("8", f.operateTimeText.text);
        // Each shower scores 2, shown 0.2 s after the tap, and locks touch while it plays. Eight
        // showers give 16 and use up all eight operations.
        Tap(f.showerBtn, 0.1f);
        Assert.False(f.touchBtn.interactable);
        Assert.Equal("0", f.scoreText.text);
        Kit.Run(0.2f);
        Assert.Equal("2", f.scoreText.text);
        Kit.Run(0.7f);
        for (int i = 1; i < 8; i++)
        {
            Tap(f.showerBtn, 1.1f);
        }
        Assert.Equal("16", f.scoreText.text);
        Assert.Equal("0", f.operateTimeText.text);
        Assert.Equal(Color.grey, f.operateTimeList[7].color);
        Assert.False(h.gameController.gameOverPopup.activeSelf);
        // GirlType is raised to 2 by hand, and the music action is expected to bring it down to 0.
        h.gameController.GirlType = 2;
        Tap(f.musicBtn, 0.1f);
        Assert.Equal(0, h.gameController.GirlType);
        Assert.True(h.gameController.hiddenPopupBtn.gameObject.activeSelf);
        // This popup can be hidden. After that the touch action no longer scores.
        Tap(h.gameController.hiddenPopupBtn, 0.1f);
        Assert.False(h.gameController.gameOverPopup.activeSelf);
        Tap(f.touchBtn, 0.1f);
        Assert.Equal("16", f.scoreText.text);
        Quit(h);
        Assert.Equal("5月30日", h.monthText.text);
    }

    [Fact]
    public void I6TheGirlHatchesAndChipsThenShowersFillHerStarsForTheBaseStats()
    {
        HouseController h = HouseScene.Load(6);
        // GirlType is set before Start so the feeding stage uses the type-1 phase-1 controller.
        h.gameController.GirlType = 1;
        Start(h);
        YearOneFeedController f = Game<YearOneFeedController>(h, "yearOneBabyGo");
        Assert.Equal("type1phase1", f.myAnimator.runtimeAnimatorController.name);
        Assert.Equal("showup", f.myAnimator.currentState);
        Assert.Equal("160", f.moneyText.text);
        Assert.Equal("○○○", f.eatValueText.text);
        Assert.False(f.eatBtn.interactable);
        // The test puts the girl back in "stand" itself after the "showup" it checked.
        f.myAnimator.Play("stand");
        Kit.Run(0.5f);
        Tap(f.eatBtn, 0.1f);
        Assert.True(f.eatDetailGo.activeSelf && !f.cleanBtn.gameObject.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            Tap(f.eatStaffBtnList[2]);
        }
        Assert.Equal("●●●", f.eatValueText.text);
        Assert.Equal("○○○", f.moodValueText.text);
        Tap(f.backBtn, 0.1f);
        for (int i = 0; i < 3; i++)
        {
            Tap(f.cleanBtn);
        }
        // Three chips and three cleans take money from 160 to 10. They fill the food, cleanliness
        // and mood meters, which ends the game with the all-full tips.
        Assert.Equal("10", f.moneyText.text);
        Assert.Equal("●●●", f.cleanValueText.text);
        Assert.Equal("●●●", f.moodValueText.text);
        Assert.Equal("哇，全部培养满啦~超级棒！", h.gameController.gameOverTips.text);
        YearOneJulyController girl = h.yearOneGameFatherGo.GetComponentInChildren<YearOneJulyController>(true);
        // The feeding result is expected to set the base stats the girl stage starts with.
        Assert.Equal(1, girl.Attack);
        Assert.Equal(5, girl.Blood);
        Quit(h);
    }

    /// <summary>The newest candy in flight (the first child is the template), once one is fired.</summary>
    private static BallController Candy(YearOneTrainController t)
    {
        Transform balls = t.ballFather.transform;
        // Waits until the newest child, not the template at index 0, is active with its collider
        // enabled.
        Until(() => balls.GetChild(balls.childCount - 1).gameObject.activeSelf && balls.GetChild(balls.childCount - 1).GetComponent<Collider2D>().enabled);
        return balls.GetChild(balls.childCount - 1).GetComponent<BallController>();
    }

    /// <summary>The newest candy enters the catch area and the player taps its colour.</summary>
    private static void Hit(YearOneTrainController t)
    {
        BallController ball = Candy(t);
        UnityHost.TriggerEnter(t.checkBallMachine.gameObject, ball.GetComponent<Collider2D>());
        // The candy first enters the catch area, then the button matching its colour is tapped.
        Tap(ball.color == ColorCategory.PINK ? t.pinkCandyButton : t.purpleCandyButton);
    }

    [Fact]
    public void I7CandiesTrainTheGirlRechargesRaiseHerAndSheWinsMonth9sBattle()
    {
        HouseController h = HouseScene.Load(9);
        // The score is attack·5+blood, so attack 2 and blood 8 give the 18 checked below.
        h.gameController.SetPetingParam(2, 8, 1);
        Start(h);
        YearOneJulyController j = Game<YearOneJulyController>(h, "yearOneGirlGo");
        Assert.Equal("18", j.scoreText.text);
        Assert.True(j.chargeMoneyBtn.gameObject.activeSelf);
        Tap(j.trainBtn, 0.1f);
        YearOneTrainController t = j.trainGo.GetComponent<YearOneTrainController>();
        Assert.Equal("训练开始", Info(h));
        Kit.Run(1.7f);
        Assert.True(t.myTimeSlider.value > 25f && t.ballFather.transform.childCount > 1);
        for (int i = 0; i < 5; i++)
        {
            Hit(t);
        }
        // Five hits take attack from 2 to 3 and blood from 8 to 12.
        Assert.Equal(3, j.attack);
        Assert.Equal(12, j.blood);
        float left = t.myTimeSlider.value;
        // A candy reaching the second checker counts as a miss. It costs at least 5 s of training
        // time and resets the hit count.
        UnityHost.TriggerEnter(t.transform.Find("checker").gameObject, Candy(t).GetComponent<Collider2D>());
        Assert.True(t.myTimeSlider.value <= left - 5f);
        Assert.Equal(0, t.numHit);
        Until(() => !t.ballFather.isShoot);
        Assert.Equal("训练结束", Info(h));
        Kit.Run(1f);
        Assert.True(j.baseGo.activeSelf && !j.trainGo.activeSelf);
        Assert.Equal("12", j.bloodText.text);
        for (int i = 0; i < 3; i++)
        {
            Tap(j.chargeMoneyBtn, 1.1f);
        }
        // Each recharge adds at least 1 attack and 10 blood, so three of them give at least 6 and
        // 42. The score then follows attack·5+blood.
        Assert.True(j.attack >= 6 && j.blood >= 42);
        Assert.Equal((j.attack * 5 + j.blood).ToString(), j.scoreText.text);
        Tap(j.battleBtn, 0.1f);
        YearOneBattleController b = j.battleGo.GetComponent<YearOneBattleController>();
        Assert.Equal("20 / 20", b.enemyList[1].desc.text);
        Assert.True(b.enemyList[1].enemy.gameObject.activeSelf);
        // The battle interval is 2 s, so the month-9 enemy should have lost blood by 2.7 s.
        Kit.Run(2.7f);
        Assert.True(b.EnemyBlood < 20);
        Until(() => !b.isFight);
        Assert.Equal("战斗胜利", Info(h));
        Kit.Run(1.6f);
        // After a win, training is no longer offered. The game then closes and finishes month 9.
        Assert.False(j.trainBtn.interactable);
        Kit.Run(1.6f);
        Assert.False(h.yearOneGameFatherGo.activeSelf);
        Assert.Equal("9月30日", h.monthText.text);
    }

    [Fact]
    public void I4ASingleDrawWinsTheEggByTheNinthAtTheLatest()
    {
        HouseController h = HouseScene.Load(4);
        // The probability is lowered before Start, which Transform.Find allows while the stage is
        // hidden. With 9 diamonds from 9 sign-ins, the first eight single draws miss and the ninth
        // must win.
        Game<YearOneGetEggController>(h, "yearOneGetEggGo").awardProbability = 1;
        Start(h);
        YearOneGetEggController e = Game<YearOneGetEggController>(h, "yearOneGetEggGo");
        for (int i = 0; i < 9; i++)
        {
            Tap(e.btnSignIn);
        }
        for (int i = 0; i < 8; i++)
        {
            Tap(e.btnOneDraw, 1.1f);
            Assert.True(e.goNormal.activeSelf && !e.goAward.activeSelf);
        }
        Tap(e.btnOneDraw, 1.1f);
        Assert.True(e.goAward.activeSelf && !e.goNormal.activeSelf);
        Assert.Equal("0", e.txtDiamond.text);
    }

    [Fact]
    public void I6RunningOutOfMoneyHandsOnTheStatsAndMonth7RaisesTheCapToFiveWith200()
    {
        HouseController h = HouseScene.Load(6);
        Start(h);
        YearOneFeedController f = Game<YearOneFeedController>(h, "yearOneBabyGo");
        f.myAnimator.Play("stand");
        Kit.Run(0.5f);
        Tap(f.eatBtn, 0.1f);
        // Four chicken purchases take money from 160 to 10. That ends the game and hands the stats
        // on to the girl.
        for (int i = 0; i < 4; i++)
        {
            Tap(f.eatStaffBtnList[0]);
        }
        Assert.Equal("10", f.moneyText.text);
        Assert.Equal("退出游戏？", h.gameController.gameOverTips.text);
        YearOneJulyController girl = h.yearOneGameFatherGo.GetComponentInChildren<YearOneJulyController>(true);
        Assert.Equal(1, girl.Blood);
        Assert.Equal(2, girl.radioValue);
        Quit(h);
        Tap(h.bedBtn);
        // In month 7 the game starts again with 200 money and five-point meters. The food level of
        // 3 is carried over.
        Start(h);
        Assert.Equal("200", f.moneyText.text);
        Assert.Equal("●●●○○", f.eatValueText.text);
        Assert.Equal("○○○○○", f.moodValueText.text);
    }

    [Theory]
    [InlineData(10, false)]
    [InlineData(11, true)]
    public void I7TwoLostBattlesOfferTheQuitButtonOnlyInMonth11(int month, bool offered)
    {
        HouseController h = HouseScene.Load(month);
        // Weak starting stats, so both battles are lost. After each loss the base returns with the
        // battle button enabled.
        h.gameController.SetPetingParam(1, 1, 2);
        Start(h);
        YearOneJulyController j = Game<YearOneJulyController>(h, "yearOneGirlGo");
        YearOneBattleController b = j.battleGo.GetComponent<YearOneBattleController>();
        for (int i = 0; i < 2; i++)
        {
            Tap(j.battleBtn, 0.1f);
            Until(() => !b.isFight);
            Assert.Equal("战斗失败", Info(h));
            Kit.Run(1.6f);
            Assert.True(j.baseGo.activeSelf && j.battleBtn.interactable);
        }
        // After two losses the November quit button is shown only in month 11.
        Assert.Equal(offered, h.gameController.NovQuitGameBtn.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(4, "yearOneGetEggGo")]
    [InlineData(5, "yearOneEggGo")]
    [InlineData(7, "yearOneBabyGo")]
    [InlineData(11, "yearOneGirlGo")]
    public void I8TheComputersGameOpensOnItsStartPageWithItsMusicAndStartShowsTheMonthsStage(int month, string stage)
    {
        HouseController h = HouseScene.Load(month);
        Tap(h.deskBtn, 0.1f);
        Tap(h.deskOperateUIList[0], 0.1f);
        Assert.True(On(h, "startPageGo"));
        // Every month's game opens on the start page with the same music. Start then shows only
        // that month's stage.
        Assert.Equal(AudioPath.bgEggGirl, Music());
        Tap(h.gameController.startBtn, 0.1f);
        Assert.False(On(h, "startPageGo"));
        foreach (string s in new[] { "yearOneGetEggGo", "yearOneEggGo", "yearOneBabyGo", "yearOneGirlGo" })
        {
            Assert.Equal(s == stage, On(h, s));
        }
    }
}
