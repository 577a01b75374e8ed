/*
 * Each test loads a horizontal stage through StageScene, touches its content objects as the player
 * would, advances simulated time with Kit.Run and checks the scroller, player animators, menu and
 * panels. The field m holds the scene manager that Load returns, and Walking reads it, so a stage
 * has to be loaded before any walk check. Open builds stage 0 with a single panel item followed by
 * UI_End, touches item1 and returns the open panel. Most waits are sized to the stay times and
 * durations that Panels and StageScene set.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>B1-B9: horizontal stages, their menu, the soul split and panels 110-115.</summary>
public class StageTests : GameTest
{
    /// <summary>
    /// Set by Stage or directly by a test. It stays null until a stage is loaded, so Walking and
    /// every scroller or player check need a load first.
    /// </summary>
    private HorizontalSceneManager m;

    /// <summary>Panels 110-115 as their prefabs hold them.</summary>
    private static void Panels()
    {
        // The stay times set here decide how long the tests wait for a panel to close on its own.
        // For example, B1_B9 waits 1.6 s in all after touching item1 before it expects the
        // roadblock gone.
        Kit.Prefab<UI_Roadblock>("popup/RoadblockPopup", p => p.finishStayTime = 1f);
        Kit.Prefab<UI_Hospital>("popup/HospitalPopup", p =>
        {
            p.finishStayTime = 0.5f;
            // The hospital's "Image" is both a Button and an Image: B4 clicks it, then checks that
            // the Image's alpha has faded to 0.
            Kit.Add<Button>(p.transform, "Image").gameObject.AddComponent<Image>();
        });
        // The phone starts hidden; B5_B6 expects "mobile" to appear only after btnRing is clicked.
        Kit.Prefab<UI_OpenPhoneOne>("popup/OpenPhoneOnePopup", p => Kit.Path(p.transform, "mobile").SetActive(false));
        Kit.Prefab<UI_OpenPhoneTwo>("popup/OpenPhoneTwoPopup", p => Kit.Path(p.transform, "mobile").SetActive(false));
        Kit.Prefab<UI_OpenPhoneThree>("popup/OpenPhoneThreePopup", p =>
        {
            // The close slider starts at anchored x -200. B7 expects a short drag to leave it
            // there and a long drag to move it to x 200.
            p.rectTranClose.anchoredPosition = new Vector2(-200f, -300f);
            Kit.Path(p.transform, "mobile1").SetActive(false);
            Kit.Path(p.transform, "mobile2").SetActive(false);
        });
        Kit.Prefab<UI_SoulSperate>("popup/SoulSperatePopup", p =>
        {
            // The three bubbles are clicked in order in B3_B8, which expects bubble2 to be hidden
            // right after the panel opens.
            p.finishStayTime = 1f;
            p.bubbleEnableInterval = 0.5f;
            for (int i = 1; i <= 3; i++)
            {
                Kit.Add<Button>(p.transform, "bubble" + i);
            }
        });
    }

    /// <summary>Stage id entered with the given items; the walk has started.</summary>
    private HorizontalSceneManager Stage(int id, PopupType type, params EnumPopupUI[] groupUI)
    {
        // The panel prefabs are registered together with the stage, so the items can open them
        // once Load has entered it.
        Panels();
        StageScene.Register(id, type, groupUI);
        m = StageScene.Load(id);
        // Load has already run 1 s, so the stage must have started walking by itself for this to
        // pass.
        Assert.True(Walking());
        return m;
    }

    /// <summary>Stage 0 with item1 opening the panel, touched.</summary>
    private T Open<T>(EnumPopupUI ui) where T : UIPanelBase
    {
        // Item1 opens the requested panel and item2 is UI_End, so every panel test has a valid
        // last item.
        Stage(0, PopupType.Assign, ui, EnumPopupUI.UI_End);
        StageScene.Touch("item1");
        // A 0.1 s run lets the touched item open its panel, and an open panel must have stopped
        // the walk.
        Kit.Run(0.1f);
        Assert.False(Walking());
        return StageScene.Panel<T>();
    }

    /// <summary>
    /// Reads "isWalk" from the boy's animator while the player is single and from the boy-and-girl
    /// animator otherwise, so the check still works after B3_B8's soul split.
    /// </summary>
    private bool Walking()
    {
        PlayerController p = m.ctrlPlayer;
        return (p.isSingle ? p.animBoy : p.animBoyAndGirl).bools["isWalk"];
    }

    private void AssertClosedAndWalking()
    {
        // Panel<UIPanelBase> matches a panel of any type under the UI root, so null means no panel
        // is open at all.
        Assert.Null(StageScene.Panel<UIPanelBase>());
        Assert.True(Walking());
    }

    private static string Text(Component root, string path)
    {
        return root.transform.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void B1_B9_AStageLoadsAndScrollsAndAnItemsPanelStopsTheWalkTillItCloses()
    {
        Stage(0, PopupType.Random, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_End);
        Assert.Equal("HorizontalScene", UnityHost.activeScene);
        // Register's prefabs are cloned into the scroller's layers by stage id: the far background
        // under far, the content under middle.
        Assert.NotNull(m.horizontal.far.Find("bgFar0(Clone)"));
        Assert.NotNull(m.horizontal.middle.Find("contentPostion0(Clone)"));
        Assert.Equal("player0(Clone)", m.ctrlPlayer.name);
        // Stage 0 keeps the menu hidden, while B2 expects it shown on stage 2.
        Assert.False(StageScene.menu.gameObject.activeSelf);
        // After positionblack1 is touched, the middle layer must move left within 0.5 s. Its
        // colour is checked at the end of the test.
        StageScene.Touch("positionblack1");
        float x = m.horizontal.middle.position.x;
        Kit.Run(0.5f);
        Assert.True(m.horizontal.middle.position.x < x);

        StageScene.Touch("item1");
        Kit.Run(0.1f);
        Assert.NotNull(StageScene.Panel<UI_Roadblock>());
        Assert.False(StageScene.Find("item1").activeSelf);
        Assert.False(Walking());
        x = m.horizontal.middle.position.x;
        Kit.Run(0.5f);
        // While a panel is open the scroller stands still, so the middle layer's x must not change
        // over 0.5 s.
        Assert.Equal(x, m.horizontal.middle.position.x);

        // After the roadblock's 1 s stay the panel closes, the walk resumes and the layer moves
        // again within 0.2 s.
        Kit.Run(1f);
        AssertClosedAndWalking();
        Kit.Run(0.2f);
        Assert.True(m.horizontal.middle.position.x < x);
        // The black controller waits 0.2 s and then tweens for 0.5 s, and both have long passed,
        // so the sprite holds its target colour.
        Assert.Equal(Color.black, StageScene.Find("positionblack1").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void B1_TheEndFlagAndLastItemShowTheEndScreenWhichSavesAndSwitchesToTheNextStageInPlace()
    {
        // The end flag names stage id+1 as next, so stage 3's content and player are registered
        // before stage 2 is entered.
        StageScene.Content(3, PopupType.Assign, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_End);
        StageScene.Player(3, true);
        Stage(2, PopupType.Assign, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_End);
        // The end flag is touched before the last item (the UI_End one), matching the content's
        // order.
        StageScene.Touch("end");
        StageScene.Touch("item2");
        Kit.Run(0.1f);
        UI_End end = StageScene.Panel<UI_End>();
        Assert.Equal("很高兴遇到你，照亮我的太阳", Text(end, "success/Image/Text"));
        // Reaching the end screen stores the chapter under "unlockchapter": here 2, the stage just
        // played.
        Assert.Equal(2, PlayerPrefs.GetInt("unlockchapter"));
        Kit.Click(end, "success/next");
        Assert.True(end.transform.Find("end").gameObject.activeSelf);
        // Clicking next shows the popup's "end" child. After 1.8 s the popup has given way to the
        // start popup, and stage 3 is running in the same manager m.
        Kit.Run(1.8f);
        Assert.Null(StageScene.Panel<UI_End>());
        Assert.NotNull(StageScene.Panel<UI_Start>());
        Assert.Equal(3, m.curSceneID);
        // Stage 2's menu showed year "8", and stage 3's menu shows "7".
        Assert.Equal("7", Text(StageScene.menu, "time/year"));
        Assert.Null(m.horizontal.middle.Find("contentPostion2(Clone)"));
        // The new player takes over within 0.5 s, and once the start popup closes the walk
        // resumes.
        Kit.Run(0.5f);
        Assert.Equal("player3(Clone)", m.ctrlPlayer.name);
        AssertClosedAndWalking();
    }

    [Fact]
    public void B1_FastJumpEndChangesSceneAtOnce()
    {
        ItemGroup content = StageScene.Register(0, PopupType.Assign, EnumPopupUI.UI_End);
        HorizontalEndController end = content.transform.Find("end").GetComponent<HorizontalEndController>();
        // With isFastJump set and a Normal target, touching the end flag switches the active scene
        // straight away, with no Kit.Run.
        end.isFastJump = true;
        end.nextSceneType = GameScene.SceneType.Normal;
        end.nextSceneName = "cardGame";
        m = StageScene.Load(0);
        StageScene.Touch("end");
        Assert.Equal("cardGame", UnityHost.activeScene);
    }

    [Fact]
    public void B1_B4_RandomNoRepeatItemsOpenEachPanelOnceAndTheWalkWaitsForBoth()
    {
        Stage(0, PopupType.RandomNoRepeat, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_Hospital, EnumPopupUI.UI_End);
        StageScene.Touch("item1");
        // Both items are touched before any time passes, so with RandomNoRepeat the two panels are
        // open together, one of each type.
        StageScene.Touch("item2");
        Kit.Run(0.1f);
        Assert.NotNull(StageScene.Panel<UI_Roadblock>());
        UI_Hospital hospital = StageScene.Panel<UI_Hospital>();
        Kit.Run(1.2f);
        Assert.Null(StageScene.Panel<UI_Roadblock>());
        // The roadblock has closed, but the hospital is still open, so the walk keeps waiting.
        Assert.False(Walking());
        Kit.Click(hospital, "Image");
        Kit.Run(2f);
        // Within 2 s of the click the hospital's image has faded to full transparency; 0.7 s more
        // closes the panel.
        Assert.Equal(0f, hospital.transform.Find("Image").GetComponent<Image>().color.a, 3);
        Kit.Run(0.7f);
        AssertClosedAndWalking();
    }

    [Fact]
    public void B2_DaysCountDownPerPanelClosedToTheLastShownDay()
    {
        Stage(2, PopupType.Assign, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_End);
        HorizontalMenu menu = StageScene.menu;
        Assert.True(menu.gameObject.activeSelf);
        // Stage 2 opens on year 8, month 2, day 12.
        Assert.Equal("8", Text(menu, "time/year"));
        Assert.Equal("2", Text(menu, "time/month"));
        Assert.Equal("12", Text(menu, "time/day"));
        // Raising the menu speed to 20 speeds up the countdown: after 3 s it shows month 1, day 6.
        menu.speed = 20f;
        Kit.Run(3f);
        Assert.Equal("1", Text(menu, "time/month"));
        Assert.Equal("6", Text(menu, "time/day"));
        StageScene.Touch("item1");
        // Once item1's roadblock has opened and closed, the date reads month 0, day 5 within 4 s.
        Kit.Run(4f);
        Assert.Equal("0", Text(menu, "time/month"));
        Assert.Equal("5", Text(menu, "time/day"));
    }

    [Fact]
    public void B2_Stage3StartsWithThreeHeartsAndLosingTheLastShowsTheFailedEnd()
    {
        Stage(3, PopupType.Assign, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_End);
        Transform red = StageScene.menu.transform.Find("heart/red");
        // Stage 3 starts with three red hearts: heart 3 at full scale and heart 4 scaled to 0 on
        // x.
        Assert.Equal(Vector3.one, red.Find("3").localScale);
        Assert.Equal(0f, red.Find("4").localScale.x);
        // Losing a heart shows the break effect, and within 1 s heart 3 has shrunk to 0 and the
        // effect is hidden again. RefreshMenuHeart(true) then brings it back.
        m.RefreshMenuHeart(false);
        Assert.True(StageScene.menu.transform.Find("break").gameObject.activeSelf);
        Kit.Run(1f);
        Assert.Equal(0f, red.Find("3").localScale.x);
        Assert.False(StageScene.menu.transform.Find("break").gameObject.activeSelf);
        m.RefreshMenuHeart(true);
        Kit.Run(1f);
        Assert.Equal(Vector3.one, red.Find("3").localScale);
        // CheckRedHeartNumber is true before each of three more losses and false after the third.
        // The last loss opens the end popup on its fail branch.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(m.CheckRedHeartNumber());
            m.RefreshMenuHeart(false);
            Kit.Run(1f);
        }
        Assert.False(m.CheckRedHeartNumber());
        UI_End end = StageScene.Panel<UI_End>();
        Assert.True(end.transform.Find("fail").gameObject.activeSelf);
        Assert.Equal("终究，我们之间还是产生了裂痕。", Text(end, "fail/tips"));
    }

    [Fact]
    public void B3_B8_ThreeBubbleTapsPullTheSoulOutAndThePlayerBecomesTwo()
    {
        UI_SoulSperate panel = Open<UI_SoulSperate>(EnumPopupUI.UI_SoulSperate);
        SoulController soul = m.ctrlPlayer.soul;
        Assert.False(panel.transform.Find("bubble2").gameObject.activeSelf);
        // After bubble1 the soul shows and walks to x -2 within 0.4 s, then is back at x 0 by 1 s.
        Kit.Click(panel, "bubble1");
        Assert.True(soul.gameObject.activeSelf);
        Kit.Run(0.4f);
        Assert.Equal(-2f, soul.transform.position.x, 3);
        Assert.Equal("walk", soul.anim.currentState);
        Kit.Run(0.6f);
        Assert.Equal(0f, soul.transform.position.x);
        Kit.Click(panel, "bubble2");
        Kit.Run(0.5f);
        Assert.True(m.ctrlPlayer.animBoy.gameObject.activeSelf);
        // Bubble3 hides the boy and shows the boy-and-girl animator, and Walking switches to that
        // animator. The soul reaches x -6 within 0.4 s.
        Kit.Click(panel, "bubble3");
        Assert.False(m.ctrlPlayer.animBoy.gameObject.activeSelf);
        Assert.True(m.ctrlPlayer.animBoyAndGirl.gameObject.activeSelf);
        Kit.Run(0.4f);
        Assert.Equal(-6f, soul.transform.position.x, 3);
        Kit.Run(0.8f);
        AssertClosedAndWalking();
        // The soul is hidden 2.5 s after the panel has closed.
        Kit.Run(2.5f);
        Assert.False(soul.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(EnumPopupUI.UI_OpenPhoneOne)]
    [InlineData(EnumPopupUI.UI_OpenPhoneTwo)]
    public void B5_B6_ThePhoneRingsIsTakenOutAndDropsAwayWhenClosed(EnumPopupUI ui)
    {
        UIPanelBase panel = Open<UIPanelBase>(ui);
        // Ringing hides btnRing and shows the phone. Phone two also needs btnListen before it can
        // be closed.
        Kit.Click(panel, "btnRing");
        Assert.False(panel.transform.Find("btnRing").gameObject.activeSelf);
        Assert.True(panel.transform.Find("mobile").gameObject.activeSelf);
        if (EnumPopupUI.UI_OpenPhoneTwo == ui)
        {
            Kit.Click(panel, "btnListen");
        }
        Kit.Click(panel, "btnClsoe");
        Kit.Run(1.2f);
        // Closing drops the panel to y -40 within 1.2 s, and it is gone 1.2 s later.
        Assert.Equal(-40f, panel.transform.position.y, 3);
        Kit.Run(1.2f);
        AssertClosedAndWalking();
    }

    [Fact]
    public void B7_HangUpThenOnlyASlideToTheEndClosesThePhone()
    {
        UI_OpenPhoneThree panel = Open<UI_OpenPhoneThree>(EnumPopupUI.UI_OpenPhoneThree);
        Kit.Click(panel, "btnRing");
        Assert.True(panel.transform.Find("mobile1").gameObject.activeSelf);
        // Hanging up swaps mobile1 for mobile2, after which only the slider can close the panel.
        Kit.Click(panel, "btnClose");
        Assert.False(panel.transform.Find("mobile1").gameObject.activeSelf);
        Assert.True(panel.transform.Find("mobile2").gameObject.activeSelf);
        GameObject slider = panel.rectTranClose.gameObject;
        // A drag from x 760 to 1100 leaves the slider at -200, and the panel is still open 2.5 s
        // later. A drag to 1200 moves it to 200 and closes the panel within 2.4 s.
        UnityHost.Drag(slider, new Vector2(760f, 0f), new Vector2(1100f, 0f));
        Assert.Equal(new Vector2(-200f, -300f), panel.rectTranClose.anchoredPosition);
        Kit.Run(2.5f);
        Assert.NotNull(StageScene.Panel<UI_OpenPhoneThree>());
        UnityHost.Drag(slider, new Vector2(760f, 0f), new Vector2(1200f, 0f));
        Assert.Equal(new Vector2(200f, -300f), panel.rectTranClose.anchoredPosition);
        Kit.Run(2.4f);
        AssertClosedAndWalking();
    }

    [Theory]
    [InlineData(3f)]
    [InlineData(0f)]
    public void B1_ASpeedRampStepsToItsEndValueAndStops(float end)
    {
        Stage(0, PopupType.Assign, EnumPopupUI.UI_Roadblock, EnumPopupUI.UI_End);
        // The coefficient starts at Build's 1 and ramps to end over 0.5 s. Halfway it must sit at
        // least 0.1 inside the range: [1.1, 2.9] for end 3, [0.1, 0.9] for end 0.
        m.horizontal.ChangeSpeedCoefficient(end, 0.5f);
        Kit.Run(0.25f);
        float mid = m.horizontal.speedCoefficient;
        Assert.InRange(mid, System.Math.Min(1f, end) + 0.1f, System.Math.Max(1f, end) - 0.1f);
        Kit.Run(1f);
        Assert.Equal(end, m.horizontal.speedCoefficient, 3);
    }
}
