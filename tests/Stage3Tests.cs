using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>D1-D10: stage 3's panels, opened as its items open them, played to their end.</summary>
public class Stage3Tests : GameTest
{
    private readonly HorizontalMenu menu;

    public Stage3Tests()
    {
        menu = Stage3Scene.Build();
    }

    private static void Tap(Component root, string path, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Kit.Click(root, path);
        }
    }

    /// <summary>D1: the player's cup emptying after the girl's keeps the hearts; before it, costs one.</summary>
    [Theory]
    [InlineData(true, 3)]
    [InlineData(false, 2)]
    public void DrinkAtTheGirlsPaceKeepsTheHearts(bool waitForHer, int hearts)
    {
        Stage3Scene.Drink();
        UI_Drink drink = Stage3Scene.Open<UI_Drink>(EnumPopupUI.UI_Drink);
        Kit.Run(waitForHer ? 2.1f : 0f);
        Tap(drink, "state1/cup_left", 3);
        Kit.Run(2.6f);
        Assert.True(drink.transform.Find("state2").gameObject.activeSelf);
        Assert.False(drink.transform.Find("state1").gameObject.activeSelf);
        Tap(drink, "state2/cup_middle", 2);
        Kit.Run(4f);
        Assert.True(drink == null);
        Assert.Equal(hearts, Stage3Scene.Hearts(menu));
    }

    /// <summary>At the last heart an imperfect panel only hides, and the menu shows the end screen's fail.</summary>
    [Fact]
    public void LosingTheLastHeartHidesThePanelAndFailsTheStage()
    {
        for (int i = 0; i < 2; i++)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
            Kit.Run(1f);
        }
        Stage3Scene.Drink();
        UI_Drink drink = Stage3Scene.Open<UI_Drink>(EnumPopupUI.UI_Drink);
        Tap(drink, "state1/cup_left", 3);
        Kit.Run(2.6f);
        Tap(drink, "state2/cup_middle", 2);
        Kit.Run(4f);
        Assert.False(drink == null);
        Assert.False(drink.gameObject.activeSelf);
        Assert.Equal(0, Stage3Scene.Hearts(menu));
        UI_End end = UIManager.instance.root.GetComponentInChildren<UI_End>();
        Assert.True(end.transform.Find("fail").gameObject.activeSelf);
        Assert.Equal("终究，我们之间还是产生了裂痕。", end.transform.Find("fail/tips").GetComponent<Text>().text);
    }

    /// <summary>D2: both rows of films played left to right keep the hearts; out of order costs one.</summary>
    [Theory]
    [InlineData(new[] { 1, 2, 3, 4 }, 3)]
    [InlineData(new[] { 1, 3, 2, 4 }, 2)]
    public void MovieFilmsPlayedInOrderKeepTheHearts(int[] order, int hearts)
    {
        Stage3Scene.Movie();
        UI_Movie movie = Stage3Scene.Open<UI_Movie>(EnumPopupUI.UI_Movie);
        foreach (int i in order)
        {
            Tap(movie, "grid1/Button_" + i);
        }
        Kit.Run(1.2f);
        Assert.True(movie.others.activeSelf);
        Assert.False(movie.seasons1.activeSelf);
        for (int i = 1; i <= 4; i++)
        {
            Tap(movie, "grid2/Button_" + i);
        }
        Kit.Run(1.2f);
        Assert.False(movie == null);
        Kit.Run(4f);
        Assert.True(movie == null);
        Assert.Equal(hearts, Stage3Scene.Hearts(menu));
    }

    /// <summary>D2 at the last heart: films played out of order hide the panel; shown again and played, it ends again.</summary>
    [Fact]
    public void AMovieHiddenAtTheLastHeartAndShownAgainEndsAgain()
    {
        for (int i = 0; i < 2; i++)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
            Kit.Run(1f);
        }
        Stage3Scene.Movie();
        UI_Movie movie = Stage3Scene.Open<UI_Movie>(EnumPopupUI.UI_Movie);
        void Play(string grid)
        {
            for (int i = 4; i >= 1; i--)
            {
                Tap(movie, grid + "/Button_" + i);
            }
            Kit.Run(4f);
        }
        Play("grid1");
        Play("grid2");
        Assert.False(movie.gameObject.activeSelf);
        movie.gameObject.SetActive(true);
        movie.Show();
        Play("grid2");
        Assert.False(movie.gameObject.activeSelf);
    }

    /// <summary>
    /// D3: the slider switches pictures at its thresholds and ends at its end; rushing it in less
    /// than perfectTime costs a heart (the reduceheart event says "True" then, as for every panel).
    /// </summary>
    [Theory]
    [InlineData(2f, 3)]
    [InlineData(0f, 2)]
    public void ScrollSwitchTakenSlowlyKeepsTheHearts(float linger, int hearts)
    {
        Stage3Scene.ScrollSwitch(1.5f);
        UI_ScrollSwitch scroll = Stage3Scene.Open<UI_ScrollSwitch>(EnumPopupUI.UI_ScrollSwitchPicture);
        Slider slider = scroll.transform.Find("Slider").GetComponent<Slider>();
        slider.value = 0.65f;
        Assert.True(scroll.transform.Find("img3").gameObject.activeSelf);
        Assert.False(scroll.transform.Find("img1").gameObject.activeSelf);
        slider.value = 0.4f;
        Assert.True(scroll.transform.Find("img2").gameObject.activeSelf);
        Assert.False(scroll.transform.Find("img3").gameObject.activeSelf);
        Kit.Run(linger);
        slider.value = 1f;
        Assert.False(slider.interactable);
        Kit.Run(4f);
        Assert.True(scroll == null);
        Assert.Equal(hearts, Stage3Scene.Hearts(menu));
    }

    /// <summary>D4: the button drops the hook only while it idles, and the catchIndex-th drop catches the doll.</summary>
    [Fact]
    public void CatchDollCatchesOnTheCatchIndexthDropFromIdle()
    {
        Stage3Scene.CatchDoll();
        UI_CatchDoll doll = Stage3Scene.Open<UI_CatchDoll>(EnumPopupUI.UI_CatchDoll);
        Animator hook = doll.transform.Find("hook").GetComponent<Animator>();
        Tap(doll, "btnstart", 2);
        Kit.Run(1.1f);
        hook.Play("catchDoll_run2");
        Tap(doll, "btnstart");
        Kit.Run(1.1f);
        hook.Play("catchDoll_idle");
        Tap(doll, "btnstart");
        Kit.Run(4.6f);
        Assert.False(doll == null);
        Tap(doll, "btnstart");
        Kit.Run(4.6f);
        Assert.True(doll == null);
        Assert.Equal(3, Stage3Scene.Hearts(menu));
    }

    /// <summary>D5: each tap on the picture shows the next hand, once the 4-second lock is over.</summary>
    [Fact]
    public void HandInHandStepsThroughTheHandsAndCloses()
    {
        Stage3Scene.HandInHand();
        UI_HandInHand hand = Stage3Scene.Open<UI_HandInHand>(EnumPopupUI.UI_HandInHand);
        Tap(hand, "bg");
        Assert.True(hand.transform.Find("mask/hand1").gameObject.activeSelf);
        Kit.Run(4f);
        Tap(hand, "bg");
        Assert.True(hand.transform.Find("mask/hand2").gameObject.activeSelf);
        Assert.False(hand.transform.Find("mask/hand1").gameObject.activeSelf);
        Kit.Run(4f);
        Tap(hand, "bg");
        Kit.Run(4f);
        Tap(hand, "bg");
        Assert.False(hand.transform.Find("mask/hand3").gameObject.activeSelf);
        Kit.Run(4f);
        Assert.True(hand == null);
    }

    /// <summary>D6: two rounds of the girl's line and the player's reply; a reply listed as wrong costs a heart.</summary>
    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 2)]
    public void ChatWithGirlCostsAHeartForAWrongReply(int lastReply, int hearts)
    {
        Stage3Scene.ChatWithGirl();
        UI_ChatWithGirl chat = Stage3Scene.Open<UI_ChatWithGirl>(EnumPopupUI.UI_ChatWithGirl);
        Transform root = chat.transform.Find("ChatToGirl");
        Kit.Run(1.2f);
        Assert.True(root.Find("ScrollViewTop/Viewport/Content/item1").gameObject.activeSelf);
        Tap(root, "answergroup1/choose1");
        Assert.True(root.Find("ScrollViewBottom/Viewport/Content/item1_1").gameObject.activeSelf);
        Assert.False(root.Find("answergroup1").gameObject.activeSelf);
        Kit.Run(1.7f);
        Assert.True(root.Find("ScrollViewTop/Viewport/Content/item2").gameObject.activeSelf);
        Assert.True(root.Find("answergroup2").gameObject.activeSelf);
        Tap(root, "answergroup2/choose" + lastReply);
        Assert.True(root.Find("ScrollViewBottom/Viewport/Content/item2_" + lastReply).gameObject.activeSelf);
        Kit.Run(5f);
        Assert.True(chat == null);
        Assert.Equal(hearts, Stage3Scene.Hearts(menu));
    }

    /// <summary>D7: three photos close the camera; only a swipe that lands on the last page plays the end.</summary>
    [Fact]
    public void DinnerPhotosThenASwipeToTheLastPageEndIt()
    {
        Stage3Scene.Dinner();
        UI_Dinner dinner = Stage3Scene.Open<UI_Dinner>(EnumPopupUI.UI_DinnerWithGirl);
        GameObject view = dinner.transform.Find("ScrollView").gameObject;
        Tap(dinner, "camera/btn");
        Kit.Run(0.6f);
        Assert.True(dinner.transform.Find("camera/img_2").gameObject.activeSelf);
        Assert.False(dinner.transform.Find("camera/img_1").gameObject.activeSelf);
        Tap(dinner, "camera/btn");
        Kit.Run(0.6f);
        Assert.False(view.activeSelf);
        Tap(dinner, "camera/btn");
        Kit.Run(0.6f);
        Assert.False(dinner.transform.Find("camera").gameObject.activeSelf);
        Assert.True(view.activeSelf);
        Kit.Run(0.1f);
        UnityHost.Drag(view, new Vector2(200, 0), new Vector2(100, 0));
        Kit.Run(0.5f);
        Assert.True(view.activeSelf);
        UnityHost.Drag(view, new Vector2(200, 0), new Vector2(100, 0));
        Assert.False(view.activeSelf);
        Assert.True(dinner.transform.Find("anim").gameObject.activeSelf);
        Kit.Run(4.5f);
        Assert.True(dinner == null);
    }

    /// <summary>D8: dressing the boy in the last suit ends the panel; more presses than perfectTime cost a heart.</summary>
    [Theory]
    [InlineData(new[] { "clothes_left", "pants_left" }, 3)]
    [InlineData(new[] { "clothes_left", "clothes_left", "clothes_right", "pants_right", "pants_left", "pants_left" }, 2)]
    public void GotoInterviewInTheLastSuitWithinPerfectTimeKeepsTheHearts(string[] presses, int hearts)
    {
        Stage3Scene.GotoInterview(5);
        UI_GotoInterview interview = Stage3Scene.Open<UI_GotoInterview>(EnumPopupUI.UI_GotoInterview);
        Transform panel = interview.transform.Find("Panel_Interview");
        foreach (string b in presses)
        {
            Tap(panel, b);
            Tap(panel, b);
            Assert.True(panel.Find("curtainclose").gameObject.activeSelf);
            Kit.Run(1.1f);
            Assert.False(panel.Find("curtainclose").gameObject.activeSelf);
        }
        Assert.Equal((5 - presses.Length < 0 ? 0 : 5 - presses.Length).ToString(), panel.Find("Text").GetComponent<Text>().text);
        Assert.True(panel.Find("girl/face3").gameObject.activeSelf);
        Assert.True(panel.Find("boy/clothes3").gameObject.activeSelf);
        Assert.True(panel.Find("boy/pants3").gameObject.activeSelf);
        Kit.Run(3f);
        Assert.True(interview == null);
        Assert.Equal(hearts, Stage3Scene.Hearts(menu));
    }

    /// <summary>D9: egg then tomato, each filled by taps; letting the countdown run out costs a heart.</summary>
    [Theory]
    [InlineData(0f, 3)]
    [InlineData(3.5f, 2)]
    public void CookWithGirlInTimeKeepsTheHearts(float dawdle, int hearts)
    {
        Stage3Scene.CookWithGirl();
        UI_CookWithGirl cook = Stage3Scene.Open<UI_CookWithGirl>(EnumPopupUI.UI_CookWithGirl);
        Transform cooking = cook.transform.Find("cooking");
        Kit.Run(0.6f + dawdle);
        Assert.Equal(dawdle > 0 ? "0.0" : "2.9", cooking.Find("Image/Text").GetComponent<Text>().text);
        Tap(cooking, "egg2", 3);
        Assert.False(cooking.Find("egg2").gameObject.activeSelf);
        Kit.Run(1.1f);
        Assert.True(cooking.Find("required/tomato").gameObject.activeSelf);
        Tap(cooking, "tomato2", 3);
        Kit.Run(0.6f);
        Assert.True(cook.transform.Find("cooked").gameObject.activeSelf);
        Assert.False(cooking.gameObject.activeSelf);
        Kit.Run(3.5f);
        Assert.True(cook == null);
        Assert.Equal(hearts, Stage3Scene.Hearts(menu));
    }

    /// <summary>
    /// D10: the opening mask's tween starts the chat; a reply, a narration mask and the girl's last
    /// line end it, the music comes back and the panel closes.
    /// </summary>
    [Fact]
    public void BreakupChatRunsFromTheMaskToItsEnd()
    {
        Stage3Scene.Breakup();
        UI_Breakup breakup = Stage3Scene.Open<UI_Breakup>(EnumPopupUI.UI_Breakup);
        Transform chat = breakup.transform.Find("ChatToGirl");
        AudioSource music = AudioManager.Instance.transform.Find("Background/AudioSource").GetComponent<AudioSource>();
        Assert.False(music.gameObject.activeSelf);
        Kit.Run(1.6f);
        Assert.True(chat.Find("ScrollViewTop/Viewport/Content/item1").gameObject.activeSelf);
        Kit.Run(0.6f);
        Tap(chat, "answergroup1/choose2");
        Assert.True(chat.Find("ScrollViewBottom/Viewport/Content/item1_2").gameObject.activeSelf);
        Kit.Run(0.6f);
        Assert.Equal("一年后", chat.Find("mask/txt").GetComponent<Text>().text);
        Assert.False(chat.Find("ScrollViewTop/Viewport/Content/item1").gameObject.activeSelf);
        Kit.Run(1.6f);
        Assert.True(chat.Find("ScrollViewTop/Viewport/Content/item2").gameObject.activeSelf);
        Kit.Run(0.6f);
        Assert.True(music.gameObject.activeSelf && music.isPlaying);
        Assert.False(breakup == null);
        Kit.Run(4.8f);
        Assert.True(breakup == null);
    }
}
