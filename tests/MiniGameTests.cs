/*
 * Runs each mini-game the way its host panel does and plays it through its own buttons and timers
 * to a win or a loss. Play starts a game and wires its gameover callback into the shared results
 * list. Ends then checks when the result arrives and that the game has been hidden. Each test
 * builds its game with Kit.Make, sets fields and child objects by path, and advances time with
 * Kit.Run. Taps go through Kit.Click, and the UI state is checked between steps.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// E1-E9: each mini-game run as its host panel runs it (OnInit, RegisterGameover, OnStart), played
/// through its own input to its end; the host gets the result after the 1 s wait and disposes it.
/// </summary>
public class MiniGameTests : GameTest
{
    /// <summary>
    /// Every result reported through the gameover callback, in order of arrival. xUnit makes a
    /// fresh instance per test, so each test starts with it empty, and Assert.Empty checks that no
    /// result has arrived early.
    /// </summary>
    private readonly List<bool> results = new List<bool>();

    /// <summary>The host panel's part: the game shows on OnStart; the result is kept, then the game disposed (UI_AlarmClock keeps it).</summary>
    private T Play<T>(T game, bool dispose = true) where T : MiniGameBase
    {
        // The game is hidden before OnInit, so the check after OnStart shows that starting the
        // game, not building it, makes it visible.
        game.gameObject.SetActive(false);
        game.OnInit();
        // The result is recorded before OnDispose runs. With dispose false the game outlives its
        // end, as an alarm-clock host keeps it.
        game.RegisterGameover(r => { results.Add(r); if (dispose) { game.OnDispose(); } });
        game.OnStart();
        Assert.True(game.gameObject.activeSelf);
        return game;
    }

    /// <summary>Just won or lost: the result reaches the host after the 1 s wait, which hides the game.</summary>
    private void Ends(MiniGameBase game, params bool[] expected)
    {
        // After 0.75 s only the earlier results may be present. With Ends(game, false, true),
        // results must still be exactly [false] at this point.
        Kit.Run(0.75f);
        Assert.Equal(expected.Take(expected.Length - 1), results);
        // By 1.1 s in total the last result must have arrived. Together the two checks bracket the
        // host's 1 s wait.
        Kit.Run(0.35f);
        Assert.Equal(expected, results);
        Assert.False(game.gameObject.activeSelf);
    }

    private static RectTransform Rect(Component root, string path, float x, float width, float y = 0, float height = 0)
    {
        // Sets position and size on the object at path; height and y default to 0 for the
        // one-dimensional games.
        RectTransform r = Kit.Path(root.transform, path).GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        r.sizeDelta = new Vector2(width, height);
        return r;
    }

    private static GameObject Hidden(Component root, string path)
    {
        GameObject go = Kit.Path(root.transform, path);
        go.SetActive(false);
        return go;
    }

    private static void Tip(Text leftTimeTips)
    {
        // The left-time text gets a tween with id "1" that does not play by itself, for the games
        // that drive leftTimeTips.
        DOTweenAnimation tween = leftTimeTips.gameObject.AddComponent<DOTweenAnimation>();
        tween.id = "1";
        tween.autoPlay = false;
    }

    [Fact]
    public void PictureFocusWinsWhenTheSliderHoldsThePicturesAligned()
    {
        PictureFocus game = Play(Kit.Make<PictureFocus>("focus", g =>
        {
            g.horizontalMinShift = g.verticalMinShift = -100;
            g.horizontalMaxShift = g.verticalMaxShift = 100;
            g.validRange = 10;
            g.validTime = 1;
            Kit.Add<Slider>(g.transform, "Slider");
            Hidden(g, "smile");
        }, "group/img2", "group/img3"));
        Slider slider = game.transform.Find("Slider").GetComponent<Slider>();
        GameObject smile = game.transform.Find("smile").gameObject;

        // With shifts from -100 to 100, slider 0.52 puts img2 at -100 + 200 * 0.52 = 4, inside
        // validRange 10.
        slider.value = 0.52f;
        Assert.Equal(4f, game.transform.Find("group/img2").GetComponent<RectTransform>().anchoredPosition.x, 3);
        Kit.Run(0.8f);
        // Moving to 0.8 (img2 at 60) leaves the range and comes back. The 0.9 s check below shows
        // the held time starts over, since 0.8 + 0.9 would already pass validTime 1.
        slider.value = 0.8f;
        slider.value = 0.52f;
        Kit.Run(0.9f);
        Assert.False(smile.activeSelf);
        // 1.1 s held without a break passes validTime. The smile shows and the slider stops taking
        // input.
        Kit.Run(0.2f);
        Assert.True(smile.activeSelf);
        Assert.False(slider.interactable);
        Ends(game, true);
    }

    private static ProhibitArea Prohibit(params float[] speeds)
    {
        return Kit.Make<ProhibitArea>("prohibit", g =>
        {
            // One bar per speed. Each bar starts at x 150 inside the 300-wide bg, with a clickable
            // child and an animator holding an idle clip and a 0.2 s "g" clip.
            g.areaSpeed = new List<float>(speeds);
            g.redeuceWidth = 50;
            Rect(g, "bg", 0, 300);
            Rect(g, "diearea", 0, 50);
            Rect(g, "bornarea", 0, 50);
            for (int i = 1; i <= speeds.Length; i++)
            {
                Rect(g, "grow/item" + i, 150, 20);
                Kit.Add<Animator>(g.transform, "grow/item" + i).runtimeAnimatorController =
                    new RuntimeAnimatorController(new AnimationClip("idle", 1f), new AnimationClip("g", 0.2f));
                Kit.Add<Button>(g.transform, "grow/item" + i + "/click");
            }
        });
    }

    private static float X(ProhibitArea game, int item)
    {
        return game.transform.Find("grow/item" + item).GetComponent<RectTransform>().anchoredPosition.x;
    }

    /// <summary>Three taps push a bar 150 back, toward the born area (x 250 up).</summary>
    private static void Push(ProhibitArea game, int item)
    {
        for (int n = 0; n < 3; n++)
        {
            Kit.Click(game, "grow/item" + item + "/click");
        }
        // The third tap must leave the bar playing "g".
        Assert.Equal("g", game.transform.Find("grow/item" + item).GetComponent<Animator>().currentState);
        // The short run lets the pushed bar settle before the next step.
        Kit.Run(0.05f);
    }

    [Fact]
    public void ProhibitAreaWinsWhenEveryBarIsPushedBack()
    {
        ProhibitArea game = Play(Prohibit(30, 60));
        // After 0.5 s both bars have moved toward the die area but neither has reached it.
        Kit.Run(0.5f);
        Push(game, 1);
        // One bar pushed back is not enough; the game waits for the second.
        Assert.Empty(results);
        Push(game, 2);
        Ends(game, true);
    }

    /// <summary>
    /// Two bars reach the die area in the same frame: one loss, taps are then dead; the restart
    /// button of UI_LineupGame calls OnStart alone on the disposed game, which plays again to a win.
    /// </summary>
    [Fact]
    public void ProhibitAreaLosesWhenABarReachesTheDieAreaAndRestarts()
    {
        ProhibitArea game = Play(Prohibit(30, 30));
        // At 30 a second from x 150, a bar is at 54 after 3.2 s, so no result has come yet.
        Kit.Run(3.2f);
        Assert.Empty(results);
        Kit.Run(0.2f);
        // At 3.4 s the bar is at 150 - 102 = 48, which matches the x <= 50 check.
        float x = X(game, 1);
        Assert.True(x <= 50);
        // After the loss a tap no longer moves the bar.
        Kit.Click(game, "grow/item1/click");
        Assert.Equal(x, X(game, 1));
        Ends(game, false);

        // Only OnStart is called here, as the restart button does. The game must show itself again
        // and put bar 1 back at x 150.
        game.OnStart();
        Assert.True(game.gameObject.activeSelf);
        Assert.Equal(150, X(game, 1));
        Kit.Run(0.5f);
        Push(game, 1);
        Push(game, 2);
        // The earlier loss stays first in results, then the new win follows.
        Ends(game, false, true);
    }

    [Fact]
    public void ProhibitAreaReportsOneResultToAHostThatKeepsTheGame()
    {
        ProhibitArea game = Play(Prohibit(30, 30), false);
        // Five seconds lets both bars run well past the die area. Only one loss may be reported.
        Kit.Run(5f);
        Assert.Equal(new[] { false }, results);
    }

    private static QuickTimeEvent Qte(float perfectTime)
    {
        return Kit.Make<QuickTimeEvent>("qte", g =>
        {
            g.hitCD = 2;
            g.roundTime = 2;
            g.missEffectLenght = 0.3f;
            g.perfectTime = perfectTime;
            Tip(g.leftTimeTips);
            g.perfectIcon.SetActive(false);
            Rect(g, "slider", 0, 400);
            // The two areas sit at -100 and 100, each 40 wide, on a slider 400 wide.
            g.areaGroup = new List<Transform> { Rect(g, "slider/area1", -100, 40), Rect(g, "slider/area2", 100, 40) };
            Hidden(g, "slider/area1/areahit");
            Hidden(g, "slider/miss");
        }, "slider/handle", "bg");
    }

    /// <summary>The handle runs from -200 to 200 in 2 s: at 0.5 s over area1, at 1.5 s over area2.</summary>
    [Theory]
    [InlineData(10f, true)]
    [InlineData(1f, false)]
    public void QuickTimeEventWinsWhenEveryAreaIsHitInTime(float perfectTime, bool perfect)
    {
        QuickTimeEvent game = Play(Qte(perfectTime));
        // After 0.5 s the handle is at -100, over area1, so the tap marks it hit.
        Kit.Run(0.5f);
        Kit.Click(game, "bg");
        Assert.True(game.transform.Find("slider/area1/areahit").gameObject.activeSelf);
        // At 1.5 s the handle is over area2 and every area is hit. With perfectTime 1 the 1.5 s
        // taken is too long: no perfect icon is shown and the result is a loss.
        Kit.Run(1f);
        Kit.Click(game, "bg");
        Assert.Equal(perfect, game.perfectIcon.activeSelf);
        Ends(game, perfect);
    }

    [Fact]
    public void QuickTimeEventMissCancelsTheOldestHit()
    {
        QuickTimeEvent game = Play(Qte(10));
        Kit.Run(0.5f);
        Kit.Click(game, "bg");
        // At 1.0 s the handle is at 0, between the areas. The tap shows the miss mark and clears
        // area1's hit.
        Kit.Run(0.5f);
        Kit.Click(game, "bg");
        Assert.True(game.transform.Find("slider/miss").gameObject.activeSelf);
        Assert.False(game.transform.Find("slider/area1/areahit").gameObject.activeSelf);
        // Area2 is hit at 1.5 s, but with area1 cleared no result follows in the next 2 s. The
        // miss mark, 0.3 s long, has gone by then.
        Kit.Run(0.5f);
        Kit.Click(game, "bg");
        Kit.Run(2f);
        Assert.Empty(results);
        Assert.False(game.transform.Find("slider/miss").gameObject.activeSelf);
    }

    /// <summary>Notes start at y 0 and fall 10 a frame; the hit window is -240..-200, a note leaves at -300.</summary>
    private static RhythmArea Rhythm(float interval)
    {
        return Kit.Make<RhythmArea>("rhythm", g =>
        {
            // Two successful taps fill the score. Every success or fail value is 1, so each step
            // moves it by one.
            g.successValue = 2;
            g.leftClickSuccessValue = g.rightClickSuccessValue = 1;
            g.leftClickFailValue = g.rightClickFailValue = 1;
            g.leftDownFailValue = g.rightDownFailValue = 1;
            g.leftSpeed = g.rightSpeed = 10;
            // Equal min and max times make notes spawn at a fixed interval in both lanes.
            g.leftMinTime = g.leftMaxTime = g.rightMinTime = g.rightMaxTime = interval;
            foreach (string a in new[] { "area1", "area2" })
            {
                // Each lane is 300 tall. Its perfect window is placed at y -200 and 60 tall, and a
                // hidden item at y 0 serves as the note template.
                Rect(g, a, 0, 100, 0, 300);
                Rect(g, a + "/perfect", 0, 100, -200, 60);
                Rect(g, a + "/group/item", 0, 100, 0, 20).gameObject.SetActive(false);
                Hidden(g, a + "/perfect/effect");
            }
            Kit.Add<Slider>(g.transform, "Slider");
            Kit.Add<Button>(g.transform, "Button1");
            Kit.Add<Button>(g.transform, "Button2");
        });
    }

    private static List<float> Notes(RhythmArea game)
    {
        Transform group = game.transform.Find("area1/group");
        List<float> ys = new List<float>();
        // Only active children count as notes on the lane; hidden ones are skipped.
        for (int i = 0; i < group.childCount; i++)
        {
            if (group.GetChild(i).gameObject.activeSelf)
            {
                ys.Add(((RectTransform)group.GetChild(i)).anchoredPosition.y);
            }
        }
        return ys;
    }

    [Fact]
    public void RhythmAreaWinsWhenNotesAreTappedInTheWindow()
    {
        RhythmArea game = Play(Rhythm(10));
        Slider score = game.transform.Find("Slider").GetComponent<Slider>();
        // With a 10 s interval each lane has one note, and after 0.7 s it is in the window.
        // Button1 scores it and shows the lane's effect.
        Kit.Run(0.7f);
        Kit.Click(game, "Button1");
        Assert.Equal(1, score.value);
        Assert.True(game.transform.Find("area1/perfect/effect").gameObject.activeSelf);
        // The second lane's note brings the score to successValue 2, a win.
        Kit.Click(game, "Button2");
        Ends(game, true);
    }

    [Fact]
    public void RhythmAreaNotesLeaveTheLaneWithoutStallingOthers()
    {
        RhythmArea game = Play(Rhythm(0.1f));
        Kit.Run(1.5f);
        List<float> ys = Notes(game);
        // Every gap between active notes must equal the first gap. A note that leaves at -300 must
        // not hold back the ones behind it.
        for (int i = 2; i < ys.Count; i++)
        {
            Assert.Equal(ys[1] - ys[0], ys[i] - ys[i - 1], 3);
        }
        // With notes every 0.1 s, two are in the window at once.
        Assert.Equal(2, ys.Count(y => -240 <= y && y <= -200));
        Kit.Click(game, "Button1");
        UnityHost.Frame();
        // One more frame moves notes down 10, so -250 widens the window to cover them. Neither
        // note is still active there, yet the score rose only to 1.
        Assert.DoesNotContain(Notes(game), y => -250 <= y && y <= -200);
        Assert.Equal(1, game.transform.Find("Slider").GetComponent<Slider>().value);
    }

    /// <summary>Three rings of three pieces start at 2, 3 and 1; btn1 turns outer and centre, btn2 the outer ring.</summary>
    [Fact]
    public void RotateCircleWinsWhenEveryRingShowsTheWinningPiece()
    {
        RotateCircle game = Play(Kit.Make<RotateCircle>("circle", g =>
        {
            g.successPosition = 1;
            g.pieceNumber = 3;
            g.defaultOuterPosition = 2;
            g.defaultCenterPosition = 3;
            g.defaultInnerPosition = 1;
            g.leftBtnRotateFlag = RotateCircle.RotateFlag.Outer | RotateCircle.RotateFlag.Center;
            g.middleBtnRotateFlag = RotateCircle.RotateFlag.Outer;
            g.rightBtnRotateFlag = RotateCircle.RotateFlag.Inner;
            g.perfectCount = 2;
            Tip(g.leftTimeTips);
            g.perfectIcon.SetActive(false);
            for (int c = 1; c <= 3; c++)
            {
                for (int i = 1; i <= 3; i++)
                {
                    Kit.Path(g.transform, "circle" + c + "/item" + i);
                }
                Kit.Add<Button>(g.transform, "btn" + c);
            }
        }, "Image"));
        Assert.True(game.transform.Find("circle1/item2").gameObject.activeSelf);
        Assert.False(game.transform.Find("circle1/item1").gameObject.activeSelf);
        // One press turns outer 2 to 3 and centre 3 to 1, wrapping past pieceNumber 3. The tip
        // then reads "1".
        Kit.Click(game, "btn1");
        Assert.Equal("1", game.leftTimeTips.text);
        Assert.True(game.transform.Find("circle2/item1").gameObject.activeSelf);
        // Outer turns 3 to 1, so every ring is on successPosition 1. Two presses are within
        // perfectCount 2, so the perfect icon shows.
        Kit.Click(game, "btn2");
        Assert.True(game.transform.Find("circle1/item1").gameObject.activeSelf);
        Assert.True(game.perfectIcon.activeSelf);
        Ends(game, true);
        Assert.False(game.transform.Find("Image").gameObject.activeSelf);
    }

    /// <summary>Each tile starts at a random quarter turn; a tap turns it 90 degrees on, four bring it back.</summary>
    [Fact]
    public void RotatePictureWinsWhenEveryTileFacesUp()
    {
        RotatePicture game = Play(Kit.Make<RotatePicture>("picture", g =>
        {
            g.row = g.col = 2;
            foreach (string tile in new[] { "1_1", "1_2", "2_1", "2_2" })
            {
                Kit.Add<Button>(g.transform, "picturegroup/" + tile);
            }
        }));
        // The tiles' rotations are read from the private lstItem list. Tiles sit in the same order
        // as the names below.
        List<RotatePicture.RotateItem> tiles = Kit.Field<List<RotatePicture.RotateItem>>(game, "lstItem");
        string[] names = { "1_1", "1_2", "2_1", "2_2" };
        // The random start must leave at least one tile turned; otherwise the game would be won
        // before any tap.
        Assert.Contains(tiles, t => t.rotation != RotatePicture.EnumRotation.Up);
        for (int i = 0; i < 4; i++)
        {
            // Each tile needs at most three taps to face up. No result may come while any tile is
            // still turned.
            while (tiles[i].rotation != RotatePicture.EnumRotation.Up)
            {
                Assert.Empty(results);
                Kit.Click(game, "picturegroup/" + names[i]);
            }
        }
        Ends(game, true);
    }

    /// <summary>The player walks the cursor to each piece in turn and carries it left to its own slot.</summary>
    [Fact]
    public void SortPosterWinsWhenEveryPieceIsBackInItsSlot()
    {
        SortPoster game = Play(Kit.Make<SortPoster>("poster", g =>
        {
            g.posterNumber = 4;
            g.perfectTime = 30;
            Tip(g.leftTimeTips);
            g.perfectIcon.SetActive(false);
            for (int i = 1; i <= 4; i++)
            {
                Hidden(g, "ScrollView/Viewport/Content/item" + i + "/select");
                Hidden(g, "ScrollView/Viewport/Content/item" + i + "/choose");
            }
            foreach (string b in new[] { "btnleft", "btnright", "btnchoose", "btncancel" })
            {
                Kit.Add<Button>(g.transform, b);
            }
            Hidden(g, "btncancel");
        }));
        Transform content = game.transform.Find("ScrollView/Viewport/Content");
        // The pieces must start shuffled, with the cursor on the first child.
        Assert.NotEqual("item1item2item3item4", string.Concat(content.Cast<Transform>().Select(t => t.name)));
        Assert.True(content.GetChild(0).Find("select").gameObject.activeSelf);
        // The cursor is never reset. Every earlier slot is already sorted, so the next piece lies
        // at or right of the cursor.
        int cursor = 0;
        for (int slot = 0; slot < 4; slot++)
        {
            Transform piece = content.Find("item" + (slot + 1));
            for (; cursor < piece.GetSiblingIndex(); cursor++)
            {
                Kit.Click(game, "btnright");
            }
            // A piece already in its slot is skipped. For example, with the order item1, item2,
            // item4, item3, slots 0 and 1 need no move.
            if (cursor == slot)
            {
                continue;
            }
            Kit.Click(game, "btnchoose");
            Assert.True(piece.Find("choose").gameObject.activeSelf);
            // While chosen, each left press carries the piece one place, so its sibling index
            // falls with the cursor.
            for (; cursor > slot; cursor--)
            {
                Kit.Click(game, "btnleft");
            }
            Assert.Equal(slot, piece.GetSiblingIndex());
            Kit.Click(game, "btncancel");
        }
        Assert.Equal("item1item2item3item4", string.Concat(content.Cast<Transform>().Select(t => t.name)));
        Assert.True(game.perfectIcon.activeSelf);
        Ends(game, true);
    }

    /// <summary>Two pairs of books face down in a 2 by 2 grid; a tap shows a book's face (its front template's name).</summary>
    [Fact]
    public void TurnoverBookWinsWhenEveryPairIsMatched()
    {
        TurnoverBook game = Play(Kit.Make<TurnoverBook>("book", g =>
        {
            g.rowCount = g.colCount = 2;
            g.showTime = 0.5f;
            g.perfectTime = 30;
            Tip(g.leftTimeTips);
            g.perfectIcon.SetActive(false);
            Hidden(g, "fontgroup/1");
            Hidden(g, "fontgroup/2");
        }, "backgroup/row1col1", "backgroup/row1col2", "backgroup/row2col1", "backgroup/row2col2"));
        // Each slot's first child is its face, copied from a template, so its name starts with 1
        // or 2.
        Transform[] slots = game.transform.Find("backgroup").Cast<Transform>().ToArray();
        Transform[] ones = slots.Where(t => t.GetChild(0).name.StartsWith("1")).ToArray();
        Transform[] twos = slots.Where(t => t.GetChild(0).name.StartsWith("2")).ToArray();
        Assert.Equal(2, ones.Length);

        // Tapping a 1 and then a 2 shows both faces, which do not match.
        Kit.Click(ones[0]);
        Kit.Click(twos[0]);
        Assert.True(twos[0].GetChild(0).gameObject.activeSelf);
        // Past showTime 0.5 both faces turn back, and the slots stay in play.
        Kit.Run(0.55f);
        Assert.False(ones[0].GetChild(0).gameObject.activeSelf);
        Assert.False(twos[0].GetChild(0).gameObject.activeSelf);
        Assert.True(twos[0].gameObject.activeSelf);

        // A matched pair leaves the grid 0.55 s after its second tap. Both pairs done within
        // perfectTime 30 show the perfect icon.
        foreach (Transform[] pair in new[] { ones, twos })
        {
            Kit.Click(pair[0]);
            Kit.Click(pair[1]);
            Kit.Run(0.55f);
            Assert.False(pair[1].gameObject.activeSelf);
        }
        Assert.True(game.perfectIcon.activeSelf);
        Ends(game, true);
    }

    /// <summary>A tap turns every card that shares a type with the tapped one; all face down wins.</summary>
    [Fact]
    public void TurnoverCardWinsWhenEveryCardIsTurnedBack()
    {
        // card11 and card21 share TypeFirst. card12 holds Second and Third, and card22 holds
        // Third.
        MGCard.CardType[] types = { MGCard.CardType.TypeFirst, MGCard.CardType.TypeSecond | MGCard.CardType.TypeThird, MGCard.CardType.TypeFirst, MGCard.CardType.TypeThird };
        TurnoverCard game = Play(Kit.Make<TurnoverCard>("cards", g =>
        {
            g.rowCount = g.colCount = 2;
            string[] names = { "card11", "card12", "card21", "card22" };
            for (int i = 0; i < 4; i++)
            {
                Kit.Add<Button>(g.transform, "cardgroup/" + names[i]);
                Kit.Add<MGCard>(g.transform, "cardgroup/" + names[i]).cardType = types[i];
                foreach (string part in new[] { "font", "back", "border1", "border2", "border3", "border4" })
                {
                    Kit.Path(g.transform, "cardgroup/" + names[i] + "/" + part);
                }
            }
        }));
        Transform group = game.transform.Find("cardgroup");
        // The borders shown on card12 follow its types; border3 is on and border1 is off.
        Assert.True(group.Find("card12/border3").gameObject.activeSelf);
        Assert.False(group.Find("card12/border1").gameObject.activeSelf);
        // Tapping card11 turns card21, which shares TypeFirst, but not card12.
        Kit.Click(group.Find("card11"));
        Assert.True(group.Find("card21/back").gameObject.activeSelf);
        Assert.False(group.Find("card12/back").gameObject.activeSelf);
        // Tapping card22 turns card12 through TypeThird, so all four end face down.
        Kit.Click(group.Find("card22"));
        Assert.True(group.Find("card12/back").gameObject.activeSelf);
        Assert.False(group.Find("card11/font").gameObject.activeSelf);
        Ends(game, true);
    }
}
