/*
 * Opens each stage-2 popup panel through UIManager with Stage2Scene.Show, after Stage() has built
 * the menu and the stage manager. Each test then clicks objects by path and advances simulated
 * time with Kit.Run, checking which of the panel's children are active at each step. Each setup
 * shortens the panel's timings and builds only the animators, tweens, mini-game and objects the
 * panel looks up, so that the test's waits line up with the panel's steps. Tests with a mini-game
 * check that a win fills one red heart in the menu and records an analytics event. Every test but
 * C9's lost game ends with the panel destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stage2Scene;

/// <summary>C1-C10: the stage 2 panels, each opened as its stage item opens it and played to its close.</summary>
public class Stage2Tests : GameTest
{
    /// <summary>
    /// activeSelf is only the object's own flag, so a child can read as on while its parent is
    /// hidden. A missing path throws, because Find returns null.
    /// </summary>
    private static bool On(Component panel, string path)
    {
        return panel.transform.Find(path).gameObject.activeSelf;
    }

    /// <summary>
    /// Gets the object at each path through Kit.Path, as the setups do to add objects, and sets it
    /// inactive so the panel starts with it hidden.
    /// </summary>
    private static void Hidden(Component panel, params string[] paths)
    {
        foreach (string p in paths)
        {
            Kit.Path(panel.transform, p).SetActive(false);
        }
    }

    /// <summary>Whether the heart event for this key and result was sent.</summary>
    private static bool HeartEvent(string key, bool win)
    {
        // Matches the exact entry. String concatenation writes the bool as True or False, so a
        // FirstHello win matches "Event addheart FirstHello_True".
        return Umeng.Analytics.sent.Contains("Event addheart " + key + "_" + win);
    }

    [Fact]
    public void C1FirstMeetingTapOnTheGirlPlaysTouchMaskButterflyThenCloses()
    {
        Stage();
        // The touch object starts hidden and the butterfly animator disabled. butterflyStartTime
        // and finishStayTime are both 0.5 s.
        UI_FirstMeeting p = Show<UI_FirstMeeting>(EnumPopupUI.UI_FirstMeeting, "popup/FirstMeetingPopup", f =>
        {
            f.butterflyStartTime = 0.5f;
            f.finishStayTime = 0.5f;
            Anim(f.transform, "touch", 1f).gameObject.SetActive(false);
            Anim(f.transform, "butterfly", 2f).enabled = false;
            Hidden(f, "butterfly", "colormask");
            Kit.Path(f.transform, "trunk");
        });
        // Tapping the trunk shows the touch animation, whose clip lasts 1 s.
        Kit.Click(p, "trunk");
        Assert.True(On(p, "touch"));
        // Once the touch clip ends, the touch object hides and the color mask and butterfly show.
        // The butterfly's animator stays disabled until butterflyStartTime has passed.
        Kit.Run(1.1f);
        Assert.False(On(p, "touch"));
        Assert.True(On(p, "colormask") && On(p, "butterfly"));
        Assert.False(p.transform.Find("butterfly").GetComponent<Animator>().enabled);
        Kit.Run(0.5f);
        Assert.True(p.transform.Find("butterfly").GetComponent<Animator>().enabled);
        // The 2.7 s covers the 2 s butterfly clip and the 0.5 s finish stay. Unity's overloaded ==
        // reports the destroyed panel as null.
        Kit.Run(2.7f);
        Assert.True(p == null);
    }

    [Fact]
    public void C2WaveToGirlGirlWavesBoyLiftsTapStartsTheGameAWinAddsAHeart()
    {
        HorizontalMenu menu = Stage();
        UI_WaveToGirl p = Show<UI_WaveToGirl>(EnumPopupUI.UI_WaveToGirl, "popup/WaveToGirlPopup", f =>
        {
            f.girlIdleTime = 0.5f;
            f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            Anim(f.transform, "girlwave", 1f);
            Anim(f.transform, "boywave", 1f);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "girlwave", "boywave", "butterfly");
            Kit.Path(f.transform, "bg");
            Kit.Path(f.transform, "boy");
            Kit.Path(f.transform, "girl");
        });
        // A tap before the girl's 0.5 s idle has ended does not start the game.
        Kit.Click(p, "bg");
        Assert.False(On(p, "game"));
        // After the idle the girl waves, and after her 1 s clip the boy waves. Each wave hides the
        // standing figure.
        Kit.Run(0.6f);
        Assert.True(On(p, "girlwave") && !On(p, "girl"));
        Kit.Run(1f);
        Assert.True(On(p, "boywave") && !On(p, "boy"));
        // Once the boy has waved, a second tap on the background starts the mini-game.
        Kit.Click(p, "bg");
        Assert.True(On(p, "game"));
        // Win taps the bar and waits 1.2 s. The win hides the game, fills one of the menu's six
        // hearts and sends the FirstHello event.
        Win(p);
        Assert.False(On(p, "game"));
        Assert.Equal(1, Hearts(menu));
        Assert.True(HeartEvent("FirstHello", true));
        // The mask tween and the butterfly show after the win, and the 0.5 s mask is gone 0.6 s
        // later. The last 1.7 s covers the 1 s butterfly and the 0.5 s finish stay.
        Kit.Run(1f);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        Kit.Run(0.6f);
        Assert.False(On(p, "mask"));
        Kit.Run(1.7f);
        Assert.True(p == null);
    }

    [Fact]
    public void C3WaveToGirlAgainTapStartsTheGameThenWavesQuestionAnswerAndCloses()
    {
        HorizontalMenu menu = Stage();
        UI_WaveToGirlAgain p = Show<UI_WaveToGirlAgain>(EnumPopupUI.UI_WaveToGirlAgain, "popup/WaveToGirlAgainPopup", f =>
        {
            // All four waits are 0.5 s, so each later step comes 0.5 s after the one before.
            f.girlWaitWaveTime = f.bothWaveTime = f.girlDelayAnswerTime = f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            Anim(f.transform, "butterfly", 1f).enabled = false;
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "boywave", "girlwave", "butterfly", "bubble1", "bubble2", "bubble3");
            Kit.Path(f.transform, "bg");
            Kit.Path(f.transform, "boy");
            Kit.Path(f.transform, "girl");
        });
        // Here the first tap starts the game at once; the waves and speech bubbles follow the win.
        Kit.Click(p, "bg");
        Win(p);
        Assert.Equal(1, Hearts(menu));
        Assert.True(HeartEvent("SecondHello", true));
        // After the win the boy waves with the first bubble. The girl then waves, the second
        // bubble replaces the first as she stands again, and then the third bubble shows.
        Assert.True(On(p, "boywave") && On(p, "bubble1"));
        Kit.Run(0.5f);
        Assert.True(On(p, "girlwave"));
        Kit.Run(0.5f);
        Assert.True(On(p, "bubble2") && !On(p, "bubble1") && !On(p, "girlwave") && On(p, "girl"));
        Kit.Run(0.5f);
        Assert.True(On(p, "bubble3"));
        Kit.Run(0.5f);
        // The mask and butterfly show with the butterfly's animator still disabled. The animator
        // starts 0.6 s later, when the 0.5 s mask has ended.
        Animator butterfly = p.transform.Find("butterfly").GetComponent<Animator>();
        Assert.True(On(p, "mask") && On(p, "butterfly") && !butterfly.enabled);
        Kit.Run(0.6f);
        Assert.True(!On(p, "mask") && butterfly.enabled);
        Kit.Run(1.7f);
        Assert.True(p == null);
    }

    [Fact]
    public void C4WaveToGirlThirdAfterTheGameTheGirlTurnsSadAsksIsAnsweredAndSmiles()
    {
        HorizontalMenu menu = Stage();
        UI_WaveToGirlThird p = Show<UI_WaveToGirlThird>(EnumPopupUI.UI_WaveToGirlThird, "popup/WaveToGirlThirdPopup", f =>
        {
            // Each delay in the girl's turn, sad face, question, the boy's answer, her smile and
            // the mask is 0.3 s.
            f.girlDelayTurnTime = f.girlDelayShowSadTime = f.girlDelayAskTime = 0.3f;
            f.boyDelayAnswerTime = f.girlDelayShowHappyTime = f.delayShowMaskTime = 0.3f;
            f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            Anim(f.transform, "boywave", 1f);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "boywave", "girlfront", "girlsad", "girlhappy", "butterfly", "bubble2", "bubble3");
            Kit.Path(f.transform, "bg");
            Kit.Path(f.transform, "boy");
            Kit.Path(f.transform, "girlback");
            Kit.Path(f.transform, "bubble1");
        });
        Kit.Click(p, "bg");
        Win(p);
        Assert.Equal(1, Hearts(menu));
        Assert.True(HeartEvent("ThirdHello", true));
        // The win sets the boy waving and hides the first bubble. The girl then turns to face him,
        // looks sad, asks and is answered, and smiles as the second bubble goes.
        Assert.True(On(p, "boywave") && !On(p, "bubble1"));
        Kit.Run(1.2f);
        Assert.True(On(p, "girlfront") && !On(p, "girlback"));
        Kit.Run(0.3f);
        Assert.True(On(p, "girlsad") && On(p, "boy"));
        Kit.Run(0.6f);
        Assert.True(On(p, "bubble2") && On(p, "bubble3"));
        Kit.Run(0.3f);
        Assert.True(On(p, "girlhappy") && !On(p, "bubble2"));
        Kit.Run(0.3f);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        // The 2.3 s covers the butterfly clip and the finish stay.
        Kit.Run(2.3f);
        Assert.True(p == null);
    }

    /// <summary>A chat of two lines with two replies each, as FixWifi and MilkyTea hold it.</summary>
    private static void Chat(Transform panel, bool active)
    {
        // The top list holds lines item1 and item2. The bottom list holds the replies, named item
        // plus line number and option number. Each line has an answer group with one button per
        // option.
        ChatToGirlItem chat = Kit.Add<ChatToGirlItem>(panel, "ChatToGirl");
        Kit.Add<ScrollRect>(chat.transform, "ScrollViewTop");
        Kit.Add<ScrollRect>(chat.transform, "ScrollViewBottom");
        for (int i = 1; i <= 2; i++)
        {
            Kit.Path(chat.transform, "ScrollViewTop/Viewport/Content/item" + i);
            for (int j = 1; j <= 2; j++)
            {
                Kit.Path(chat.transform, "ScrollViewBottom/Viewport/Content/item" + i + "_" + j);
                Kit.Add<Button>(chat.transform, "answergroup" + i + "/choose" + j);
            }
        }
        // C5 adds the chat hidden because it comes after the game; C6 adds it shown because it
        // comes first.
        chat.gameObject.SetActive(active);
    }

    private static void ChatFields(UIPanelBase f)
    {
        // Sets the panel's chat fields by name: two lines, two options, 0.5 s for each girl
        // response and 0.3 s for each boy response.
        Kit.Set(f, "chatNumber", 2);
        Kit.Set(f, "optionNumber", 2);
        Kit.Set(f, "girlResponse", new List<float> { 0.5f, 0.5f });
        Kit.Set(f, "boyResponse", new List<float> { 0.3f, 0.3f });
    }

    /// <summary>Answers the chat's two lines as the player does, each reply awaited.</summary>
    private static void PlayChat(Component p)
    {
        Transform chat = p.transform.Find("ChatToGirl");
        // The first line and its options show as soon as the chat starts.
        Assert.True(On(chat, "ScrollViewTop/Viewport/Content/item1") && On(chat, "answergroup1"));
        Kit.Click(chat, "answergroup1/choose2");
        Assert.True(On(chat, "ScrollViewBottom/Viewport/Content/item1_2") && !On(chat, "answergroup1"));
        // Answered before the options' own delay ran out: they must not come back.
        Kit.Run(0.4f);
        Assert.False(On(chat, "answergroup1") || On(chat, "ScrollViewTop/Viewport/Content/item2"));
        Kit.Run(0.2f);
        Assert.True(On(chat, "ScrollViewTop/Viewport/Content/item2") && !On(chat, "answergroup2"));
        Kit.Run(0.3f);
        Assert.True(On(chat, "answergroup2") && !On(chat, "answergroup1"));
        Kit.Click(chat, "answergroup2/choose1");
        Assert.True(On(chat, "ScrollViewBottom/Viewport/Content/item2_1"));
        // After the last answer, the wait lets the panel move on to its ending.
        Kit.Run(0.5f);
    }

    [Fact]
    public void C5FixWifiTapTheRouterWinTheGameThenChatToTheGirlAndClose()
    {
        HorizontalMenu menu = Stage();
        UI_FixWifi p = Show<UI_FixWifi>(EnumPopupUI.UI_FixWifi, "popup/FixWifiPopup", f =>
        {
            // The chat shows delayShowChatTime, 0.5 s, after the win.
            ChatFields(f);
            f.delayShowChatTime = f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            Chat(f.transform, false);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "butterfly", "room/good");
            Kit.Path(f.transform, "room/router");
            Kit.Path(f.transform, "room/bad");
        });
        // Tapping the router starts the game. Winning it fixes the room, showing good and hiding
        // bad, and sends the FixWifi event.
        Kit.Click(p, "room/router");
        Win(p);
        Assert.Equal(1, Hearts(menu));
        Assert.True(HeartEvent("FixWifi", true));
        Assert.True(On(p, "room/good") && !On(p, "room/bad"));
        Kit.Run(0.5f);
        // The chat replaces the room view.
        Assert.True(On(p, "ChatToGirl") && !On(p, "room"));
        PlayChat(p);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        Kit.Run(2.2f);
        Assert.True(p == null);
    }

    [Fact]
    public void C6MilkyTeaChatThenTheGameThenDrinkThanksHappyAndClose()
    {
        HorizontalMenu menu = Stage();
        UI_MilkyTea p = Show<UI_MilkyTea>(EnumPopupUI.UI_MilkyTea, "popup/MilkyTeaPopup", f =>
        {
            ChatFields(f);
            // Each of the four drink delays is 1 s.
            f.delayShowMilkyTeaTime = f.showMilkyTeaTime = f.showThanksTime = f.showHappyTime = 1;
            f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            Chat(f.transform, true);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "butterfly", "drink", "drink/thanks", "drink/happy");
        });
        PlayChat(p);
        // The game appears only after delayShowMilkyTeaTime has passed since the chat ended.
        Assert.False(On(p, "game"));
        Kit.Run(1f);
        Assert.True(On(p, "game"));
        Win(p);
        Assert.Equal(1, Hearts(menu));
        // This panel's heart event key is review, and the drink scene replaces the chat.
        Assert.True(HeartEvent("review", true));
        Assert.True(On(p, "drink") && !On(p, "ChatToGirl"));
        // The thanks, the happy face and then the mask follow 1 s apart.
        Kit.Run(1f);
        Assert.True(On(p, "drink/thanks"));
        Kit.Run(1f);
        Assert.True(On(p, "drink/happy"));
        Kit.Run(1f);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        Kit.Run(2.2f);
        Assert.True(p == null);
    }

    /// <summary>A swipe to the left across the background, then time for the picture's tween.</summary>
    private static void Swipe(Component p)
    {
        UnityHost.Drag(p.transform.Find("bg").gameObject, new Vector2(500f, 0f), new Vector2(100f, 0f));
        // The 0.4 s lets each picture's 0.3 s tween end before the next swipe.
        Kit.Run(0.4f);
    }

    [Fact]
    public void C7SelfStudySwipesPicturesPlaysTheGameChatsAndTapsToTheEnd()
    {
        Stage();
        UI_SelfStudy p = Show<UI_SelfStudy>(EnumPopupUI.UI_SelfStudy, "popup/SelfStudyPopup", f =>
        {
            // There are eight pictures, img1 to img8, each with a tween that does not autoplay.
            // img7, img8 and the chat lines start hidden.
            f.totalNumber = 8;
            f.dragSensitivity = 1f;
            f.dragThreshold = 100f;
            f.chatInterval = f.smileDelayTime = f.responseDelayTime = 0.3f;
            f.tipsAnimInterval = 2f;
            f.tipsAnimTime = f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            for (int i = 1; i <= 8; i++)
            {
                DG.Tweening.DOTweenAnimation img = Kit.Add<DG.Tweening.DOTweenAnimation>(f.transform, "mask2d/img" + i);
                img.duration = 0.3f;
                img.autoPlay = false;
            }
            Tween(f.transform, "mask2d/img8/Image", 0.3f).gameObject.SetActive(true);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "butterfly", "tips", "mask2d/img7", "mask2d/img8", "mask2d/img6/chat1", "mask2d/img6/chat2", "mask2d/img8/chat");
            Kit.Path(f.transform, "bg");
        });
        // The tips show once tipsAnimInterval, 2 s, has passed without a swipe, and the first
        // swipe hides them.
        Kit.Run(2f);
        Assert.True(On(p, "tips"));
        Swipe(p);
        Assert.False(On(p, "tips"));
        // The second swipe brings up the mini-game, and one more swipe comes before the win.
        Swipe(p);
        Assert.True(On(p, "game"));
        Swipe(p);
        Win(p);
        Assert.False(On(p, "game"));
        // Two more swipes reach the sixth picture, whose two chat lines show 0.3 s apart.
        Swipe(p);
        Swipe(p);
        Kit.Run(0.3f);
        Assert.True(On(p, "mask2d/img6/chat1"));
        Kit.Run(0.3f);
        Assert.True(On(p, "mask2d/img6/chat2"));
        Kit.Run(0.3f);
        // Each tap on the background then moves one picture on: to the seventh, hiding the sixth,
        // and then to the eighth, whose chat shows 0.4 s later.
        Kit.Click(p, "bg");
        Assert.True(On(p, "mask2d/img7") && !On(p, "mask2d/img6"));
        Kit.Click(p, "bg");
        Assert.True(On(p, "mask2d/img8"));
        Kit.Run(0.4f);
        Assert.True(On(p, "mask2d/img8/chat"));
        Kit.Run(0.3f);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        Kit.Run(2.2f);
        Assert.True(p == null);
    }

    [Fact]
    public void C8InviteWatchMovieWavesThenSevenChatStepsThenMaskAndClose()
    {
        Stage();
        UI_InviteWatchMovie p = Show<UI_InviteWatchMovie>(EnumPopupUI.UI_InviteWatchMovie, "popup/InviteWatchMoviePopup", f =>
        {
            // The idle time, both wave times and the gap between chat steps are all 0.3 s, and
            // chatNumber sets seven chat steps.
            f.girlIdleTime = f.girlWaveTime = f.boyWaveTime = f.chatIntervalTime = 0.3f;
            f.chatNumber = 7;
            f.finishStayTime = 0.5f;
            Anim(f.transform, "boywave", 1f);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "boywave", "girlwave", "butterfly", "boychat/content1", "boychat/content2", "boychat/content3",
                "girlchat/content1", "girlchat/content2", "girlchat/content3");
            Kit.Path(f.transform, "boy");
            Kit.Path(f.transform, "girl");
        });
        // The girl waves after her idle and the boy after her wave. The chat then starts with both
        // standing again.
        Kit.Run(0.3f);
        Assert.True(On(p, "girlwave") && !On(p, "girl"));
        Kit.Run(0.3f);
        Assert.True(On(p, "boywave") && !On(p, "boy"));
        Kit.Run(0.3f);
        Assert.True(On(p, "boychat/content1") && On(p, "girl") && On(p, "boy"));
        // A chat step shows the next bubble, and the boy's new bubble hides his previous one.
        Kit.Run(0.6f);
        Assert.True(On(p, "girlchat/content1") && On(p, "boychat/content2") && !On(p, "boychat/content1"));
        // Through the later steps neither third bubble shows, and the mask comes only after the
        // last step.
        Kit.Run(1.2f);
        Assert.False(On(p, "boychat/content3") || On(p, "girlchat/content3"));
        Assert.False(On(p, "mask"));
        Kit.Run(0.3f);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        Kit.Run(2.2f);
        Assert.True(p == null);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void C9FilmWithGirlRatedTogetherThenClosesWithAHeartOrEndsInTheFailWithout(bool win)
    {
        HorizontalMenu menu = Stage();
        // The end popup is registered first because a lost game ends in it.
        Kit.Prefab<UI_End>("popup/EndPopup", e =>
        {
            Tween(e.transform, "end/Image", 1f);
            foreach (string b in new[] { "success/home", "success/next", "fail/home", "fail/restart" })
            {
                Kit.Add<Button>(e.transform, b);
            }
            Kit.Add<Text>(e.transform, "success/Image/Text");
            Kit.Add<Text>(e.transform, "fail/tips");
            Hidden(e, "success", "fail", "end/anim");
        });
        UI_FilmWithGirl p = Show<UI_FilmWithGirl>(EnumPopupUI.UI_FilmWithGirl, "popup/FilmWithGirlPopup", f =>
        {
            // Each score has three stars, and every delay in the rating is 0.3 s.
            f.starNumber = 3;
            f.delayShowGirlStar = f.delayShowBoyStar = f.delayShowGirlScore = f.delayShowSmile = f.showSmile = 0.3f;
            f.finishStayTime = 0.5f;
            f.minigame = Game(f.transform);
            Anim(f.transform, "filmplaying", 1f);
            Anim(f.transform, "scorebg/butterfly", 1f);
            Tween(f.transform, "blackmask", 0.5f);
            Tween(f.transform, "scorebg/mask", 0.5f);
            for (int i = 1; i <= 3; i++)
            {
                Kit.Add<Button>(f.transform, "scorebg/boyscore/star" + i);
                Hidden(f, "scorebg/boyscore/star" + i + "/Image", "scorebg/girlscore/star" + i);
            }
            Hidden(f, "filmname", "filmplaying", "scorebg", "scorebg/girlscore", "scorebg/boyscore", "scorebg/smile", "scorebg/butterfly");
            Kit.Path(f.transform, "filmstart");
        });
        // Starting the film starts the game. Without a tap, 1.5 s outlasts the mini-game, so it is
        // lost.
        Kit.Click(p, "filmstart");
        if (win)
        {
            Win(p);
        }
        else
        {
            Kit.Run(1.5f);
        }
        // The film event is sent either way, with the result, but only a win fills a heart.
        Assert.Equal(win ? 1 : 0, Hearts(menu));
        Assert.True(HeartEvent("film", win));
        // The film's name then replaces the start button. Tapping it plays the 1 s film, then the
        // black mask, then the scores.
        Assert.True(On(p, "filmname") && !On(p, "filmstart"));
        Kit.Click(p, "filmname");
        Assert.True(On(p, "filmplaying"));
        Kit.Run(1.1f);
        Assert.True(On(p, "blackmask"));
        Kit.Run(0.5f);
        Assert.True(On(p, "scorebg/girlscore") && !On(p, "blackmask"));
        Kit.Run(0.3f);
        Assert.True(On(p, "scorebg/boyscore"));
        // The boy's rating is taken from the second star, and the tap on the third is not taken.
        // The girl then shows two stars.
        Kit.Click(p, "scorebg/boyscore/star2");
        Kit.Click(p, "scorebg/boyscore/star3");
        Assert.True(On(p, "scorebg/boyscore/star2/Image") && !On(p, "scorebg/boyscore/star3/Image"));
        Kit.Run(0.4f);
        Assert.True(On(p, "scorebg/girlscore/star1") && On(p, "scorebg/girlscore/star2") && !On(p, "scorebg/girlscore/star3"));
        Kit.Run(0.3f);
        Assert.True(On(p, "scorebg/smile"));
        Kit.Run(0.3f);
        Assert.True(On(p, "scorebg/mask") && On(p, "scorebg/butterfly"));
        Kit.Run(2.2f);
        // A win closes the panel. A loss leaves the panel open and shows the end popup's fail view
        // with its tips text.
        Assert.Equal(win, p == null);
        UI_End end = UIManager.instance.root.GetComponentInChildren<UI_End>();
        Assert.Equal(!win, end != null);
        if (!win)
        {
            Assert.True(On(end, "fail"));
            Assert.Equal("错过了太多的机会，缘分还是不够~", end.transform.Find("fail/tips").GetComponent<Text>().text);
        }
    }

    [Fact]
    public void C10FinallyHandInHandPlaysThroughAndTheCoupleWalksOnTogether()
    {
        Stage();
        // The player starts single, showing the boy alone; boy/shadow is passed as an extra path
        // when the player is made.
        PlayerController player = Kit.Make<PlayerController>("player", c =>
        {
            c.isSingle = true;
            Kit.Add<Animator>(c.transform, "boy");
            Kit.Add<Animator>(c.transform, "boyandgirl");
        }, "boy/shadow");
        // The panel reaches the player through the stage manager's ctrlPlayer.
        HorizontalSceneManager.instance.ctrlPlayer = player;
        UI_FinallyHandInHand p = Show<UI_FinallyHandInHand>(EnumPopupUI.UI_FinallyHandInHand, "popup/FinallyHandInHandPopup", f =>
        {
            f.uiSoundTime = f.finishStayTime = 0.5f;
            Anim(f.transform, "anim", 1f, 1f);
            Anim(f.transform, "butterfly", 1f);
            Tween(f.transform, "mask", 0.5f);
            Hidden(f, "butterfly");
        });
        Assert.True(On(player, "boy"));
        // The mask waits for both 1 s clips of the anim animator, so it is still off at 1.8 s and
        // on at 2 s.
        Kit.Run(1.8f);
        Assert.False(On(p, "mask"));
        Kit.Run(0.2f);
        Assert.True(On(p, "mask") && On(p, "butterfly"));
        // By 3.6 s the player shows the couple instead of the boy alone, and the panel closes 0.6
        // s later.
        Kit.Run(1.6f);
        Assert.True(On(player, "boyandgirl") && !On(player, "boy"));
        Kit.Run(0.6f);
        Assert.True(p == null);
    }
}
