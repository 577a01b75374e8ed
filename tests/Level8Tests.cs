/*
 * Runs the level8 side-scrolling scene built by Level8Scene, testing the group manager's movement
 * controls and each popup panel. A panel is opened with UIManager.ShowUI or by the player touching
 * a trigger, then driven by taps, drags and elapsed time. Most panels are declared with
 * Kit.Prefab, which supplies only the children and timing fields that panel reads. The asserts
 * check shown children, the player's walk flag and rotation, the scroller's speed coefficient and
 * the manager's game state. A panel that has closed compares equal to null under Unity's
 * overloaded equality, which is how its self-destruction is detected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>F1-F15: scene "level8", its groups and the panels 800-813.</summary>
public class Level8Tests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor loads a fresh scene every time,
    /// starting on Group1.
    /// </summary>
    private readonly HorizontalGroupManager manager;

    public Level8Tests()
    {
        manager = Level8Scene.Load();
    }

    private static bool Walking(PlayerController p)
    {
        // Reads the boy animator's stored bools through its private field; a missing isWalk entry
        // counts as not walking.
        bool walk;
        return Kit.Field<Dictionary<string, bool>>(p.animBoy, "bools").TryGetValue("isWalk", out walk) && walk;
    }

    private static float Turned(PlayerController p)
    {
        // The y of the transform's local Euler angles: the tests expect 180 after a turn back and
        // 360 after turning forward again.
        return Kit.Field<Vector3>(p.transform, "m_LocalEuler").y;
    }

    private static bool Shown(Component root, string path)
    {
        // Uses activeInHierarchy, so a child counts as hidden when any parent is hidden, e.g.
        // camera/1 once camera is off.
        return root.transform.Find(path).gameObject.activeInHierarchy;
    }

    [Fact]
    public void F1_TheManagerRampsJumpsTurnsWalksShowsAndSwitchesGroups()
    {
        // The far layer drifts left on its own as time passes.
        HorizontalGroup g = Level8Scene.Group();
        float x = g.horizontal.far.position.x;
        Kit.Run(1f);
        Assert.True(g.horizontal.far.position.x < x);
        // The speed coefficient is zeroed and then ramped to 2 over 1 second, so it reads 2 after
        // 1.2 seconds.
        manager.SetCurGroupSpeedCoefficient(0f);
        manager.ChangeGroupMoveSpeedCoefficient(2f, 1f);
        Kit.Run(1.2f);
        Assert.Equal(2f, g.horizontal.speedCoefficient, 3);

        bool landed = false;
        // With Level8Scene's jumpHeight 2 and upTime and downTime of 0.3, the player is at y 2
        // after 0.3 seconds; by 0.7 seconds it is back at 0 and the landing callback has run.
        manager.PlayerJump(() => landed = true);
        Kit.Run(0.3f);
        Assert.Equal(2f, g.player.transform.position.y, 3);
        Kit.Run(0.4f);
        Assert.True(landed);
        Assert.Equal(0f, g.player.transform.position.y, 3);

        // Walking sets isWalk, turnback rotates the player to 180, and hiding the other player
        // hides the girl's boy animator object.
        manager.SetPlayerWalk(true);
        Assert.True(Walking(g.player));
        manager.ShowPlayerTurnback(true);
        Assert.Equal(180f, Turned(g.player));
        manager.ShowOtherPlayer(false);
        Assert.False(g.otherPlayer.animBoy.gameObject.activeSelf);

        // ChangeGroup(1) hides Group1, shows Group2 and makes it the current group.
        manager.ChangeGroup(1);
        Assert.False(g.gameObject.activeSelf);
        Assert.True(Level8Scene.Group().gameObject.activeSelf);
        Assert.Equal("Group2", Level8Scene.Group().name);
    }

    [Fact]
    public void F2_ChangeGroupTypesThePhoneFadesAndMovesToTheNextGroup()
    {
        // The icon1 button and the change effect start hidden, and showing the panel stops the
        // player.
        Kit.Prefab<UI_ChangeGroup>("popup/ChangeGroupPopup", p =>
        {
            p.finishStayTime = 1f;
            Kit.Add<Button>(p.transform, "icon1").gameObject.SetActive(false);
            Kit.Add<Image>(p.transform, "changeEffect").gameObject.SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_ChangeGroup);
        Kit.Run(0.1f);
        UI_ChangeGroup panel = Level8Scene.Panel<UI_ChangeGroup>();
        Assert.Equal(GAME_STATE.PLAYER_STOP, manager.gameState);
        // Tapping icon1 opens the Mobile phone that Level8Scene configures with maximumClick 0 and
        // thresholdTime 0.01; here one btn1 tap and one second type the whole message.
        Kit.Click(panel, "icon1");
        Kit.Run(0.1f);
        Transform mobile = UIManager.instance.root.Find("Mobile");
        Assert.True(mobile.gameObject.activeSelf);
        Kit.Click(mobile, "btn1");
        Kit.Run(1f);
        Assert.Equal("我准备出门了，你出发了吗？", mobile.Find("input").GetComponent<Text>().text);
        // Btn2 hides the phone after about a second and the change effect appears. A second later
        // the manager is on group index 1, and after the stay time the panel is gone and the
        // player runs.
        Kit.Click(mobile, "btn2");
        Kit.Run(1.1f);
        Assert.False(mobile.gameObject.activeSelf);
        Assert.True(Shown(panel, "changeEffect"));
        Kit.Run(1f);
        Assert.Equal(1, manager.curIndex);
        Kit.Run(1.2f);
        Assert.True(panel == null);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    [Fact]
    public void F3_AlarmClockGameThenTheDeskClockWakesTheBoyOutOfTheQuilt()
    {
        // Group1's farthest layer gets a hidden quilt and a visible boy-in-quilt, and the player
        // is hidden, so the panel's switch back can be checked.
        Transform bg = Kit.Path(Level8Scene.Group().horizontal.transform, "Farthest/bgFarthest8").transform;
        GameObject quilt = Kit.Path(bg, "quilt");
        quilt.SetActive(false);
        GameObject boyInQuilt = Kit.Path(bg, "boyinquilt");
        manager.ShowPlayer(false);
        // The desk with its clock and the root clock button both start hidden; Level8Scene.Game
        // supplies the mini-game.
        Kit.Prefab<UI_AlarmClock>("popup/AlarmClockPopup", p =>
        {
            p.finishStayTime = 0.5f;
            p.minigame = Level8Scene.Game(p.transform);
            Kit.Add<DG.Tweening.DOTweenAnimation>(p.transform, "desk/clock").autoPlay = false;
            Kit.Add<Button>(p.transform, "desk/clock");
            p.transform.Find("desk").gameObject.SetActive(false);
            Kit.Add<Button>(p.transform, "clock").gameObject.SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_AlarmClock);
        // The root clock is tapped after 3.1 seconds, and a won mini-game shows the desk. Its
        // clock closes the panel within 0.7 seconds, shows the player, swaps the boy-in-quilt for
        // the quilt and resumes the run.
        Kit.Run(3.1f);
        UI_AlarmClock panel = Level8Scene.Panel<UI_AlarmClock>();
        Kit.Click(panel, "clock");
        Level8Scene.Win((ProhibitArea)panel.minigame);
        Assert.True(Shown(panel, "desk"));
        Kit.Click(panel, "desk/clock");
        Kit.Run(0.7f);
        Assert.True(panel == null);
        Assert.True(Level8Scene.Group().player.animBoy.gameObject.activeSelf);
        Assert.False(boyInQuilt.activeSelf);
        Assert.True(quilt.activeSelf);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    private static void Pages(Transform panel, string path)
    {
        // The ScrollRect and the PageView share one object and one content with four pages named 0
        // to 3, so a drag on the scroll view changes the page.
        ScrollRect rect = Kit.Add<ScrollRect>(panel, path);
        PageView view = Kit.Add<PageView>(panel, path);
        rect.content = view.content = (RectTransform)Kit.Path(rect.transform, "content").transform;
        for (int i = 0; i < 4; i++)
        {
            Kit.Path(view.content, i.ToString());
        }
    }

    /// <summary>A swipe of the given number of pages to the left.</summary>
    private static void Swipe(Component panel, string path, int pages)
    {
        // Drags leftward from x 300 by 100 per page, e.g. two pages end at x 100, then waits 0.3
        // seconds for the page to settle.
        UnityHost.Drag(panel.transform.Find(path).gameObject, new Vector2(300f, 0f), new Vector2(300f - 100f * pages, 0f));
        Kit.Run(0.3f);
    }

    private static UI_ChangeCloth ChangeCloth()
    {
        // ClothIndex 2 with pantsIndex 1 is the winning outfit; the change area starts hidden
        // until btn is tapped.
        Kit.Prefab<UI_ChangeCloth>("popup/ChangeClothPopup", p =>
        {
            p.finishStayTime = 0.5f;
            p.clothIndex = 2;
            p.pantsIndex = 1;
            Kit.Add<Button>(p.transform, "btn");
            Pages(p.transform, "change/ScrollView1");
            Pages(p.transform, "change/ScrollView2");
            for (int i = 1; i <= 4; i++)
            {
                Kit.Path(p.transform, "change/emo/" + i);
            }
            p.transform.Find("change").gameObject.SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_ChangeCloth);
        Kit.Run(0.1f);
        UI_ChangeCloth panel = Level8Scene.Panel<UI_ChangeCloth>();
        Kit.Click(panel, "btn");
        Kit.Run(0.1f);
        return panel;
    }

    [Fact]
    public void F4_ChangeClothTheMatchingOutfitWinsAndTheBoyGoesOutWithTheGirl()
    {
        UI_ChangeCloth panel = ChangeCloth();
        // Cloth page 2 with pants still at 0 is neither a same-index pair nor 2 and 3, so emo 3
        // shows. Moving pants to page 1 makes the match, which shows emo 1, switches to the
        // boy-and-girl animator and closes the panel after the stay time.
        Swipe(panel, "change/ScrollView1", 2);
        Assert.True(Shown(panel, "change/emo/3"));
        Assert.False(Shown(panel, "change/emo/1"));
        Swipe(panel, "change/ScrollView2", 1);
        Assert.True(Shown(panel, "change/emo/1"));
        Assert.True(Level8Scene.Group().player.animBoyAndGirl.gameObject.activeSelf);
        Assert.False(Level8Scene.Group().player.animBoy.gameObject.activeSelf);
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    [Fact]
    public void F5_GirlMakeupFadesInFaceAndHairThenCloses()
    {
        // Two taps are allowed, the face image starts transparent, and the face area starts hidden
        // until btn is tapped.
        Kit.Prefab<UI_GirlMakeup>("popup/GirlMakeupPopup", p =>
        {
            p.finishStayTime = 0.5f;
            p.maxClickCount = 2;
            Kit.Add<Button>(p.transform, "btn");
            foreach (string b in new[] { "1", "hairarea1", "hairarea2", "hairarea3" })
            {
                Kit.Add<Button>(p.transform, "face/" + b);
            }
            Kit.Add<Image>(p.transform, "face/1").color = new Color(1f, 1f, 1f, 0f);
            Kit.Add<Image>(p.transform, "face/2").color = new Color(1f, 1f, 1f, 0f);
            p.transform.Find("face").gameObject.SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_GirlMakeup);
        Kit.Run(0.1f);
        UI_GirlMakeup panel = Level8Scene.Panel<UI_GirlMakeup>();
        Kit.Click(panel, "btn");
        // One tap on face/1 brings its alpha to 0.5. After a second tap and two hair-area taps,
        // face/1 and face/2 are both fully opaque and the panel closes.
        Kit.Click(panel, "face/1");
        Assert.Equal(0.5f, panel.transform.Find("face/1").GetComponent<Image>().color.a);
        Kit.Click(panel, "face/1");
        Kit.Click(panel, "face/hairarea1");
        Kit.Click(panel, "face/hairarea3");
        Assert.Equal(1f, panel.transform.Find("face/1").GetComponent<Image>().color.a);
        Assert.Equal(1f, panel.transform.Find("face/2").GetComponent<Image>().color.a);
        Kit.Run(0.7f);
        Assert.True(panel == null);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    /// <summary>Emotions other than the win: a same-index pair, the pair 2 and 3, anything else.</summary>
    [Theory]
    [InlineData(1, 1, "4")]
    [InlineData(2, 3, "2")]
    [InlineData(3, 0, "3")]
    public void ChangeClothShowsTheEmotionOfTheOutfit(int cloth, int pants, string emo)
    {
        // Pants are swiped before cloth. In each row only the expected emo child shows and the boy
        // alone stays visible, e.g. cloth 2 with pants 3 shows emo 2.
        UI_ChangeCloth panel = ChangeCloth();
        Swipe(panel, "change/ScrollView2", pants);
        Swipe(panel, "change/ScrollView1", cloth);
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal(emo == i.ToString(), Shown(panel, "change/emo/" + i));
        }
        Assert.True(Level8Scene.Group().player.animBoy.gameObject.activeSelf);
    }

    private static void PhoneFour()
    {
        // The phone-four popup has hidden mobile and smile children; F6 opens it too, as touching
        // the start node replaces it.
        Kit.Prefab<UI_OpenPhoneFour>("popup/OpenPhoneFourPopup", p =>
        {
            Kit.Path(p.transform, "mobile").SetActive(false);
            Kit.Path(p.transform, "smile").SetActive(false);
        });
    }

    [Fact]
    public void F13_OpenPhoneFourHangUpDropsThePhoneSmilesAndLetsThePlayerWalkOn()
    {
        PhoneFour();
        UIManager.instance.ShowUI(EnumPopupUI.UI_OpenPhoneFour);
        Kit.Run(0.1f);
        UI_OpenPhoneFour panel = Level8Scene.Panel<UI_OpenPhoneFour>();
        // Ring shows the mobile. Two taps on btnClsoe drop the phone to y -40 and show the smile,
        // while the player stays stopped.
        Kit.Click(panel.btnRing);
        Assert.True(Shown(panel, "mobile"));
        Kit.Click(panel.btnClsoe);
        Kit.Click(panel.btnClsoe);
        Kit.Run(1.3f);
        Assert.Equal(-40f, panel.transform.Find("mobile").position.y, 3);
        Assert.True(Shown(panel, "smile"));
        Assert.Equal(GAME_STATE.PLAYER_STOP, manager.gameState);
        // About a second later the player runs and walks. The smile hides 2 seconds after that,
        // but the panel itself stays open.
        Kit.Run(1f);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
        Assert.True(Walking(Level8Scene.Group().player));
        Kit.Run(2f);
        Assert.False(Shown(panel, "smile"));
        Assert.True(panel != null);
    }

    private static JumpMoveController Node(NodeType type, float endValue = 0f)
    {
        // Each node has a 2D collider, a duration of 0.5 and no exclusion. EndValue is the
        // coefficient the scroller reaches, 2 for SpeedUp and 1 for End.
        JumpMoveController node = Kit.Make<JumpMoveController>(type.ToString(), c =>
        {
            c.nodeType = type;
            c.endValue = endValue;
            c.duration = 0.5f;
            c.exclusion = null;
        });
        node.gameObject.AddComponent<BoxCollider2D>();
        return node;
    }

    [Fact]
    public void F6_JumpMoveNodesStartBlockPassSpeedUpAndEndTheRun()
    {
        JumpMoveController start = Node(NodeType.Start), block = Node(NodeType.Block), through = Node(NodeType.ThroughBlock);
        JumpMoveController block2 = Node(NodeType.Block), through2 = Node(NodeType.ThroughBlock);
        JumpMoveController speedUp = Node(NodeType.SpeedUp, 2f), end = Node(NodeType.End, 1f);
        // Each Block and its ThroughBlock name each other in exclusion. Touching block hides
        // through and disables block's own collider, and touching through2 disables block2's
        // collider.
        block.exclusion = through.gameObject;
        through.exclusion = block.gameObject;
        block2.exclusion = through2.gameObject;
        through2.exclusion = block2.gameObject;
        PhoneFour();
        Kit.Prefab<UI_JumpMove>("popup/JumpMovePopup", p =>
        {
            p.firstSpeedCoefficient = 1f;
            p.firstChangeDuration = 0.5f;
            Kit.Path(p.transform, "txt");
            Kit.Add<Button>(p.transform, "img");
            Kit.Path(p.transform, "imgSuccess").SetActive(false);
            Kit.Path(p.transform, "imgFail").SetActive(false);
        });
        Scroller scroller = Level8Scene.Group().horizontal;
        UIManager.instance.ShowUI(EnumPopupUI.UI_OpenPhoneFour);
        Kit.Run(0.1f);
        // Touching Start replaces the phone-four panel with the jump-move panel, hides the start
        // node, zeroes scrolling and stops the player.
        Level8Scene.Touch(start);
        Kit.Run(0.2f);
        Assert.True(Level8Scene.Panel<UI_OpenPhoneFour>() == null);
        UI_JumpMove panel = Level8Scene.Panel<UI_JumpMove>();
        Assert.False(start.gameObject.activeSelf);
        Assert.Equal(0f, scroller.speedCoefficient);
        Assert.Equal(GAME_STATE.PLAYER_STOP, manager.gameState);

        // Tapping img hides the hint text and sets the player running; firstSpeedCoefficient 1
        // over firstChangeDuration 0.5 brings the scroller to 1 by 1.4 seconds.
        Kit.Click(panel, "img");
        Assert.False(Shown(panel, "txt"));
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
        Kit.Run(0.7f);
        Kit.Run(0.7f);
        Assert.Equal(1f, scroller.speedCoefficient, 3);

        // A block zeroes scrolling, stops walking and shows the fail image; a tap on img and 1.4
        // seconds clear it and restore speed 1.
        Level8Scene.Touch(block);
        Assert.Equal(0f, scroller.speedCoefficient);
        Assert.False(Walking(Level8Scene.Group().player));
        Assert.True(Shown(panel, "imgFail"));
        Assert.False(through.gameObject.activeSelf);
        Assert.False(block.GetComponent<BoxCollider2D>().enabled);
        Kit.Click(panel, "img");
        Kit.Run(1.4f);
        Assert.False(Shown(panel, "imgFail"));
        Assert.Equal(1f, scroller.speedCoefficient, 3);

        // Through2 shows the success image within 0.6 seconds. SpeedUp then ramps to 2, and End
        // returns the coefficient to 1, closes the panel and leaves the player running.
        Level8Scene.Touch(through2);
        Assert.False(block2.GetComponent<BoxCollider2D>().enabled);
        Kit.Run(0.6f);
        Assert.True(Shown(panel, "imgSuccess"));
        Level8Scene.Touch(speedUp);
        Kit.Run(0.6f);
        Assert.Equal(2f, scroller.speedCoefficient, 3);
        Level8Scene.Touch(end);
        Kit.Run(0.6f);
        Assert.Equal(1f, scroller.speedCoefficient, 3);
        Assert.True(panel == null);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    [Fact]
    public void F7_DragCarClearsTheCarsInOrderPlaysTheGameAndMeetsTheGirl()
    {
        // The girl, notice and girl talk start hidden, the boy animator starts disabled, and both
        // cars sit at x 0.
        Kit.Prefab<UI_DragCar>("popup/DragCarPopup", p =>
        {
            p.finishStayTime = 0.5f;
            p.minigame = Level8Scene.Game(p.transform);
            Kit.Add<Animator>(p.transform, "bgcar/boy").enabled = false;
            foreach (string hidden in new[] { "bgcar/girl", "bgcar/notice", "bgcar/girltalk" })
            {
                Kit.Path(p.transform, hidden).SetActive(false);
            }
            Kit.Path(p.transform, "bgcar/car/1");
            Kit.Path(p.transform, "bgcar/car/2");
            Kit.Add<Button>(p.transform, "chat").gameObject.SetActive(false);
        });
        manager.ShowOtherPlayer(false);
        UIManager.instance.ShowUI(EnumPopupUI.UI_DragCar);
        Kit.Run(0.1f);
        UI_DragCar panel = Level8Scene.Panel<UI_DragCar>();
        // Car 2 tapped before car 1 stays at x 0; car 1 slides to -800, and car 2 then slides to
        // 800 and shows the notice for 2 seconds.
        Kit.Click(panel, "bgcar/car/2");
        Kit.Click(panel, "bgcar/car/1");
        Kit.Run(1.1f);
        Assert.Equal(-800f, panel.transform.Find("bgcar/car/1").localPosition.x);
        Assert.Equal(0f, panel.transform.Find("bgcar/car/2").localPosition.x);
        Kit.Click(panel, "bgcar/car/2");
        Kit.Run(1.1f);
        Assert.Equal(800f, panel.transform.Find("bgcar/car/2").localPosition.x);
        Assert.True(Shown(panel, "bgcar/notice"));
        Kit.Run(2f);
        Assert.False(Shown(panel, "bgcar/notice"));
        // A won mini-game hides itself, enables the boy animator and shows the girl in the group.
        // The panel's girl appears after 1.5 seconds, bgcar hides 2.5 seconds later, and chat
        // closes the panel.
        Level8Scene.Win((ProhibitArea)panel.minigame);
        Assert.False(panel.minigame.gameObject.activeSelf);
        Assert.True(panel.transform.Find("bgcar/boy").GetComponent<Animator>().enabled);
        Assert.True(Level8Scene.Group().otherPlayer.animBoy.gameObject.activeSelf);
        Kit.Run(1.5f);
        Assert.True(Shown(panel, "bgcar/girl"));
        Kit.Run(2.5f);
        Assert.False(Shown(panel, "bgcar"));
        Kit.Click(panel, "chat");
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    private static LineupController Queue(int people, float headMoveTime, List<string> boyTalk, List<string> girlTalk)
    {
        // Places the people at x 0, -2, -4 and so on, with the minimum and maximum wait set equal;
        // headMoveTime is the parameter F8 and the lone queue vary.
        Kit.Prefab<UI_Lineup>("popup/LineupPopup", p =>
        {
            p.finishStayTime = 0.5f;
            Kit.Add<Text>(p.transform, "boytalk/Text").transform.parent.gameObject.SetActive(false);
            Kit.Add<Text>(p.transform, "girltalk/Text").transform.parent.gameObject.SetActive(false);
            Kit.Add<Button>(p.transform, "bg");
        });
        LineupController queue = Kit.Make<LineupController>("queue", q =>
        {
            q.headMoveTime = headMoveTime;
            q.middleMoveTime = 1f;
            q.minWaitTime = q.maxWaitTime = 1;
            q.boyTalkFirst = true;
            q.boyTalk = boyTalk;
            q.girlTalk = girlTalk;
            for (int i = 0; i < people; i++)
            {
                Transform person = Kit.Add<Animator>(q.transform, "person" + i).transform;
                person.position = new Vector3(-2f * i, 0f, 0f);
                q.spriteGroup.Add(person);
            }
        });
        Kit.Run(0.1f);
        return queue;
    }

    [Fact]
    public void F8_LineupTheQueueMovesUpWhileTheyTalkAndTheLastToFinishCloses()
    {
        LineupController queue = Queue(3, 1f, new List<string> { "boy1", "boy2", "boy3" }, new List<string> { "girl1" });
        List<Transform> people = new List<Transform>(queue.spriteGroup);
        // After 1.1 seconds the first person is gone. A second later the second has reached x 0
        // and the boy speaks first, as boyTalkFirst is set.
        Level8Scene.Touch(queue);
        Kit.Run(1.1f);
        Assert.False(people[0].gameObject.activeSelf);
        UI_Lineup panel = Level8Scene.Panel<UI_Lineup>();
        Kit.Run(1f);
        Assert.Equal(0f, people[1].position.x, 3);
        Assert.Equal("boy1", panel.transform.Find("boytalk/Text").GetComponent<Text>().text);
        Assert.True(Shown(panel, "boytalk"));
        // Three seconds on, the third stands at -2 and the queue object is inactive. Taps on bg
        // then alternate girl and boy lines, and the third boy line is the last, so the panel
        // closes without a further tap.
        Kit.Run(3f);
        Assert.Equal(-2f, people[2].position.x, 3);
        Assert.False(queue.gameObject.activeSelf);
        Kit.Click(panel, "bg");
        Assert.Equal("girl1", panel.transform.Find("girltalk/Text").GetComponent<Text>().text);
        Assert.False(Shown(panel, "boytalk"));
        Kit.Run(3f);
        Kit.Click(panel, "bg");
        Assert.Equal("boy2", panel.transform.Find("boytalk/Text").GetComponent<Text>().text);
        Kit.Run(3f);
        Kit.Click(panel, "bg");
        Assert.Equal("boy3", panel.transform.Find("boytalk/Text").GetComponent<Text>().text);
        Kit.Run(0.7f);
        Assert.True(panel == null);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    [Fact]
    public void ALoneQueueThatEndsAfterTheTalkClosesTheLineup()
    {
        // A single person with headMoveTime 4: the boy's line is up by 2.2 seconds, and 2 seconds
        // later the queue is inactive and the panel has closed with no tap.
        LineupController queue = Queue(1, 4f, new List<string> { "boy1" }, new List<string>());
        Level8Scene.Touch(queue);
        Kit.Run(2.2f);
        UI_Lineup panel = Level8Scene.Panel<UI_Lineup>();
        Assert.Equal("boy1", panel.transform.Find("boytalk/Text").GetComponent<Text>().text);
        Kit.Run(2f);
        Assert.False(queue.gameObject.activeSelf);
        Assert.True(panel == null);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    [Fact]
    public void F9_LineupGameALostGameRestartsAndAWinOpensTheChat()
    {
        // Level8Scene's bar starts at 50 and creeps left 10 a second to lose at 10, so untouched
        // it loses in about 4 seconds; 5.2 seconds after btn, the restart view shows and the game
        // is hidden.
        Kit.Prefab<UI_LineupGame>("popup/LineupGamePopup", p =>
        {
            p.finishStayTime = 0.5f;
            p.minigame = Level8Scene.Game(p.transform);
            Kit.Path(p.transform, "chat/boytalk").SetActive(false);
            Kit.Path(p.transform, "chat/girltalk");
            Kit.Add<Button>(p.transform, "chat").gameObject.SetActive(false);
            Kit.Add<Button>(p.transform, "btn");
            Kit.Add<Button>(p.transform, "restart/btn").transform.parent.gameObject.SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_LineupGame);
        Kit.Run(0.1f);
        UI_LineupGame panel = Level8Scene.Panel<UI_LineupGame>();
        Kit.Click(panel, "btn");
        Kit.Run(5.2f);
        Assert.True(Shown(panel, "restart"));
        Assert.False(panel.minigame.gameObject.activeSelf);
        // Restart hides its view and reopens the game. A win opens chat; the first chat tap hides
        // the boy's talk, and a tap 3 seconds later shows it again before the panel closes.
        Kit.Click(panel, "restart/btn");
        Assert.False(Shown(panel, "restart"));
        Assert.True(panel.minigame.gameObject.activeSelf);
        Kit.Run(0.5f);
        Level8Scene.Win((ProhibitArea)panel.minigame);
        Assert.False(Shown(panel, "restart"));
        Assert.True(Shown(panel, "chat"));
        Kit.Click(panel, "chat");
        Assert.False(Shown(panel, "chat/boytalk"));
        Kit.Run(3f);
        Kit.Click(panel, "chat");
        Assert.True(Shown(panel, "chat/boytalk"));
        Kit.Run(0.7f);
        Assert.True(panel == null);
    }

    [Fact]
    public void F10_LineupCameraTheWriterTalksThenThreeShotsFlashThroughThePhotos()
    {
        // Both flash tweens last 0.2 seconds and start hidden; photo 1 is the only photo on, and
        // the camera group starts hidden.
        Kit.Prefab<UI_LineupCamera>("popup/LineupCameraPopup", p =>
        {
            p.finishStayTime = 0.5f;
            foreach (string flash in new[] { "flash1to0", "flash0to1" })
            {
                DG.Tweening.DOTweenAnimation anim = Kit.Add<DG.Tweening.DOTweenAnimation>(p.transform, flash);
                anim.autoPlay = false;
                anim.duration = 0.2f;
                anim.gameObject.SetActive(false);
            }
            Kit.Add<Button>(p.transform, "camera/btn");
            Kit.Path(p.transform, "camera/1");
            Kit.Path(p.transform, "camera/2").SetActive(false);
            Kit.Path(p.transform, "camera/3").SetActive(false);
            p.transform.Find("camera").gameObject.SetActive(false);
            Kit.Add<Text>(p.transform, "boytalk/Text").transform.parent.gameObject.SetActive(false);
            Kit.Path(p.transform, "writertalk").SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_LineupCamera);
        // By 3.1 seconds the boy's text is set and the writer's talk shows; 4 seconds later the
        // writer is gone and the camera shows photo 1.
        Kit.Run(3.1f);
        UI_LineupCamera panel = Level8Scene.Panel<UI_LineupCamera>();
        Assert.Equal("。。。", panel.transform.Find("boytalk/Text").GetComponent<Text>().text);
        Assert.True(Shown(panel, "writertalk"));
        Kit.Run(4f);
        Assert.False(Shown(panel, "writertalk"));
        Assert.True(Shown(panel, "camera/1"));
        // Each shutter tap shows flash1to0; 0.3 seconds later flash0to1 and the next photo show
        // instead. The third tap hides the camera, and the panel closes after the stay time.
        Kit.Click(panel, "camera/btn");
        Assert.True(Shown(panel, "flash1to0"));
        Kit.Run(0.3f);
        Assert.False(Shown(panel, "flash1to0"));
        Assert.True(Shown(panel, "flash0to1"));
        Assert.True(Shown(panel, "camera/2"));
        Assert.False(Shown(panel, "camera/1"));
        Kit.Click(panel, "camera/btn");
        Kit.Run(0.3f);
        Assert.True(Shown(panel, "camera/3"));
        Kit.Click(panel, "camera/btn");
        Kit.Run(0.3f);
        Assert.False(Shown(panel, "camera"));
        Kit.Run(0.5f);
        Assert.True(panel == null);
    }

    [Fact]
    public void F11_PersuadeWriteFictionTalksThroughTheBlackScreenAndTheGameToTheNextGroup()
    {
        // Starts on group index 2, whose middle layer gets a hidden sit object; opening the panel
        // shows sit and hides the player.
        manager.ChangeGroup(2);
        GameObject sit = Kit.Path(Level8Scene.Group().horizontal.transform, "Middle/bgMiddle8/sit");
        sit.SetActive(false);
        Kit.Prefab<UI_PersuadeWriteFiction>("popup/PersuadeWriteFictionPopup", p =>
        {
            p.finishStayTime = 0.5f;
            p.minigame = Level8Scene.Game(p.transform);
            Kit.Add<Button>(p.transform, "bg");
            for (int i = 1; i <= 6; i++)
            {
                Kit.Add<Text>(p.transform, "girltalk" + i + "/Text").transform.parent.gameObject.SetActive(false);
                Kit.Add<Text>(p.transform, "boytalk" + i + "/Text").transform.parent.gameObject.SetActive(false);
            }
            // Black carries two tweens told apart by the ids 1 and 2, and it starts hidden.
            Kit.Add<DG.Tweening.DOTweenAnimation>(p.transform, "black").id = "1";
            p.transform.Find("black").gameObject.AddComponent<DG.Tweening.DOTweenAnimation>().id = "2";
            p.transform.Find("black").gameObject.SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_PersuadeWriteFiction);
        Kit.Run(0.1f);
        UI_PersuadeWriteFiction panel = Level8Scene.Panel<UI_PersuadeWriteFiction>();
        Assert.True(sit.activeSelf);
        Assert.False(Level8Scene.Group().player.animBoy.gameObject.activeSelf);
        Kit.Run(6f);
        Assert.True(Shown(panel, "girltalk1"));
        for (int i = 1; i <= 6; i++)
        {
            Kit.Click(panel, "bg");
            Kit.Run(3.1f);
        }
        Assert.True(Shown(panel, "girltalk4"));
        Kit.Click(panel, "bg");
        Assert.True(Shown(panel, "black"));
        Kit.Run(1f);
        Kit.Click(panel, "bg");
        Kit.Run(2.1f);
        Assert.False(Shown(panel, "black"));
        Assert.True(Shown(panel, "girltalk5"));
        Assert.False(Shown(panel, "boytalk4"));
        for (int i = 8; i <= 10; i++)
        {
            Kit.Run(3.1f);
            Kit.Click(panel, "bg");
        }
        Assert.True(panel.minigame.gameObject.activeSelf);
        Level8Scene.Win((ProhibitArea)panel.minigame);
        Assert.True(Shown(panel, "boytalk5"));
        Kit.Run(2f);
        Kit.Click(panel, "bg");
        Assert.True(Shown(panel, "black"));
        Kit.Run(1.7f);
        Assert.True(panel == null);
        Assert.Equal(3, manager.curIndex);
    }

    [Fact]
    public void F12_SendTxtToBoyRingPhoneImageThenTheBoyTurnsAndTurnsBack()
    {
        Kit.Prefab<UI_SendTxtToBoy>("popup/SendTxtToBoyPopup", p =>
        {
            p.finishStayTime = 0.5f;
            Kit.Add<Button>(p.transform, "ring");
            Kit.Add<Button>(p.transform, "phone").gameObject.SetActive(false);
            Kit.Path(p.transform, "phone/txt");
            Kit.Path(p.transform, "phone/img").SetActive(false);
            Kit.Path(p.transform, "boytalk").SetActive(false);
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_SendTxtToBoy);
        Kit.Run(0.1f);
        UI_SendTxtToBoy panel = Level8Scene.Panel<UI_SendTxtToBoy>();
        // Ring hides itself and the first phone tap swaps the text for the image. The second hides
        // the phone, shows the boy's line and turns him to 180; he is at 360 after 3.1 seconds,
        // and the panel closes half a second later.
        Kit.Click(panel, "ring");
        Assert.False(Shown(panel, "ring"));
        Kit.Click(panel, "phone");
        Assert.True(Shown(panel, "phone/img"));
        Assert.False(Shown(panel, "phone/txt"));
        Kit.Click(panel, "phone");
        Assert.False(Shown(panel, "phone"));
        Assert.True(Shown(panel, "boytalk"));
        PlayerController boy = Level8Scene.Group().player;
        Assert.Equal(180f, Turned(boy));
        Kit.Run(3.1f);
        Assert.Equal(360f, Turned(boy));
        Kit.Run(0.5f);
        Assert.True(panel == null);
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }

    [Fact]
    public void F14_SperateInStreetPlaysItsTimedPartingAndTheCameraFollowsTheBoy()
    {
        PlayerController boy = Level8Scene.Group().player, girl = Level8Scene.Group().otherPlayer;
        // With isTrueMoving and a speed of 1, the boy moves in x while walking, which the x above
        // 0 check below expects.
        boy.isTrueMoving = true;
        boy.trueMovingSpeed = 1f;
        Kit.Prefab<UI_SperateInStreet>("popup/SperateInStreetPopup", p =>
        {
            p.boyTalkStartShowTime1 = 0.5f; p.boyTalkShowDuration1 = 1f;
            p.girlTalkStartShowTime1 = 1.5f; p.girlTalkShowDuration1 = 1f;
            p.boyTurnbackTime1 = p.boyWalkTime1 = p.girlTurnbackTime1 = p.girlWalkTime1 = 2.5f;
            p.boyTurnbackTime2 = p.boyStopTime1 = p.girlTurnbackTime2 = p.girlStopTime1 = 3.5f;
            p.boyTalkStartShowTime2 = 3.5f; p.boyTalkShowDuration2 = 1f;
            p.boyTurnbackTime3 = p.boyWalkTime2 = p.girlTurnbackTime3 = p.girlWalkTime2 = 4.5f;
            p.girlTalkStartShowTime2 = 4f; p.girlTalkShowDuration2 = 0.5f;
            p.boyTalkStartShowTime3 = 5f; p.boyTalkShowDuration3 = 1f;
            p.boyStopTime2 = p.cameraMoveToStartTime = 6f;
            p.cameraMoveToDuration = 1f;
            p.finishStayTime = 0.5f;
            foreach (string talk in new[] { "boytalk1", "boytalk2", "boytalk3", "girltalk1", "girltalk2" })
            {
                Kit.Path(p.transform, talk).SetActive(false);
            }
        });
        UIManager.instance.ShowUI(EnumPopupUI.UI_SperateInStreet);
        Kit.Run(0.7f);
        UI_SperateInStreet panel = Level8Scene.Panel<UI_SperateInStreet>();
        Assert.True(Shown(panel, "boytalk1"));
        Assert.False(Walking(boy));
        // At 2.9 seconds both walk and the boy faces 180 with animator speed 0.5, having moved
        // right; at 3.9 seconds both have stopped and he faces 360.
        Kit.Run(2.2f);
        Assert.False(Shown(panel, "boytalk1"));
        Assert.True(Walking(boy) && Walking(girl));
        Assert.Equal(180f, Turned(boy));
        Assert.Equal(0.5f, boy.animBoy.speed);
        Assert.True(boy.transform.position.x > 0f);
        Kit.Run(1f);
        Assert.False(Walking(boy) || Walking(girl));
        Assert.Equal(360f, Turned(boy));
        // At 6.9 seconds the boy has stopped while the girl walks. By 7.1 seconds the camera's x
        // matches the boy's and the girl has stopped, and once the panel closes both walk again.
        Kit.Run(3f);
        Assert.False(Walking(boy));
        Assert.True(Walking(girl));
        float x = boy.transform.position.x;
        Kit.Run(0.2f);
        Assert.Equal(x, Camera.main.transform.position.x, 3);
        Assert.False(Walking(girl));
        Kit.Run(0.5f);
        Assert.True(panel == null);
        Assert.True(Walking(boy) && Walking(girl));
    }

    [Fact]
    public void F15_AskCoffeeTheBoyTurnsToAskAndTurnsBackOnce()
    {
        Kit.Prefab<UI_AskCoffee>("popup/AskCoffeePopup", p =>
        {
            p.finishStayTime = 0.5f;
            Kit.Add<Button>(p.transform, "bg");
            Kit.Path(p.transform, "boytalk");
            Kit.Path(p.transform, "girltalk").SetActive(false);
        });
        // The item group lists the ask-coffee popup and holds one item with index 1; touching the
        // item hides it and opens that popup with the boy turned to 180.
        ItemController item = Kit.Add<ItemController>(Kit.Make<ItemGroup>("items", g => g.groupUI.Add(EnumPopupUI.UI_AskCoffee)).transform, "item");
        item.index = 1;
        Kit.Run(0.1f);
        Level8Scene.Touch(item);
        Kit.Run(0.1f);
        Assert.False(item.gameObject.activeSelf);
        UI_AskCoffee panel = Level8Scene.Panel<UI_AskCoffee>();
        PlayerController boy = Level8Scene.Group().player;
        Assert.Equal(180f, Turned(boy));
        // The first bg tap shows the girl's reply. The second hides both lines and turns the boy
        // to 360, and the third closes the panel, after which he is still at 360.
        Kit.Click(panel, "bg");
        Assert.True(Shown(panel, "girltalk"));
        Kit.Click(panel, "bg");
        Assert.False(Shown(panel, "girltalk") || Shown(panel, "boytalk"));
        Assert.Equal(360f, Turned(boy));
        Kit.Click(panel, "bg");
        Kit.Run(0.7f);
        Assert.True(panel == null);
        Assert.Equal(360f, Turned(boy));
        Assert.Equal(GAME_STATE.PLAYER_RUN, manager.gameState);
    }
}
