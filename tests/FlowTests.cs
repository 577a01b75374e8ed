using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A2-A8: the scene router, opening, stage intro, end screen, pause menu, sound and SDK start-up.</summary>
public class FlowTests : GameTest
{
    private static GameScene Scenes { get { return GameScene.Instance; } }

    [Fact]
    public void StageIdLoadsTheHorizontalSceneThenSwitchesInPlaceAndReturnReloads()
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        Scenes.ChangeScene(1);
        Assert.Equal("cardGame", UnityHost.activeScene);
        Scenes.ChangeScene(0);
        Kit.Run(0.1f);
        Assert.Equal("HorizontalScene", UnityHost.activeScene);
        Assert.Equal(0, HorizontalSceneManager.instance.curSceneID);
        Assert.NotNull(UIManager.instance.root.GetComponentInChildren<UI_Start>());
        Scenes.ChangeScene(2);
        Kit.Run(0.1f);
        Assert.Equal(1, FlowScene.builds);
        Assert.Equal(2, HorizontalSceneManager.instance.curSceneID);
        Assert.Equal(2, UI_Start.sceneID);
        Scenes.ReturnScene();
        Kit.Run(0.1f);
        Assert.Equal(2, FlowScene.builds);
        Assert.Equal(2, HorizontalSceneManager.instance.curSceneID);
    }

    private static Animator Anim(Transform root, string name, float length)
    {
        Animator a = Kit.Add<Animator>(root, name);
        a.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip(name, length));
        return a;
    }

    private static StartAnimationController Opening()
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        StartAnimationController anim = null;
        UnityHost.RegisterScene("anim", () => anim = Kit.Make<StartAnimationController>("Anim", c =>
        {
            c.anim1 = Anim(c.transform, "anim1", 2f);
            c.anim2 = Anim(c.transform, "anim2", 3f);
            c.anim2.gameObject.SetActive(false);
        }));
        SceneManager.LoadScene("anim");
        return anim;
    }

    [Fact]
    public void TheOpeningPlaysBothAnimationsByLengthThenStartOpensStageZero()
    {
        StartAnimationController anim = Opening();
        Kit.Run(1.9f);
        Assert.True(anim.anim1.gameObject.activeSelf);
        Kit.Run(0.2f);
        Assert.False(anim.anim1.gameObject.activeSelf);
        Assert.True(anim.anim2.gameObject.activeSelf);
        Assert.False(anim.startBtn.gameObject.activeSelf);
        Kit.Run(3f);
        Assert.True(anim.startBtn.gameObject.activeSelf);
        Assert.False(anim.skipBtn.gameObject.activeSelf);
        Kit.Click(anim.startBtn);
        Kit.Run(0.1f);
        Assert.Equal("HorizontalScene", UnityHost.activeScene);
        Assert.Equal(0, HorizontalSceneManager.instance.curSceneID);
    }

    [Fact]
    public void SkipDuringTheOpeningOpensStageZero()
    {
        StartAnimationController anim = Opening();
        Kit.Run(0.5f);
        Kit.Click(anim.skipBtn);
        Kit.Run(0.1f);
        Assert.Equal("HorizontalScene", UnityHost.activeScene);
        Assert.Equal(0, HorizontalSceneManager.instance.curSceneID);
    }

    [Fact]
    public void TheStageIntroPlaysThenTheMaskAndMusicAndTheMaskTweenClosesThePanel()
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup(p =>
        {
            GameObject intro = Kit.Path(p.transform, "intro2");
            intro.SetActive(false);
            p.animInfo.Add(new UI_Start.StartAnimInfo { sceneID = 2, root = intro, anim = Anim(intro.transform, "walk", 1.5f) });
        });
        Scenes.ChangeScene(2);
        Kit.Run(0.1f);
        UI_Start panel = UIManager.instance.root.GetComponentInChildren<UI_Start>();
        Assert.True(panel.transform.Find("intro2").gameObject.activeSelf);
        Assert.False(panel.transform.Find("Image").gameObject.activeSelf);
        Assert.False(FlowScene.Music().isPlaying);
        Kit.Run(1.5f);
        Assert.False(panel.transform.Find("intro2").gameObject.activeSelf);
        Assert.True(panel.transform.Find("Image").gameObject.activeSelf);
        Assert.Equal(AudioPath.bgLevel2, FlowScene.Music().clip.name);
        Assert.True(FlowScene.Music().isPlaying);
        Assert.False(panel.isClosed);
        Kit.Run(0.6f);
        Assert.True(panel == null);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(7, false)]
    public void WithoutAnIntroTheMaskShowsAtOnceAndOnlyStagesWithMusicPlayIt(int stage, bool music)
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        AudioManager.Instance.PlayBackgroundSound(AudioBackgroundConfig.menu);
        Scenes.ChangeScene(stage);
        Kit.Run(0.1f);
        Assert.True(UIManager.instance.root.GetComponentInChildren<UI_Start>().transform.Find("Image").gameObject.activeSelf);
        Assert.Equal(music, FlowScene.Music().isPlaying);
        Assert.Equal(music ? AudioPath.bgLevel0 : AudioPath.bgMenu, FlowScene.Music().clip.name);
    }
}
