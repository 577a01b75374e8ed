/*
 * Plays the cardGame level. Each test registers the scene build with its own cards and loads the
 * level through GameScene. Most then call Ready to pick level 3, read the phone and close the tips
 * before dropping cards on the running slot. The checks read the lit day digit, the meter texts,
 * the state row, the end popup and the PlayerPrefs keys for fails and unlocked chapters. Cards
 * made with no controller are prefabs, whose copies Made finds in the row by their "(Clone)"
 * names.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>H1-H5: the cardGame level, reached by GameScene.ChangeScene(1).</summary>
public class CardGameTests : GameTest
{
    private static CardGameController Load(Action<CardGameController> setup = null)
    {
        // Registering comes before ChangeScene, since the load runs the registered build that sets
        // CardGameScene.game.
        CardGameScene.Register(setup);
        SingletonForMono<GameScene>.Instance.ChangeScene(1);
        Kit.Run(0.1f);
        return CardGameScene.game;
    }

    /// <summary>The phone's monologue: taps type it (past maximumClick it types on by itself), a tap when it is done closes the phone.</summary>
    private static void ReadPhone(CardGameController game)
    {
        // Each tap is followed by 3 s to type or close, and the loop stops once the phone hides or
        // after five taps.
        for (int i = 0; i < 5 && game.mobileController.gameObject.activeSelf; i++)
        {
            Kit.Run(0.1f);
            Kit.Click(game.mobileController.inputBtnList[0]);
            Kit.Run(3f);
        }
    }

    /// <summary>Level 3 chosen, the phone read, the operate tips closed: cards can be played.</summary>
    private static CardGameController Ready(Action<CardGameController> setup = null)
    {
        CardGameController game = Load(setup);
        // One second lets the intro end before a level is chosen; H1 sees it end by then.
        Kit.Run(1f);
        Kit.Click(game.chooseDiff3);
        ReadPhone(game);
        // The tips may not be showing at this point, so they are closed only if open.
        if (game.optTipsMask.gameObject.activeSelf)
        {
            Kit.Click(game.optTipsMask);
        }
        return game;
    }

    private static void Drop(Card card)
    {
        // Drags from the card's own position onto the tagged running slot.
        UnityHost.Drag(card.gameObject, card.transform.position, GameObject.FindWithTag("RunningCard").transform.position);
    }

    private static Card Made(CardGameController game, string name)
    {
        // A copy made from a prefab carries the prefab's name with "(Clone)" appended.
        return game.operateCardFather.transform.Find(name + "(Clone)").GetComponent<Card>();
    }

    /// <summary>The ones digit the day counter lights.</summary>
    private static int DayOnes(CardGameController game)
    {
        // The children are the digits 0 to 9 in order, so the first active one is the digit; -1
        // means none is lit.
        Transform ones = game.transform.Find("bg/head/day/bg2");
        for (int i = 0; i < ones.childCount; i++)
        {
            if (ones.GetChild(i).gameObject.activeSelf)
            {
                return i;
            }
        }
        return -1;
    }

    [Theory]
    [InlineData(1, "10")]
    [InlineData(2, "8")]
    [InlineData(3, "6")]
    public void H1_TheIntroPlaysThenTheChosenDifficultySetsTheMaximaAndOpensThePhone(int level, string max)
    {
        CardGameController game = Load();
        Assert.Equal("cardGame", UnityHost.activeScene);
        // At load the intro and level choice show and the phone is hidden.
        Assert.True(game.animObj.activeSelf);
        Assert.True(game.difficultyChoose.activeSelf);
        Assert.False(game.mobileController.gameObject.activeSelf);
        Kit.Run(1f);
        Assert.False(game.animObj.activeSelf);
        // The chosen level hides the panel, opens the phone and sets the depression maximum shown.
        Kit.Click(new[] { game.chooseDiff1, game.chooseDiff2, game.chooseDiff3 }[level - 1]);
        Assert.False(game.difficultyChoose.activeSelf);
        Assert.True(game.mobileController.gameObject.activeSelf);
        Assert.Equal(max, game.depressMaxTex.text);
    }

    [Fact]
    public void H2_ThePhoneTypesTheStageMonologueOnTapsThenShowsTheOperateTips()
    {
        CardGameController game = Load();
        Kit.Run(1f);
        Kit.Click(game.chooseDiff3);
        Text text = game.mobileController.inputController.GetComponent<Text>();
        Kit.Run(1f);
        // Nothing types before the first tap.
        Assert.Equal("", text.text);
        Kit.Click(game.mobileController.inputBtnList[0]);
        Kit.Run(0.5f);
        Assert.Equal("昨", text.text);
        // Two more taps pass the maximum, and then the text types itself to the end.
        Kit.Click(game.mobileController.inputBtnList[0]);
        Kit.Click(game.mobileController.inputBtnList[0]);
        Kit.Run(3f);
        Assert.StartsWith("昨天做了一个噩梦", text.text);
        Assert.EndsWith("但是……", text.text);
        // The tips stay hidden while the phone is open.
        Assert.False(game.optTipsMask.gameObject.activeSelf);
        // A tap on the finished text closes the phone and shows the operate tips.
        Kit.Click(game.mobileController.inputBtnList[0]);
        Kit.Run(1.1f);
        Assert.False(game.mobileController.gameObject.activeSelf);
        Assert.True(game.optTipsMask.gameObject.activeSelf);
        Kit.Click(game.optTipsMask);
        Assert.False(game.optTipsMask.gameObject.activeSelf);
        // The tips button opens them again.
        Kit.Click(game.optTipsBtn);
        Assert.True(game.optTipsMask.gameObject.activeSelf);
    }

    [Fact]
    public void H3_ADroppedCardRunsItsDaysThenItsEffectsAndItsStateCardActsEachDay()
    {
        GameObject gloom = CardGameScene.State("gloom", 0, StateCardCategory.influenceValue, s => s.depressionAdd = 1);
        Card letter = CardGameScene.Card(null, "letter", 1, OperateCardCategory.influenceValue);
        Card walk = null, rest = null;
        CardGameController game = Ready(c =>
        {
            // walk lasts two days, raises depression by 3, builds gloom, and queues the letter to
            // be built after one day.
            walk = CardGameScene.Card(c, "walk", 2, OperateCardCategory.influenceValue | OperateCardCategory.buildStateCard | OperateCardCategory.buildOperateCard, k =>
            {
                k.depressionAdd = 3;
                k.buildStateCard.Add(gloom);
                k.myBuildCard = new BuildCardStruct { card = letter.gameObject, passDay = 1 };
            });
            rest = CardGameScene.Card(c, "rest", 1, OperateCardCategory.influenceValue, k => k.depressionAdd = -2);
        });
        Kit.Run(1f);
        Assert.Equal(0, DayOnes(game));
        // While walk runs it is the current card and the mask blocks the others.
        Drop(walk);
        Assert.Same(walk, game.currentCard);
        Assert.True(game.operateMask.activeSelf);
        // After 3 s both days have run: 40 to 38 lights ones digit 8, depression reads 3, gloom
        // sits in the state row, and the letter is not yet made.
        Kit.Run(3f);
        Assert.True(walk == null);
        Assert.False(game.operateMask.activeSelf);
        Assert.Equal(8, DayOnes(game));
        Assert.Equal("3", game.depressionText.text);
        Assert.Equal("gloom", game.stateCardFather.GetComponentInChildren<StateCard>().cardName);
        Assert.Null(game.operateCardFather.transform.Find("letter(Clone)"));
        // rest takes the count to 37, and depression is 3 + 1 from gloom - 2 = 2; the letter's
        // one-day wait has passed.
        Drop(rest);
        Kit.Run(3f);
        Assert.Equal(7, DayOnes(game));
        Assert.Equal("2", game.depressionText.text);
        Assert.NotNull(Made(game, "letter"));
    }

    [Fact]
    public void AStateCardThatBreedsBuildsOneCopyInTheStateRow()
    {
        GameObject gloom = CardGameScene.State("gloom", 0, StateCardCategory.influenceValue);
        // nest lives one day and builds gloom every day.
        GameObject nest = CardGameScene.State("nest", 1, StateCardCategory.buildStateCard, s => { s.buildCardInterval = 1; s.willBuildStateCard = gloom; });
        Card seed = null, rest = null;
        CardGameController game = Ready(c =>
        {
            seed = CardGameScene.Card(c, "seed", 1, OperateCardCategory.buildStateCard, k => k.buildStateCard.Add(nest));
            rest = CardGameScene.Card(c, "rest", 1, OperateCardCategory.influenceValue);
        });
        Drop(seed);
        Kit.Run(2f);
        Drop(rest);
        Kit.Run(2f);
        // After seed and one day of rest the row holds nest and exactly one gloom.
        Assert.Equal(new[] { "nest(Clone)", "gloom(Clone)" }, game.stateCardFather.GetComponentsInChildren<StateCard>().Select(s => s.name));
        // No state card is left as a scene root, so the built copy went into the row.
        Assert.DoesNotContain(UnityHost.Roots(), r => r.GetComponent<StateCard>() != null);
    }

    [Fact]
    public void AStateCardLeavingTheRowDoesNotSkipTheNextOneThatDay()
    {
        // brief leaves after a day, cure removes cards named "sad", sad adds 5 and gloom adds 1.
        GameObject brief = CardGameScene.State("brief", 1, StateCardCategory.SelfDesory);
        GameObject cure = CardGameScene.State("cure", 0, StateCardCategory.checkCardDestory, s => s.destoryStateNameList.Add("sad"));
        GameObject sad = CardGameScene.State("sad", 0, StateCardCategory.influenceValue, s => s.depressionAdd = 5);
        GameObject gloom = CardGameScene.State("gloom", 0, StateCardCategory.influenceValue, s => s.depressionAdd = 1);
        Card seed = null, rest = null;
        CardGameController game = Ready(c =>
        {
            seed = CardGameScene.Card(c, "seed", 1, OperateCardCategory.buildStateCard, k => k.buildStateCard.AddRange(new[] { brief, cure, sad, gloom }));
            rest = CardGameScene.Card(c, "rest", 1, OperateCardCategory.influenceValue);
        });
        Drop(seed);
        Kit.Run(2f);
        Drop(rest);
        Kit.Run(2f);
        // Only gloom remains, and its 1 shows it still acted on the day brief and sad left the
        // row; sad's 5 never applied.
        Assert.Equal("1", game.depressionText.text);
        Assert.Equal(new[] { "gloom" }, game.stateList.Select(s => s.cardName));
        Assert.Single(game.stateCardFather.GetComponentsInChildren<StateCard>());
    }

    [Fact]
    public void H4_ATappedCardIsDeletedAndAChoosingCardOffersThreeToPickOne()
    {
        GameObject[] offers = new[] { "a", "b", "c" }.Select(n => CardGameScene.Card(null, n, 1, OperateCardCategory.influenceValue).gameObject).ToArray();
        Card junk = null, chooser = null;
        CardGameController game = Ready(c =>
        {
            junk = CardGameScene.Card(c, "junk", 1, OperateCardCategory.influenceValue);
            chooser = CardGameScene.Card(c, "chooser", 1, OperateCardCategory.randomBuild, k => { k.chooseCard = true; k.randomBuildCardList.AddRange(offers); });
        });
        // A tap opens the delete mask, and tapping the mask closes it with nothing deleted.
        Kit.Click(junk);
        Assert.True(game.goDelMask.activeSelf);
        Kit.Click(game.goDelMask.GetComponent<Button>());
        Assert.False(game.goDelMask.activeSelf);
        // A tap and then delete remove the card and hide the mask.
        Kit.Click(junk);
        Kit.Click(game.btnDel);
        Kit.Run(0.1f);
        Assert.True(junk == null);
        Assert.False(game.goDelMask.activeSelf);

        // The offers fill the three positions in an order the test does not fix, so the names are
        // sorted before comparing.
        Drop(chooser);
        Kit.Run(2f);
        ChooseCardCtrl choose = game.chooseCardCtrlGo.GetComponent<ChooseCardCtrl>();
        Assert.True(choose.gameObject.activeSelf);
        string[] shown = choose.posList.Select(p => p.transform.GetChild(0).name).ToArray();
        Assert.Equal(new[] { "a(Clone)", "b(Clone)", "c(Clone)" }, shown.OrderBy(n => n));
        // Picking one clears all three positions and closes the panel.
        Kit.Click(choose.buttonList[1]);
        Kit.Run(0.1f);
        Assert.False(choose.gameObject.activeSelf);
        Assert.All(choose.posList, p => Assert.Equal(0, p.transform.childCount));
        // The row holds a copy of the shown card, so its name carries "(Clone)" twice, as in
        // "b(Clone)(Clone)".
        Card picked = game.operateCardFather.transform.Find(shown[1] + "(Clone)").GetComponent<Card>();
        Assert.True(picked.enabled);
        Drop(picked);
        Assert.Same(picked, game.currentCard);
    }

    [Fact]
    public void TheIdleCardComesBackAndABuildPastTheOperateLimitShowsTheTips()
    {
        Card x = CardGameScene.Card(null, "x", 1, OperateCardCategory.influenceValue);
        CardGameController game = Ready(c =>
        {
            // Only one operate card is allowed, and x is the card the idle card builds.
            c.operateCardMaximum = 1;
            c.changeIdleBuilder.GetComponent<Card>().randomBuildCardList.Add(x.gameObject);
        });
        Card idle = game.changeIdleBuilder.GetComponent<Card>();
        // After use the idle card is back in the row with its life of 1, and x has been made.
        Drop(idle);
        Kit.Run(2f);
        Assert.Same(game.operateCardFather.transform, idle.transform.parent);
        Assert.Equal(1, idle.Life);
        Assert.NotNull(Made(game, "x"));
        Assert.False(game.goTips.activeSelf);
        // A second use with x still present would pass the limit: the tips show and x stays
        // single.
        Drop(idle);
        Kit.Run(1.5f);
        Assert.True(game.goTips.activeSelf);
        Assert.Single(game.operateCardFather.GetComponentsInChildren<Card>(), k => k.name == "x(Clone)");
        // Deleting x frees the slot, so the next use builds it again.
        Kit.Click(Made(game, "x"));
        Kit.Click(game.btnDel);
        Drop(idle);
        Kit.Run(2f);
        Assert.NotNull(Made(game, "x"));
    }

    [Theory]
    [InlineData(GameStage.Deny, "这一切都是真的")]
    [InlineData(GameStage.Fear, "为什么是我")]
    [InlineData(GameStage.Angry, "我只能活到三十岁了")]
    public void AScenarioCardLeadsThroughThePhoneIntoTheNextStage(GameStage from, string monologue)
    {
        Card next = null;
        CardGameController game = Ready(c =>
        {
            c.myGameStage = from;
            c.firstFearCardGo = CardGameScene.Card(c, "fear1", 1, OperateCardCategory.influenceValue).gameObject;
            c.firstAngryCardGo = CardGameScene.Card(c, "angry1", 1, OperateCardCategory.influenceValue).gameObject;
            c.firstPeaceCardGo = CardGameScene.Card(c, "peace1", 1, OperateCardCategory.influenceValue).gameObject;
            next = CardGameScene.Card(c, "next", 1, OperateCardCategory.TriggerNextStage, k => k.scenarioCard = true);
            // Each stage's first card starts hidden; moving on should show the one for the next
            // stage.
            foreach (GameObject go in new[] { c.firstFearCardGo, c.firstAngryCardGo, c.firstPeaceCardGo })
            {
                go.SetActive(false);
            }
        });
        Drop(next);
        Kit.Run(1.5f);
        // The stage moves one on, and only leaving Angry shows the dead tips.
        Assert.Equal(from + 1, game.myGameStage);
        Assert.Equal(from == GameStage.Angry, game.deadTips.activeSelf);
        Kit.Run(1f);
        // ORIGINAL_TEXT holds the whole monologue, so it can be checked before any of it is typed.
        Assert.StartsWith(monologue, game.mobileController.inputController.ORIGINAL_TEXT);
        ReadPhone(game);
        Assert.False(game.mobileController.gameObject.activeSelf);
        // The index (int)from - 1 takes Deny as 1, so Deny picks the fear card and Angry the peace
        // card.
        Assert.True(new[] { game.firstFearCardGo, game.firstAngryCardGo, game.firstPeaceCardGo }[(int)from - 1].activeSelf);
        // The ones digit reads 0 again even though a card spent a day.
        Assert.Equal(0, DayOnes(game));
    }

    [Fact]
    public void ADismissedMeterIsHiddenAndNoLongerLoses()
    {
        Card calm = null, blow = null;
        CardGameController game = Ready(c =>
        {
            calm = CardGameScene.Card(c, "calm", 1, OperateCardCategory.DissmissValue, k => k.dissMissIndex = 3);
            blow = CardGameScene.Card(c, "blow", 1, OperateCardCategory.influenceValue, k => k.depressionAdd = 20);
        });
        Drop(calm);
        Kit.Run(2f);
        // With the depression meter dismissed, a blow of 20, past the maximum of 6, neither ends
        // the game nor shows on the meter.
        Assert.False(game.depressionGo.activeSelf);
        Drop(blow);
        Kit.Run(2f);
        Assert.False(game.isFinished);
        Assert.Equal("0", game.depressionText.text);
    }

    /// <summary>
    /// Row one adds 10 at once, past level 3's maximum of 6; row two plays a four-day card from day
    /// 4, reaching the last day.
    /// </summary>
    [Theory]
    [InlineData(10, 40, 1, "too sad")]
    [InlineData(0, 4, 4, "days out")]
    public void H5_AFullMeterOrTheLastDayLosesCountsTheFailAndTheRetryKeepsIt(int depression, int days, int life, string tips)
    {
        Card blow = null;
        CardGameController game = Ready(c =>
        {
            c.currentDay = days;
            blow = CardGameScene.Card(c, "blow", life, OperateCardCategory.influenceValue, k => k.depressionAdd = depression);
        });
        Drop(blow);
        Kit.Run(2f);
        Transform end = game.transform.Find("EndPopup");
        Assert.True(end.Find("fail").gameObject.activeInHierarchy);
        Assert.Equal(tips, end.Find("fail/tips").GetComponent<Text>().text);
        // The fail is counted in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("cardfail"));
        // Restart reloads the scene with a new controller whose phone needs a single tap, and the
        // fail count is kept.
        Kit.Click(end, "fail/restart");
        Kit.Run(0.1f);
        Assert.NotSame(game, CardGameScene.game);
        Assert.Equal(1, CardGameScene.game.mobileController.maximumClick);
        Assert.Equal(1, PlayerPrefs.GetInt("cardfail"));
        // Going home leaves the level and deletes the fail count.
        Kit.Click(GameObject.Find("UI_Settings").transform, "on/home");
        Assert.Equal("home", UnityHost.activeScene);
        Assert.False(PlayerPrefs.HasKey("cardfail"));
    }

    [Fact]
    public void H5_ATriggerSuccessCardWinsSavesTheNextStageAndClearsTheFails()
    {
        // A fail count left from before, which the win has to clear.
        PlayerPrefs.SetInt("cardfail", 2);
        Card win = null;
        CardGameController game = Ready(c => win = CardGameScene.Card(c, "win", 1, OperateCardCategory.TriggerSuccess));
        Drop(win);
        Kit.Run(2f);
        Transform end = game.transform.Find("EndPopup");
        Assert.True(end.Find("success").gameObject.activeInHierarchy);
        // The win saves chapter 1 as unlocked.
        Assert.Equal(1, PlayerPrefs.GetInt("unlockchapter"));
        Assert.False(PlayerPrefs.HasKey("cardfail"));
        // Next shows the end panel.
        Kit.Click(end, "success/next");
        Assert.True(end.Find("end").gameObject.activeSelf);
    }
}
