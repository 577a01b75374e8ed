/*
 * Checks the home menu as HomeScene.Build creates it. Home registers and loads the "home" scene,
 * runs 0.1 s and returns the controller stored by the builder's closure. With no save, only Start
 * is usable and it opens the opening scene. With a saved chapter, Recall lists chapters by lock
 * state and Continue goes on to the card game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A1: the home menu, built as the start builds it.</summary>
public class HomeTests : GameTest
{
    /// <summary>
    /// The controller is captured from the builder's closure when the scene loads.
    /// </summary>
    private static HomeController Home()
    {
        HomeController home = null;
        UnityHost.RegisterScene("home", () => home = HomeScene.Build());
        SceneManager.LoadScene("home");
        Kit.Run(0.1f);
        return home;
    }

    [Fact]
    public void WithNoSaveStartLoadsTheOpeningAnimation()
    {
        HomeController home = Home();
        Assert.False(home.btnContinue.gameObject.activeSelf);
        Assert.False(home.btnRecall.gameObject.activeSelf);
        Kit.Click(home.btnStart);
        Assert.Equal("anim", UnityHost.activeScene);
    }

    [Fact]
    public void ASavedChapterOpensTheNextAndUnlocksRecall()
    {
        // A saved value of 0 is enough to count as a save and to unlock chapter 0.
        PlayerPrefs.SetInt("unlockchapter", 0);
        HomeController home = Home();
        Kit.Click(home.btnRecall);
        Assert.True(home.tranChapter.gameObject.activeSelf);
        Transform content = home.tranChapter.Find("ScrollView/Viewport/Content");
        Assert.True(content.Find("0/unlock").gameObject.activeSelf);
        Assert.True(content.Find("1/lock").gameObject.activeSelf);
        // Chapter 1 is locked, so clicking it must leave the active scene at "home".
        Kit.Click(content, "1");
        Assert.Equal("home", UnityHost.activeScene);
        Kit.Click(home.btnReturn);
        Assert.True(home.tranLogin.gameObject.activeSelf);
        Kit.Click(home.btnContinue);
        Assert.Equal("cardGame", UnityHost.activeScene);
    }
}
