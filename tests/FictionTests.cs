/*
 * Each test opens one fiction panel through UIManager from a prefab the test builds, with the
 * panel's fields set and its child objects added by slash-separated path. It then steps scene time
 * with Kit.Run and taps buttons with Kit.Click. The checks cover which children are shown, what
 * texts read, and when the panel destroys itself. The small helpers hide, add or query children by
 * path relative to a component. Short finishStayTime values let every run reach the close, which
 * is checked with Unity's null comparison for destroyed objects.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>G1-G8: the fiction panels, each opened as a stage's item opens it and played to its end.</summary>
public class FictionTests : GameTest
{
    /// <summary>Registers the panel's prefab, opens it through UIManager and runs its Start.</summary>
    private static T Open<T>(EnumPopupUI ui, string path, Action<T> setup, params string[] paths) where T : UIPanelBase
    {
        Kit.Make<UIManager>("UIRoot");
        Kit.Prefab(path, setup, paths);
        UIManager.instance.ShowUI(ui);
        // The 0.1 s step lets the panel's Start run before the test reads it, so every timing in a
        // test is counted after this first step.
        Kit.Run(0.1f);
        // The panel is looked up under UIManager's root, so it has to be the only T there.
        return UIManager.instance.root.GetComponentInChildren<T>();
    }

    private static void Hide(Component root, params string[] paths)
    {
        foreach (string p in paths)
        {
            Kit.Path(root.transform, p).SetActive(false);
        }
    }

    private static bool Shown(Component root, string path)
    {
        // activeInHierarchy is false when any parent is hidden, so a child under a hidden group
        // reads as not shown.
        return root.transform.Find(path).gameObject.activeInHierarchy;
    }

    private static void Empty(Component root, params string[] paths)
    {
        foreach (string p in paths)
        {
            // Every bar added here starts at fill 0, so the panels' progress is measured from
            // empty.
            Kit.Add<Image>(root.transform, p).fillAmount = 0f;
        }
    }

    private static void Buttons(Component root, params string[] paths)
    {
        foreach (string p in paths)
        {
            Kit.Add<Button>(root.transform, p);
        }
    }

    private static void Texts(Component root, params string[] paths)
    {
        foreach (string p in paths)
        {
            Kit.Add<Text>(root.transform, p);
        }
    }

    [Fact]
    public void FictionChatPlaysMaskLinesAnswerAndClosesAfterTheChat()
    {
        UI_FictionChat panel = Open<UI_FictionChat>(EnumPopupUI.UI_FictionChat, "popup/FictionChatPopup", p =>
        {
            // The chat's timeline runs a 1 s mask tween, then step one's 0.5 s response delay,
            // then its 0.5 s choose delay before the answers appear.
            p.finishStayTime = 1f;
            WeChatToGirl chat = Kit.Add<WeChatToGirl>(p.transform, "WeChatToGirl");
            chat.girlChatNumber = 2;
            chat.boyChatNumber = 1;
            chat.optionNumber = 2;
            chat.chatAction = new List<ChatAction>
            {
                new ChatAction { questionGroup = new List<int> { 1 }, responseDelayTime = new List<float> { 0.5f }, answerGroup = 1, chooseDelayTime = 0.5f, maskContent = "day one" },
                new ChatAction { questionGroup = new List<int> { 2 }, responseDelayTime = new List<float>(), maskContent = "day two", maskDelayTime = 0.5f },
            };
            Kit.Add<DOTweenAnimation>(chat.transform, "mask").duration = 1f;
            Texts(chat, "mask/txt");
            Kit.Add<ScrollRect>(chat.transform, "ScrollView");
            // The girl's lines and the answer group start hidden, while the boy's two replies come
            // in as extra prefab paths.
            Hide(chat, "ScrollView/Viewport/Content/girltalk1", "ScrollView/Viewport/Content/girltalk2", "answergroup1");
            Buttons(chat, "answergroup1/choose1", "answergroup1/choose2");
        }, "WeChatToGirl/ScrollView/Viewport/Content/boytalk1_1", "WeChatToGirl/ScrollView/Viewport/Content/boytalk1_2");
        Transform chatRoot = panel.transform.Find("WeChatToGirl");
        string content = "ScrollView/Viewport/Content/";

        // The opening mask's tween ends, then the girl's first line and the answers follow.
        Kit.Run(1.5f);
        Assert.True(Shown(chatRoot, content + "girltalk1"));
        // At 1.5 s the first line is out, but the 0.5 s choose delay has not yet passed.
        Assert.False(Shown(chatRoot, "answergroup1"));
        Kit.Run(0.6f);
        // Picking the second answer shows only boytalk1_2 and hides the answer group again.
        Kit.Click(chatRoot, "answergroup1/choose2");
        Assert.True(Shown(chatRoot, content + "boytalk1_2"));
        Assert.False(Shown(chatRoot, content + "boytalk1_1"));
        Assert.False(Shown(chatRoot, "answergroup1"));

        // The next step's mask clears the talk and shows its text; its end brings the next line.
        Kit.Run(0.6f);
        // Step two's mask waits its 0.5 s maskDelayTime, puts its maskContent in mask/txt and
        // clears step one's line.
        Assert.Equal("day two", chatRoot.Find("mask/txt").GetComponent<Text>().text);
        Assert.False(Shown(chatRoot, content + "girltalk1"));
        Kit.Run(1.1f);
        // The mask's 1 s tween then ends and brings girltalk2, since that step lists no response
        // delay.
        Assert.True(Shown(chatRoot, content + "girltalk2"));
        Assert.False(panel.isClosed);
        // The panel lasts until the chat ends plus its finishStayTime of 1 s.
        Kit.Run(3.5f);
        Assert.True(panel == null);
    }

    private static UI_PublishFiction OpenPublish()
    {
        return Open<UI_PublishFiction>(EnumPopupUI.UI_PublishFiction, "popup/PublishFictionPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // Two like counts give the third look two dismissals: the first moves the count from
            // "10" to "99", and the second ends the panel.
            p.likeNumber = new List<string> { "10", "99" };
            Buttons(p, "pc/btnbean", "bean", "bean/btnsearch", "novel/btnpublish", "boysleep/ring", "mobile/btnclose");
            DOTweenAnimation icon = Kit.Add<DOTweenAnimation>(p.transform, "bean/icon");
            icon.id = "1";
            // The icon tween carries id "1" and does not play by itself.
            icon.autoPlay = false;
            icon.duration = 0.5f;
            Texts(p, "bean/icon/num", "blackmask/txt");
            Empty(p, "novel/char");
            for (int i = 1; i <= 4; i++)
            {
                Buttons(p, "novel/img" + i);
                Empty(p, "novel/img" + i + "/fill");
            }
            // Everything but the pc group starts hidden, so each group appears only when the flow
            // reaches it.
            Hide(p, "pc/tips", "bean", "bean/icon", "novel", "blackmask", "blackmask/like", "boysleep", "mobile");
        });
    }

    private static float Upload(UI_PublishFiction panel, int slot)
    {
        Kit.Click(panel, "novel/img" + slot);
        // The 1.1 s step lets the upload settle before the overall bar novel/char is read.
        Kit.Run(1.1f);
        return panel.transform.Find("novel/char").GetComponent<Image>().fillAmount;
    }

    [Fact]
    public void PublishFictionGoesFromUploadsThroughTheNightAndMorningToTheLikes()
    {
        UI_PublishFiction panel = OpenPublish();
        Kit.Click(panel, "pc/btnbean");
        Kit.Click(panel, "bean/btnsearch");
        Assert.True(Shown(panel, "novel"));
        for (int i = 1; i <= 4; i++)
        {
            Upload(panel, i);
        }
        // Publishing hides the novel group and puts the night text on the black mask.
        Kit.Click(panel, "novel/btnpublish");
        Assert.Equal("当天晚上", panel.transform.Find("blackmask/txt").GetComponent<Text>().text);
        Assert.False(Shown(panel, "novel"));
        Kit.Run(2.1f);

        // Second look at the bean: its dismissal runs the tips, then the morning and the sleeping boy.
        Kit.Click(panel, "pc/btnbean");
        Assert.True(Shown(panel, "bean/icon"));
        Kit.Click(panel, "bean");
        Assert.True(Shown(panel, "pc/tips"));
        Kit.Run(2.1f);
        Assert.Equal("第二天早上", panel.transform.Find("blackmask/txt").GetComponent<Text>().text);
        Kit.Click(panel, "boysleep/ring");
        Kit.Click(panel, "mobile/btnclose");
        // Ringing the boy and closing the mobile hide the sleeping boy within 1.3 s.
        Kit.Run(1.3f);
        Assert.False(Shown(panel, "boysleep"));

        // Third look: each dismissal moves the like count on, the last one ends the panel.
        Kit.Click(panel, "pc/btnbean");
        Text likes = panel.transform.Find("bean/icon/num").GetComponent<Text>();
        // The like text starts at the first entry of likeNumber.
        Assert.Equal("10", likes.text);
        Kit.Click(panel, "bean");
        Kit.Run(0.6f);
        Assert.Equal("99", likes.text);
        Kit.Click(panel, "bean");
        // The last dismissal shows the black mask, and the panel is gone 0.7 s later.
        Assert.True(Shown(panel, "blackmask"));
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    [Fact]
    public void UploadSlotsOpenInOrderAndEachCountsOnce()
    {
        UI_PublishFiction panel = OpenPublish();
        Kit.Click(panel, "pc/btnbean");
        Kit.Click(panel, "bean/btnsearch");
        // Slot 2 before slot 1 adds nothing, and slot 1 a second time adds nothing. The bar reads
        // 0, 0.25 and 0.25, then 0.55, 0.75 and 1 for slots 2, 3 and 4.
        Assert.Equal(0f, Upload(panel, 2));
        Assert.Equal(0.25f, Upload(panel, 1));
        Assert.Equal(0.25f, Upload(panel, 1));
        Assert.Equal(0.55f, Upload(panel, 2));
        Assert.Equal(0.75f, Upload(panel, 3));
        Button publish = panel.transform.Find("novel/btnpublish").GetComponent<Button>();
        // Publish stays disabled at 0.75 and turns on only once the fourth slot brings the bar to
        // 1.
        Assert.False(publish.interactable);
        Assert.Equal(1f, Upload(panel, 4));
        Assert.True(publish.interactable);
    }

    [Fact]
    public void AskPublishRotatesTheEditorsUntilAllAreAcceptedThenPilesUpThePopups()
    {
        UI_AskPublish panel = Open<UI_AskPublish>(EnumPopupUI.UI_AskPublich, "popup/AskPublichPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // Two editors take turns, and eleven popup images, img1 to img11, start hidden.
            p.editorNumber = 2;
            p.popNumber = 11;
            for (int i = 1; i <= 11; i++)
            {
                Hide(p, "pop/img" + i);
            }
            Hide(p, "pop", "ask/editor/editor1", "ask/editor/editor2", "ask/boy/txt", "ask/boy/btn1", "ask/boy/btn2");
            Buttons(p, "ask/boy/btn1", "ask/boy/btn2");
        }, "ask/editor/editor1/txt1", "ask/editor/editor1/txt2", "ask/editor/editor1/txt3",
           "ask/editor/editor2/txt1", "ask/editor/editor2/txt2", "ask/editor/editor2/txt3");
        // The first editor's first line shows as soon as the panel opens.
        Assert.True(Shown(panel, "ask/editor/editor1/txt1"));
        Kit.Run(3f);
        Kit.Click(panel, "ask/boy/btn2");
        // After the 3 s wait, btn2 hides editor1 and starts editor2 at its first line, and the
        // boy's buttons hide again.
        Assert.False(Shown(panel, "ask/editor/editor1"));
        Assert.True(Shown(panel, "ask/editor/editor2/txt1"));
        Assert.False(Shown(panel, "ask/boy/btn1"));
        Kit.Run(3f);
        Kit.Click(panel, "ask/boy/btn1");
        // Refused once, the first editor comes back with its next line.
        Assert.True(Shown(panel, "ask/editor/editor1/txt2"));
        Kit.Run(3f);
        Kit.Click(panel, "ask/boy/btn1");
        // After the third choice the ask group hides and the popups begin.
        Assert.False(Shown(panel, "ask"));
        Kit.Run(11.05f);
        // By 11.05 s img11, the last of popNumber 11, is shown, and the 0.5 s stay then ends the
        // panel.
        Assert.True(Shown(panel, "pop/img11"));
        Kit.Run(0.6f);
        Assert.True(panel == null);
    }

    [Fact]
    public void EvaluateFictionTypesTheSearchScrollsTheResultsAndOpensTheBook()
    {
        UI_EvaluateFiction panel = Open<UI_EvaluateFiction>(EnumPopupUI.UI_EvaluateFiction, "popup/EvaluateFictionPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // The key taps must spell searchText "ab" before the search takes effect.
            p.searchText = "ab";
            Buttons(p, "group1/btn", "group2/btnsearch", "group2/btnkey1", "group2/btnkey2", "group2/btnkey3", "group3/img/btn");
            Texts(p, "group2/txt");
            ScrollRect sr = Kit.Add<ScrollRect>(p.transform, "group3/ScrollView");
            sr.content = (RectTransform)Kit.Path(sr.transform, "Viewport/Content").transform;
            sr.content.sizeDelta = new Vector2(100f, 400f);
            Hide(p, "group2", "group3", "group4");
        });
        Kit.Click(panel, "group1/btn");
        Text txt = panel.transform.Find("group2/txt").GetComponent<Text>();
        Kit.Click(panel, "group2/btnkey1");
        Kit.Click(panel, "group2/btnkey3");
        // Keys 1 and 3 already show "ab", yet the search still waits for one more key tap.
        Assert.Equal("ab", txt.text);
        // The search answers only to the tap after the text is typed out.
        Kit.Click(panel, "group2/btnsearch");
        Assert.False(Shown(panel, "group3"));
        Kit.Click(panel, "group2/btnkey2");
        Kit.Click(panel, "group2/btnsearch");
        Assert.True(Shown(panel, "group3"));

        // A drag of 400 on content 400 tall leaves the image at y 50 and the scroll view at y 250
        // after 2.1 s, compared to three decimals.
        UnityHost.Drag(panel.transform.Find("group3/ScrollView").gameObject, Vector2.zero, new Vector2(0f, 400f));
        Kit.Run(2.1f);
        Assert.Equal(50f, panel.transform.Find("group3/img").localPosition.y, 3);
        Assert.Equal(250f, panel.transform.Find("group3/ScrollView").localPosition.y, 3);
        Kit.Click(panel, "group3/img/btn");
        // Opening the book shows group4, and the 0.5 s stay closes the panel within 0.7 s.
        Assert.True(Shown(panel, "group4"));
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    private static UI_PrintFiction OpenPrint(float roundTime)
    {
        return Open<UI_PrintFiction>(EnumPopupUI.UI_PrintFiction, "popup/PrintFictionPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // One award of 100 and targets of 30 and 60 are used, with sales updated every 0.1 s.
            p.awardNumber = new List<int> { 100 };
            p.targetNumber = new List<int> { 30, 60 };
            p.roundTime = roundTime;
            p.updateTime = 0.1f;
            Buttons(p, "btnprint", "printgroup/1", "printgroup/2", "printgroup/3");
            // Empty gives each page button an Image, whose colour is what the pages are matched
            // on.
            Empty(p, "printgroup/1", "printgroup/2", "printgroup/3");
            Texts(p, "btnprint/txt", "timer/time", "tips/txt", "printnumer/inventory/num", "printnumer/sales/num", "printnumer/sales/max", "tatgettips/txt");
            Kit.Add<Slider>(p.transform, "printnumer/sales/slider");
            Hide(p, "tips", "tatgettips");
        });
    }

    /// <summary>Taps the pages that differ from the first until all show one colour.</summary>
    private static void MatchPages(UI_PrintFiction panel)
    {
        Transform group = panel.transform.Find("printgroup");
        Color first = group.GetChild(0).GetComponent<Image>().color;
        bool tapped = false;
        for (int i = 1; i < group.childCount; i++)
        {
            if (!group.GetChild(i).GetComponent<Image>().color.Equals(first))
            {
                Kit.Click(group.GetChild(i));
                tapped = true;
            }
        }
        if (!tapped)
        {
            // When every page already matches, the first page is tapped twice, so at least one tap
            // still reaches the panel.
            Kit.Click(group.GetChild(0));
            Kit.Click(group.GetChild(0));
        }
    }

    [Fact]
    public void PrintFictionPrintsARoundThatSellsPastEveryTarget()
    {
        UI_PrintFiction panel = OpenPrint(10f);
        Image page = panel.transform.Find("printgroup/1").GetComponent<Image>();
        Color before = page.color;
        Kit.Click(panel, "printgroup/1");
        // Before printing starts, a page tap leaves the page's colour unchanged.
        Assert.Equal(before, page.color);
        Kit.Click(panel, "btnprint");
        Assert.Equal("印刷中", panel.transform.Find("btnprint/txt").GetComponent<Text>().text);
        MatchPages(panel);
        Kit.Run(0.55f);
        // Matching within the 10 s round reports 200, twice the award of 100. The next test gets
        // 100 once the timer has run out.
        Assert.Equal("印刷完成200本", panel.transform.Find("tips/txt").GetComponent<Text>().text);
        Kit.Run(0.35f);
        // Passing 30 shows that target's tip and moves the shown max to the next target, 60. Sales
        // then read 60 0.3 s later.
        Assert.Equal("销量突破30本", panel.transform.Find("tatgettips/txt").GetComponent<Text>().text);
        Assert.Equal("60", panel.transform.Find("printnumer/sales/max").GetComponent<Text>().text);
        Kit.Run(0.3f);
        Assert.Equal("60", panel.transform.Find("printnumer/sales/num").GetComponent<Text>().text);
        Kit.Run(0.6f);
        Assert.True(panel == null);
    }

    [Fact]
    public void APrintRoundFinishedAfterTheTimerRunsOutEarnsNoDouble()
    {
        UI_PrintFiction panel = OpenPrint(1f);
        Kit.Click(panel, "btnprint");
        Kit.Run(1.1f);
        // With roundTime 1, the 1.1 s step leaves the timer at "0.0" before the pages are matched.
        Assert.Equal("0.0", panel.transform.Find("timer/time").GetComponent<Text>().text);
        MatchPages(panel);
        Kit.Run(0.55f);
        Assert.Equal("印刷完成100本", panel.transform.Find("tips/txt").GetComponent<Text>().text);
    }

    [Fact]
    public void HeatGrowEndsOnceEveryBarIsFullAndTapsHurryIt()
    {
        UI_HeatGrow panel = Open<UI_HeatGrow>(EnumPopupUI.UI_HeatGrow, "popup/HeatGrowPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // Bar one grows at 1 and fills within the 2 s step, while bar two grows at 0.1 and
            // reaches about 0.2.
            p.growSpeed = new List<float> { 1f, 0.1f };
            p.addSpeed = 0.3f;
            Buttons(p, "btn");
            Empty(p, "grow/img1", "grow/img2");
        });
        Kit.Run(2f);
        Assert.Equal(1f, panel.transform.Find("grow/img1").GetComponent<Image>().fillAmount);
        Assert.True(panel != null);
        // Three taps at addSpeed 0.3 bring bar two from about 0.2 to about 1.1, past full, and the
        // panel then closes within its 0.5 s stay.
        for (int i = 0; i < 3; i++)
        {
            Kit.Click(panel, "btn");
        }
        Assert.True(panel.transform.Find("grow/img2").GetComponent<Image>().fillAmount >= 1f);
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    [Fact]
    public void SigningSessionTalksThenItsMiniGameLeadsToTheEnd()
    {
        UI_SigningSession panel = Open<UI_SigningSession>(EnumPopupUI.UI_SigningSession, "popup/SigningSessionPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // A one-by-one grid with a single card means one tap completes the mini game.
            TurnoverCard game = Kit.Add<TurnoverCard>(p.transform, "game");
            game.rowCount = 1;
            game.colCount = 1;
            MGCard card = Kit.Add<MGCard>(game.transform, "cardgroup/card11");
            card.cardType = MGCard.CardType.TypeFirst;
            card.gameObject.AddComponent<Button>();
            foreach (string child in new[] { "font", "back", "border1", "border2", "border3", "border4" })
            {
                // The card's face, back and four border children are created empty, by path.
                Kit.Path(card.transform, child);
            }
            p.minigame = game;
            Hide(p, "game", "editor/talk1", "boy/talk1", "btn", "txtend");
            Buttons(p, "btn");
        });
        // Both talk lines show after 2 s, but btn stays hidden until another second passes.
        Kit.Run(2f);
        Assert.True(Shown(panel, "editor/talk1"));
        Assert.True(Shown(panel, "boy/talk1"));
        Assert.False(Shown(panel, "btn"));
        Kit.Run(1f);
        Kit.Click(panel, "btn");
        Assert.False(Shown(panel, "btn"));
        Kit.Click(panel, "game/cardgroup/card11");
        // Tapping the card shows its back, and 1.1 s later txtend is shown and the game hidden.
        Assert.True(Shown(panel, "game/cardgroup/card11/back"));
        Kit.Run(1.1f);
        Assert.True(Shown(panel, "txtend"));
        Assert.False(Shown(panel, "game"));
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    [Fact]
    public void FictionAwardRunsItsDanmuAndClosesAfterItsStay()
    {
        UI_FictionAward panel = Open<UI_FictionAward>(EnumPopupUI.UI_FictionAward, "popup/FictionAwardPopup", p =>
        {
            p.finishStayTime = 4f;
            p.totalNumber = 2;
            // minTime and maxTime are both 1, with one content string and one colour at
            // probability 1. The filled text must therefore read that string in red.
            p.minTime = 1;
            p.maxTime = 1;
            p.content = new List<string> { "好看" };
            p.colorDatas = new List<UI_FictionAward.ColorData> { new UI_FictionAward.ColorData { color = Color.red, probability = 1f } };
            Texts(p, "txtgroup/txt1", "txtgroup/txt2");
        });
        // The second text is already filled when Open returns.
        Text txt = panel.transform.Find("txtgroup/txt2").GetComponent<Text>();
        Assert.Equal("好看", txt.text);
        Assert.Equal(Color.red, txt.color);
        // Counting the 0.1 s spent in Open, the panel is still open at 3.9 s and gone by 4.2 s,
        // either side of finishStayTime 4.
        Kit.Run(3.8f);
        Assert.True(panel != null);
        Kit.Run(0.3f);
        Assert.True(panel == null);
    }
}
