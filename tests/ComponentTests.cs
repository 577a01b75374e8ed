/*
 * Each test builds one component on a fresh object with Kit.Make and sets its fields in the setup
 * callback. It then steps scene time with Kit.Run and checks what changed on that object or its
 * neighbours. The N5 tests cover small scene components, one per test. The N6 tests check
 * fastJSON's pretty printer and the Umeng JSON node tree, including its binary form.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Umeng;
using Xunit;

/// <summary>N5: the small components, each on its own object as a scene holds it; N6: the JSON pieces.</summary>
public class ComponentTests : GameTest
{
    [Theory]
    [InlineData(0, "hello")]
    [InlineData(1, "he\nllo")]
    [InlineData(2, "hello")]
    public void N5_TheTypewriterRevealsItsTextInEachStyle(int style, string s)
    {
        // The three styles, one of them given input with a line break, all run against the same
        // timing with pointer 2. The text should be partial after 0.1 s and complete after 1.1 s
        // in total.
        Text text = Kit.Make<TW_MultiStrings_All>("tw", t =>
        {
            t.style = style;
            t.pointer = 2;
            t.gameObject.AddComponent<Text>().text = s;
        }).GetComponent<Text>();
        Kit.Run(0.1f);
        Assert.NotEqual(s, text.text);
        // Mid-reveal, the text must already differ from the input while being no shorter than it.
        Assert.True(text.text.Length >= s.Length);
        Kit.Run(1f);
        Assert.Equal(s, text.text);
    }

    [Fact]
    public void N5_CharacterImagesDressTheCharacterAndMoveOnWhenTheStateEnds()
    {
        // Only the middle controller carries a clip, and the 0.5 s "showup" clip is what makes the
        // phase change below wait.
        AnimatorOverrideController[] phases = { new AnimatorOverrideController(), new AnimatorOverrideController(new AnimationClip("showup", 0.5f)), new AnimatorOverrideController() };
        GameObject girl = Kit.Make<CharacterImages>("girl", c =>
        {
            Kit.Set(c, "maxPhase", 2);
            c.Characters[1].anims.AddRange(phases);
            c.gameObject.AddComponent<Animator>();
        }).gameObject;
        Animator anim = girl.GetComponent<Animator>();
        CharacterImagesController images = new CharacterImagesController();
        // Character index 1 at phase 1 is what makes ComeOnStage apply phases[1].
        images.InitImage(girl, 1, 1);
        images.ComeOnStage(girl, "showup");
        Assert.Same(phases[1], anim.runtimeAnimatorController);
        Assert.Equal("showup", anim.currentState);
        // The phase change is asked for while "showup" plays, and it is deferred. At 0.3 s the
        // controller is still phases[1]; by 0.6 s, past the clip's 0.5 s, it is phases[2].
        images.ChangeToNextPhase(girl, "showup");
        // A bare object with no CharacterImages or Animator must not stop the pending change on
        // the girl.
        images.ComeOnStage(new GameObject("boy"), "showup");
        Kit.Run(0.3f);
        Assert.Same(phases[1], anim.runtimeAnimatorController);
        Kit.Run(0.3f);
        Assert.Same(phases[2], anim.runtimeAnimatorController);
        AnimatorOverrideController first = new AnimatorOverrideController();
        girl.GetComponent<CharacterImages>().Characters[0].anims.Add(first);
        // The two-argument overload picks Characters[0] and lands on its first controller.
        images.InitImage(girl, 0);
        Assert.Same(first, anim.runtimeAnimatorController);
    }

    [Fact]
    public void N5_TheOtherPlayerWalksWithItsAnimationAndHides()
    {
        OhterPlayerController other = Kit.Make<OhterPlayerController>("other", o =>
        {
            o.moveSpeed = 2f;
            // The Animator sits on a child named "boy", which is why the check reads it with
            // GetComponentInChildren.
            Kit.Add<Animator>(o.transform, "boy");
        });
        Kit.Run(0.1f);
        other.EnableWalk(true);
        Kit.Run(1f);
        // A moveSpeed of 2 for 1 s puts x at about 2, compared to one decimal place.
        Assert.Equal(2f, other.transform.position.x, 1);
        Assert.True(other.GetComponentInChildren<Animator>().bools["isWalk"]);
        other.ShowPlayer(false);
        Assert.False(other.gameObject.activeSelf);
    }

    [Fact]
    public void N5_TheComponentsWithNoBehaviourRunOnTheirObject()
    {
        PlatformWalkControl walk = Kit.Make<PlatformWalkControl>("platform", p =>
        {
            p.myHero = Kit.Add<HeroController>(p.transform, "hero");
            p.gameObject.AddComponent<MapController>();
            p.gameObject.AddComponent<ShowButton>();
        });
        Kit.Run(0.1f);
        // Passing means the added components leave the hero active and enabled through their first
        // frames.
        Assert.True(walk.myHero.isActiveAndEnabled);
    }

    [Fact]
    public void N5_CloseDemoQuitsAndTheQuitIsReported()
    {
        Kit.Make<UmengAndroidLifeCycleCallBack>("umeng");
        Kit.Make<closedemo>("close").CloseDemo();
        // Exactly one event is expected, so closing must report the quit once and nothing else.
        Assert.Equal(new[] { "onKillProcess" }, Analytics.sent);
    }

    [Fact]
    public void N5_DestoryMyselfRemovesItsObject()
    {
        DestoryMyself d = Kit.Make<DestoryMyself>("effect");
        d.DestroyMyself();
        Kit.Run(0.05f);
        // Unity's overloaded == reports a destroyed object as null, and that is what this check
        // relies on.
        Assert.True(d.gameObject == null);
    }

    [Fact]
    public void N5_AlphaShakePulsesTheOutline()
    {
        Outline outline = Kit.Make<AlphaShake>("title", a => a.gameObject.AddComponent<Outline>()).GetComponent<Outline>();
        Kit.Run(1f);
        // Alpha is near 0 after 1 s and above 0.45 after 2 s, which samples one low and one high
        // point of the pulse.
        Assert.True(outline.effectColor.a < 0.05f);
        Kit.Run(1f);
        Assert.True(outline.effectColor.a > 0.45f);
    }

    [Fact]
    public void N5_RandomStartAnimationStartsTheAnimatorWithinItsRange()
    {
        Animator anim = Kit.Make<RandomStartAnimation>("fish", r =>
        {
            r.min = 0.4f;
            r.max = 0.6f;
            r.gameObject.AddComponent<Animator>().enabled = false;
        }).GetComponent<Animator>();
        // With min 0.4 and max 0.6, 0.35 s falls before any possible start and 0.7 s falls after
        // every possible start.
        Kit.Run(0.35f);
        Assert.False(anim.enabled);
        Kit.Run(0.35f);
        Assert.True(anim.enabled);
    }

    [Fact]
    public void N5_EveryGradeAndTagShowsItsName()
    {
        Proprety_Degree[] grades = { Proprety_Degree.D, Proprety_Degree.B_plus, Proprety_Degree.A, Proprety_Degree.A_plus, Proprety_Degree.S };
        // Joining the names with spaces checks all five grades, in order, in one comparison.
        Assert.Equal("D B+ A A+ S", string.Join(" ", grades.Select(g => g.ToFriendlyString())));
        Assert.Equal("小说狂魔", TagEnum.Book_carazy.ToFriendlyString());
        Assert.Equal("", TagEnum.None.ToFriendlyString());
    }

    [Fact]
    public void N6_PrettyPrintIndentsAndKeepsStringsWhole()
    {
        // The escaped quote and brace inside the key, and the comma inside "x, y", stay as
        // written. Only structural brackets and commas break lines, each indented by the given "
        // ".
        Assert.Equal("{\n  \"a\\\"{\" : [\n    1,\n    \"x, y\"\n  ]\n}", fastJSON.Formatter.PrettyPrint("{ \"a\\\"{\": [1, \"x, y\"] }", "  "));
    }

    [Fact]
    public void N6_AJsonObjectIsBuiltReadRemovedAndSerialized()
    {
        JSONNode n = Umeng.JSON.Parse("{\"level\": 3, \"name\": \"小\\\"明\", \"tags\": {\"a\": [1, 2]}}");
        Assert.Equal("3", n["level"].ToString());
        // Integer indexing follows insertion order, so n[2] is the "tags" object.
        Assert.Equal("[1, 2]", n[2]["a"].ToString());
        // A missing key yields a node tagged None rather than null. An index past the end, n[3]
        // with three entries, yields null.
        Assert.Equal(JSONNodeType.None, n["missing"].Tag);
        Assert.Null(n[3]);
        n.Add("", null);
        n.Add("", null);
        // Two adds with the same empty key both append, taking the count from 3 to 5.
        Assert.Equal(5, n.Count);
        // Removal works by node, by index and by key. Removing by key returns the removed node,
        // and a second removal of the same key returns null.
        Assert.NotNull(n.Remove(n[4]));
        Assert.NotNull(n.Remove(3));
        Assert.Equal("3", n.Remove("level").ToString());
        Assert.Null(n.Remove("level"));
        // Compact output puts no space after a colon but one after each comma.
        Assert.Equal("{\"name\":\"小\\\"明\", \"tags\":{\"a\":[1, 2]}}", n.ToString());
        Assert.Equal("{ \n  \"a\" : [ \n    1, \n    2\n  ]\n}", n["tags"].ToString("  ", ""));

        MemoryStream bytes = new MemoryStream();
        n.Serialize(new BinaryWriter(bytes));
        BinaryReader r = new BinaryReader(new MemoryStream(bytes.ToArray()));
        // The binary form starts with the Object tag and the entry count, 2 here. Each key then
        // follows, with its value's tag and content.
        Assert.Equal((byte)JSONBinaryTag.Object, r.ReadByte());
        Assert.Equal(2, r.ReadInt32());
        Assert.Equal("name", r.ReadString());
        Assert.Equal((byte)JSONBinaryTag.String, r.ReadByte());
        Assert.Equal("小\"明", r.ReadString());
        Assert.Equal("tags", r.ReadString());
        Assert.Equal((byte)JSONBinaryTag.Object, r.ReadByte());
    }
}
