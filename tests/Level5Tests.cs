/*
 * Plays the level5 office card game through its real loading path, using taps and elapsed scene
 * time, and checks the resulting UI text, slider values, shown objects and saved progress. Each
 * test registers the cards it needs, gets the WorkController from Load, and plays with Choose,
 * Slot and Kit.Click. Kit.Run advances time between steps, so delayed effects such as redraws,
 * popups and end screens have landed before the asserts. Text and On read a child by path from any
 * component, so the same helpers reach into the end popup, choice buttons and pile browser.
 * Several tests set Heart, KPI, LeftDay, season or a card's Star directly to reach an edge case
 * without playing up to it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level5Scene;

/// <summary>J1-J2: the level5 office card game, loaded as the game loads it and played by taps.</summary>
public class Level5Tests : GameTest
{
    /// <summary>
    /// Finds the child by a slash-separated path under root and returns its Text string; a wrong
    /// path or a child without a Text throws, which fails the test.
    /// </summary>
    private static string Text(Component root, string path)
    {
        return root.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Reads activeSelf, the object's own flag, so a child counts as on even while a parent is
    /// hidden.
    /// </summary>
    private static bool On(Component root, string path)
    {
        return root.transform.Find(path).gameObject.activeSelf;
    }

    [Fact]
    public void J1IntroDrawChoicesQuartersFinaleAndFired()
    {
        // A null setup leaves the controller as loaded. Slot("hr") being 0 below shows the hr card
        // sits in the first hand slot beside deadline and moyu.
        Register(null, "deadline", "moyu");
        WorkController w = Load();
        Assert.True(w.lifePlan.activeSelf);
        // The first tap on the life-plan mask is ignored. Only a tap after 1.5 seconds closes the
        // plan and starts the intro animation.
        Kit.Click(w.lifePlanMask);
        Assert.True(w.lifePlan.activeSelf);
        Kit.Run(1.5f);
        Kit.Click(w.lifePlanMask);
        Assert.True(w.animObj.activeSelf && !w.lifePlan.activeSelf);
        // The intro animation hides itself within about two seconds, and by then the
        // AudioManager's audioBg source, read through Kit.Field, is playing.
        Kit.Run(2.1f);
        Assert.False(w.animObj.activeSelf);
        AudioSource bg = Kit.Field<AudioSource>(SingletonForMono<AudioManager>.Instance, "audioBg");
        Assert.True(bg.isPlaying);

        Assert.Equal(0, Slot("hr"));
        // Tapping slot 0 shows hr's talk text and its first choice, labelled easy; choosing it
        // sets the day counter to 10 and mood to 20 of 20.
        Kit.Click(w.operateCardFatherButton[0]);
        Assert.Equal("hr text", w.talkText.text);
        Assert.Equal("easy", Text(w.chooseBtnList[0], "Text"));
        Kit.Click(w.chooseBtnList[0]);
        Assert.Equal("10", w.dayText.text);
        Assert.Equal("20/20", w.heartText.text);
        // HR's colleagues go to the discard pile as new cards, and its auto-draw takes one from there.
        Assert.Null(cards["laowei"].transform.parent);
        // After 0.3 seconds a card has been drawn into slot 0, which hr left empty when it was
        // played.
        Kit.Run(0.3f);
        Assert.NotNull(w.operateCardFatherList[0]);

        // Mood is lowered to 10 so moyu's gain shows: 10 becomes 16 of 20, and one day passes, 10
        // to 9.
        w.Heart = 10;
        int moyu = Slot("moyu");
        Choose("moyu", 0);
        Assert.Equal("16/20", w.heartText.text);
        Assert.Equal("9", w.dayText.text);
        // A played card's slot stays empty until tapped; tapping the empty slot draws into it and
        // costs a day, 9 to 8.
        Assert.Null(w.operateCardFatherList[moyu]);
        Kit.Click(w.operateCardFatherButton[moyu]);
        Assert.Equal("8", w.dayText.text);
        Assert.NotNull(w.operateCardFatherList[moyu]);

        // Deadline fills the KPI slider to 10 and ends the quarter with the S-grade popup.
        // Continue shows the second-quarter label and resets KPI to 0, and the popup is gone after
        // 1.5 seconds.
        Choose("deadline", 0);
        Assert.Equal(10f, w.kpiSlider.value);
        Assert.True(w.tmpEndPopup.activeSelf);
        Assert.Contains("你的绩效是 S", w.tmpEndPopup.GetComponent<Text>().text);
        Kit.Click(w.continueBtn);
        Assert.Equal("第二季度", w.seasonText.text);
        Assert.Equal(0f, w.kpiSlider.value);
        Kit.Run(1.5f);
        Assert.False(w.tmpEndPopup.activeSelf);
        // After the third quarter's continue, the deadTips warning shows; it clears after 1.5
        // seconds as the fourth-quarter label appears.
        Choose("seasonTwo", 0);
        Kit.Click(w.continueBtn);
        Kit.Run(1.5f);
        Choose("seasonThree", 0);
        Kit.Click(w.continueBtn);
        Assert.True(w.deadTips.activeSelf);
        Kit.Run(1.5f);
        Assert.Equal("第四季度", w.seasonText.text);
        Assert.False(w.deadTips.activeSelf);
        // In the fourth quarter, decide brings resign into slot 0 within 0.3 seconds while slot
        // 1's button is hidden.
        Choose("decide", 0);
        Kit.Run(0.3f);
        Assert.Equal(0, Slot("resign"));
        Assert.False(w.operateCardFatherButton[1].gameObject.activeSelf);
        // Resigning opens the success end popup with this path's farewell and stores 5 as
        // unlockchapter. Next plays the ending animation, and its button leads to the home scene.
        Choose("resign", 0);
        Kit.Run(0.1f);
        UI_End end = w.transform.Find("EndPopup").GetComponent<UI_End>();
        Assert.True(On(end, "success"));
        Assert.Equal("职场如战场，终不是我久留之地。", Text(end, "success/Image/Text"));
        Assert.Equal(5, PlayerPrefs.GetInt("unlockchapter"));
        Kit.Click(end, "success/next");
        Assert.True(w.endAnimObj.activeSelf);
        Kit.Click(w.endBtn);
        Assert.Equal("home", UnityHost.activeScene);

        // A fresh load checks the losing path: hr's second choice and then moyu end the first
        // quarter with a C, and the fail popup's home button returns home.
        w = Load();
        Choose("hr", 1);
        Choose("moyu", 0);
        Kit.Run(0.1f);
        end = w.transform.Find("EndPopup").GetComponent<UI_End>();
        Assert.Equal("第一季度结束。你的绩效是C。不好意思，你被辞退了。", Text(end, "fail/tips"));
        Kit.Click(end, "fail/home");
        Assert.Equal("home", UnityHost.activeScene);
    }

    /// <summary>Cell n (1..4) of the pile browser's first row.</summary>
    private static Transform Cell(WorkController w, int n)
    {
        // The content's child at index 1 is treated as the first row, and a cell is found by its
        // name, 1 to 4.
        return w.cardGroupView.transform.Find("ScrollView/Viewport/Content").GetChild(1).Find(n.ToString());
    }

    [Fact]
    public void J2PileBrowserViewsThePilesAddsThroughLaoWeiDeletesThroughXiaoming()
    {
        // Laowei's second choice opens the pile browser with two filled cells, nightwork in cell
        // 2. Selecting cell 2 shows only that cell's add button. Add closes the browser, the day
        // counter reads 8, and the stack count reads 1.
        Register(null, "laowei", "xiaoming");
        WorkController w = Load();
        Choose("laowei", 1);
        Assert.True(w.cardGroupView.activeSelf);
        Assert.True(Cell(w, 1).gameObject.activeSelf && Cell(w, 2).gameObject.activeSelf);
        Assert.False(Cell(w, 3).gameObject.activeSelf);
        Assert.Equal("nightwork", Cell(w, 2).GetChild(0).GetComponent<WorkCard>().cardName);
        Kit.Click(Cell(w, 2));
        Assert.True(On(Cell(w, 2), "add") && !On(Cell(w, 1), "add"));
        Kit.Click(Cell(w, 2), "add");
        Assert.False(w.cardGroupView.activeSelf);
        Assert.Equal("8", w.dayText.text);
        Assert.Equal("1", w.cardFather.cardStackNumText.text);

        // The unused view shows a single card; tapping it writes its description to desc/1, and
        // tapping the browser's background closes it with the day still at 8.
        Kit.Click(w.unusedBtn);
        Assert.False(Cell(w, 2).gameObject.activeSelf);
        Kit.Click(Cell(w, 1));
        Assert.Equal("nightwork text", Text(w.cardGroupView.transform, "desc/1"));
        Kit.Click(w.cardGroupView.GetComponent<Button>());
        Assert.Equal("8", w.dayText.text);
        // IndexOf(null) finds the slot that laowei emptied, and tapping it draws nightwork; once
        // nightwork has been played, the used view lists it in cell 1.
        Kit.Click(w.operateCardFatherButton[w.operateCardFatherList.IndexOf(null)]);
        Choose("nightwork", 0);
        Kit.Click(w.usedBtn);
        Assert.Equal("nightwork", Cell(w, 1).GetChild(0).GetComponent<WorkCard>().cardName);
        Kit.Click(w.cardGroupView.GetComponent<Button>());

        // Xiaoming's second choice opens the browser for deletion. Del on cell 1 brings the
        // cemetery count to 0, leaves the day at 4 and closes the browser.
        Choose("xiaoming", 1);
        Kit.Click(Cell(w, 1));
        Kit.Click(Cell(w, 1), "del");
        Assert.Equal("0", w.cardFather.cemeteryNumText.text);
        Assert.Equal("4", w.dayText.text);
        Assert.False(w.cardGroupView.activeSelf);
    }

    /// <summary>A hand of the HR card and the named card, mood at 15, then the card's choice.</summary>
    [Theory]
    [InlineData("deadline", 0, 0, 10, "5/20", "10", 1)]
    [InlineData("hardword", 0, 0, 4, "13/20", "9", 1)]
    [InlineData("nightwork", 0, 0, 3, "11/20", "9", 1)]
    [InlineData("moyu", 0, 0, 0, "20/20", "9", 1)]
    [InlineData("hoilday", 0, 0, 0, "20/20", "6", 1)]
    [InlineData("image", 0, 0, 0, "15/20", "7", 2)]
    [InlineData("hardword", 2, 0, 0, "14/20", "10", 2)]
    [InlineData("xiaojiejieInit", 0, 0, 0, "19/24", "10", 1)]
    [InlineData("laodai", 1, 1, 0, "15/24", "9", 1)]
    [InlineData("xiaoxiao", 1, 1, 0, "15/20", "14", 1)]
    [InlineData("xiaojiejie", 1, 1, 4, "15/20", "10", 1)]
    public void EveryCardsChoiceAppliesItsEffect(string card, int button, int star, float kpi, string heart, string day, int hand)
    {
        // maxKpi is raised to 100 and mood starts at 15. Slot 1's card gets the star under test
        // before its choice, e.g. laodai at star 1 with button 1 leaves mood at 15 of 24 and the
        // day at 9.
        Register(w => w.maxKpi = 100, card);
        WorkController g = Load();
        g.Heart = 15;
        g.operateCardFatherList[1].Star = star;
        Choose(card, button);
        Kit.Run(1.5f);
        // KPI is a float slider value, so it is compared to 3 decimal places. The hand count
        // includes only non-null slots, because a played card leaves a null entry.
        Assert.Equal(kpi, g.kpiSlider.value, 3);
        Assert.Equal(heart, g.heartText.text);
        Assert.Equal(day, g.dayText.text);
        Assert.Equal(hand, g.operateCardFatherList.FindAll(c => c != null).Count);
    }

    /// <summary>
    /// In a one-slot hand, each upgrade shuts the other choices until the card is discarded;
    /// at its maxStar of 2 the upgrade stays shut and the first choice shows the top value.
    /// </summary>
    [Theory]
    [InlineData("deadline", "降低7心情")]
    [InlineData("hoilday", "消耗2天")]
    [InlineData("image", "消耗1天")]
    [InlineData("moyu", "增加8心情")]
    [InlineData("nightwork", "产生5 KPI")]
    [InlineData("hardword", "增加6 KPI")]
    public void UpgradesStopAtMaxStar(string card, string top)
    {
        // One hand slot, a cap of 2 stars, and an hr card that adds no colleagues, so the redraws
        // below bring back the card under test.
        Register(w => w.cardNum = 1, card);
        cards[card].maxStar = 2;
        ((HrCard)cards["hr"]).addCardGoList.Clear();
        WorkController g = Load();
        Choose("hr", 0);
        Kit.Run(0.3f);
        // Each pass upgrades with button 1, which shuts buttons 0 and 2. The card then leaves slot
        // 0 within 0.3 seconds, and tapping the empty slot draws it back; two passes reach star 2.
        for (int i = 0; i < 2; i++)
        {
            Choose(card, 1);
            Assert.False(g.chooseBtnList[0].interactable || g.chooseBtnList[2].interactable);
            Kit.Run(0.3f);
            Assert.Null(g.operateCardFatherList[0]);
            Kit.Click(g.operateCardFatherButton[0]);
        }
        // With the card at its max star, the upgrade button stays shut and shows the max-level
        // label, while the first choice carries the top value, e.g. deadline's 7 mood.
        Kit.Click(g.operateCardFatherButton[0]);
        Assert.False(g.chooseBtnList[1].interactable);
        Assert.Equal("已升级至最大等级！", Text(g.chooseBtnList[1], "Text"));
        Assert.Contains(top, Text(g.chooseBtnList[0], "Text"));
        Assert.Equal("6", g.dayText.text);
    }

    /// <summary>A quarter's last day grades its KPI (of 10): fired below B, then below A from the second.</summary>
    [Theory]
    [InlineData(0, 4, "第一季度结束。你的绩效是C。不好意思，你被辞退了。", null)]
    [InlineData(0, 6, null, "你的绩效是 B")]
    [InlineData(1, 6, "第二季度结束。你的绩效是B。不好意思，你被辞退了。", null)]
    [InlineData(2, 8, null, "你的绩效是 A")]
    public void TheLastDayGradesTheQuarter(int season, float kpi, string fired, string popup)
    {
        // The state is forced rather than played: the season index, a KPI out of 10, and LeftDay
        // 0, which triggers the grade within 0.1 seconds. KPI 6 passes as a B in season 0 but
        // fires in season 1, where A is required.
        Register(null);
        WorkController g = Load();
        g.season = season;
        g.KPI = kpi;
        g.LeftDay = 0;
        Kit.Run(0.1f);
        UI_End end = g.transform.Find("EndPopup").GetComponent<UI_End>();
        // Exactly one outcome shows: the fail end popup when a firing text is expected, otherwise
        // the quarter popup with its grade.
        Assert.Equal(fired != null, end.gameObject.activeSelf);
        Assert.Equal(popup != null, g.tmpEndPopup.activeSelf);
        if (fired != null)
        {
            Assert.Equal(fired, Text(end, "fail/tips"));
        }
        else
        {
            Assert.Contains(popup, g.tmpEndPopup.GetComponent<Text>().text);
        }
    }

    [Fact]
    public void TheFourthQuarterKeepsADayAndMoodAtZeroFires()
    {
        Register(null);
        WorkController g = Load();
        // In season index 3, setting LeftDay to 0 still shows 1 day, so days do not end this
        // quarter; mood 0 ends it with the mood-gone fail tips.
        g.season = 3;
        g.LeftDay = 0;
        Assert.Equal("1", g.dayText.text);
        g.Heart = 0;
        Kit.Run(0.1f);
        Assert.Equal("啊，心情没有了！", Text(g.transform, "EndPopup/fail/tips"));
    }

    /// <summary>The xiaojiejie card's stars at the third quarter's end choose the finale's cards and farewell.</summary>
    [Theory]
    [InlineData(2, "decide", "resign", "职场如战场，终不是我久留之地。")]
    [InlineData(4, "seasonFour2", "decide2 resign", "今日一惜别，有缘千里会。")]
    [InlineData(5, "seasonFour", "idle fear escape resign", "人之所以逃避，是假装可以不痛苦。")]
    public void XiaojiejiesStarsChooseTheFinale(int star, string added, string finale, string farewell)
    {
        // Xiaojiejie's stars are set and the third quarter is passed with KPI 10. Xiaojiejie then
        // leaves the hand, and the card added for that star count starts the finale, e.g. star 4
        // adds seasonFour2 and then decide2 and resign.
        Register(null, "xiaojiejie");
        WorkController g = Load();
        g.operateCardFatherList[1].Star = star;
        g.season = 2;
        g.KPI = 10;
        Kit.Click(g.continueBtn);
        Kit.Run(1.5f);
        Assert.Equal(-1, Slot("xiaojiejie"));
        Choose(added, 0);
        // Each finale card has to be in slot 0 within 0.3 seconds of the previous choice, and
        // resign comes last and opens the success popup.
        foreach (string card in finale.Split(' '))
        {
            Kit.Run(0.3f);
            Assert.Equal(0, Slot(card));
            Choose(card, 0);
        }
        Kit.Run(0.1f);
        Assert.Equal(farewell, Text(g.transform, "EndPopup/success/Image/Text"));
    }

    [Fact]
    public void AColleagueBackThroughTalkKeepsItsFriendship()
    {
        // Talk is rebuilt so that both its people entries are laodai, with matching names, so any
        // entry talk picks brings laodai back.
        Register(null, "laodai", "talk");
        cards["talk"] = Card<TalkCard>("talk", c =>
        {
            c.peopleGoList.Add(cards["laodai"].gameObject);
            c.peopleGoList.Add(cards["laodai"].gameObject);
            c.nameList.AddRange(new[] { "老戴", "老戴" });
        });
        WorkController g = Load();
        // Laodai's first choice removes it from the hand; talk's first choice names laodai in its
        // text.
        Choose("laodai", 0);
        Assert.Equal(-1, Slot("laodai"));
        Choose("talk", 0);
        Assert.Contains("这次我去找老戴聊聊", g.talkText.text);
        // Slot 1 is tapped, then laodai's slot; the help choice is still open and reads 1 day for
        // 4 more mood capacity, so the friendship level came back with the card.
        Kit.Click(g.operateCardFatherButton[1]);
        Kit.Click(g.operateCardFatherButton[Slot("laodai")]);
        Assert.True(g.chooseBtnList[1].interactable);
        Assert.Equal("寻求帮助\n消耗1天，增加4心情容量。", Text(g.chooseBtnList[1], "Text"));
    }

    [Fact]
    public void AStoryCardsThirdChoicePlaysItsScenarioResizesTheHandAndRaisesMaxMood()
    {
        Register(null, "plot");
        // Plot is built by Once with scenario 1, a hand length of 2 and a max-mood gain of 4. Its
        // third choice takes max mood from 20 to 24, hides the third slot and shows
        // lstScenarioAnim[0].
        cards["plot"] = Once("plot", c =>
        {
            c.scenarioIndex = 1;
            c.setCardLength = 2;
            c.addHeartMax3 = 4;
        });
        WorkController g = Load();
        Choose("plot", 2);
        Assert.Equal("20/24", g.heartText.text);
        Assert.False(g.operateCardFatherButton[2].gameObject.activeSelf);
        Animator scenario = g.lstScenarioAnim[0];
        Assert.True(scenario.gameObject.activeSelf);
        // The scenario ignores a tap until 1.1 seconds have passed; a tap after that hides it.
        Kit.Click(scenario);
        Assert.True(scenario.gameObject.activeSelf);
        Kit.Run(1.1f);
        Kit.Click(scenario);
        Assert.False(scenario.gameObject.activeSelf);
    }
}
