/*
 * Drives the game's scene flow through a simulated Unity host and checks the results. Each test
 * builds only the scenes it needs with the FlowScene, Kit and UnityHost helpers. It then advances
 * virtual time with Kit.Run, clicks buttons by path and asserts on several kinds of state: the
 * active scene, shared singletons (GameScene, HorizontalSceneManager, UIManager, AudioManager),
 * the FlowScene.builds counter, PlayerPrefs, audio sources and the analytics messages recorded in
 * Umeng.Analytics.sent. The private builders Opening, End and Settings each bring the game to a
 * fixed starting point that several tests then branch from.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A2-A8: the scene router, opening, stage intro, end screen, pause menu, sound and SDK start-up.</summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Read through the singleton on every use rather than cached, so it always reaches whichever
    /// GameScene instance is current at that moment.
    /// </summary>
    private static GameScene Scenes { get { return GameScene.Instance; } }

    [Fact]
    public void StageIdLoadsTheHorizontalSceneThenSwitchesInPlaceAndReturnReloads()
    {
        // The horizontal stage scene and its start popup are set up before any stage change can be
        // made.
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        Scenes.ChangeScene(1);
        Assert.Equal("cardGame", UnityHost.activeScene);
        // Stage 0 does not switch synchronously. The active scene is still cardGame right after
        // the call and only becomes HorizontalScene after the next 0.1 s of run time.
        Scenes.ChangeScene(0);
        Assert.Equal("cardGame", UnityHost.activeScene);
        Kit.Run(0.1f);
        Assert.Equal("HorizontalScene", UnityHost.activeScene);
        Assert.Equal(0, HorizontalSceneManager.instance.curSceneID);
        Assert.NotNull(UIManager.instance.root.GetComponentInChildren<UI_Start>());
        // Going from stage 0 to stage 2 while HorizontalScene is already active leaves
        // FlowScene.builds at 1. The stage therefore changes in place without rebuilding the
        // scene, and UI_Start.sceneID follows the new id.
        Scenes.ChangeScene(2);
        Kit.Run(0.1f);
        Assert.Equal(1, FlowScene.builds);
        Assert.Equal(2, HorizontalSceneManager.instance.curSceneID);
        Assert.Equal(2, UI_Start.sceneID);
        // ReturnScene rebuilds the scene (builds goes to 2) but keeps the current stage id of 2.
        Scenes.ReturnScene();
        Kit.Run(0.1f);
        Assert.Equal(2, FlowScene.builds);
        Assert.Equal(2, HorizontalSceneManager.instance.curSceneID);
    }

    /// <summary>
    /// Makes a child Animator whose controller holds a single clip of the given length. The opening
    /// and intro timing assertions are measured against that length.
    /// </summary>
    private static Animator Anim(Transform root, string name, float length)
    {
        Animator a = Kit.Add<Animator>(root, name);
        a.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip(name, length));
        return a;
    }

    /// <summary>
    /// Registers an "anim" scene whose builder creates the opening controller, then loads it. The
    /// returned reference is whatever the builder's closure stored in anim.
    /// </summary>
    private static StartAnimationController Opening()
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        StartAnimationController anim = null;
        UnityHost.RegisterScene("anim", () => anim = Kit.Make<StartAnimationController>("Anim", c =>
        {
            c.anim1 = Anim(c.transform, "anim1", 2f);
            c.anim2 = Anim(c.transform, "anim2", 3f);
            // anim2 starts hidden so the test can see it turn on once anim1 ends.
            c.anim2.gameObject.SetActive(false);
        }));
        SceneManager.LoadScene("anim");
        return anim;
    }

    [Fact]
    public void TheOpeningPlaysBothAnimationsByLengthThenStartOpensStageZero()
    {
        StartAnimationController anim = Opening();
        // anim1 lasts 2 s, so it is still active at 1.9 s and off by 2.1 s, when anim2 takes over.
        // anim2 lasts 3 s, so by 5.1 s the start button is shown and skip is hidden.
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
        // The skip button is pressed halfway through anim1, long before either clip ends.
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
        // Adds a stage-2 intro: a hidden "intro2" root with a 1.5 s walk clip, registered in
        // animInfo under sceneID 2.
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
        // Once the 1.5 s walk clip ends, the intro hides, the mask "Image" appears and the level-2
        // music starts, while the panel is still open.
        Kit.Run(1.5f);
        Assert.False(panel.transform.Find("intro2").gameObject.activeSelf);
        Assert.True(panel.transform.Find("Image").gameObject.activeSelf);
        Assert.Equal(AudioPath.bgLevel2, FlowScene.Music().clip.name);
        Assert.True(FlowScene.Music().isPlaying);
        Assert.False(panel.isClosed);
        // After 0.6 s more the mask tween has closed the panel. Unity's overloaded == reports
        // destroyed objects as equal to null.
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
        // The menu music is started first so the stage-7 case can show it stopped, with its clip
        // left as the menu track, while stage 0 replaces it with its own music.
        AudioManager.Instance.PlayBackgroundSound(AudioBackgroundConfig.menu);
        Scenes.ChangeScene(stage);
        Kit.Run(0.1f);
        Assert.True(UIManager.instance.root.GetComponentInChildren<UI_Start>().transform.Find("Image").gameObject.activeSelf);
        Assert.Equal(music, FlowScene.Music().isPlaying);
        Assert.Equal(music ? AudioPath.bgLevel0 : AudioPath.bgMenu, FlowScene.Music().clip.name);
    }

    /// <summary>Stage 2 running, then its end screen shown as a stage end shows it.</summary>
    private static UI_End End(bool success, string fail = null, Action next = null)
    {
        // Stage 2 runs for 1 s before the end screen is primed and shown.
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        FlowScene.EndPopup();
        Scenes.ChangeScene(2);
        Kit.Run(1f);
        // Primes the end screen with next stage 3 in HorizontalScene, the outcome, the fail tip
        // and an optional next callback. This has to happen before ShowUI opens the panel.
        UI_End.RefreshNextScene(GameScene.SceneType.Horizontal, "HorizontalScene", 3, true, success, fail, null, next);
        UIManager.instance.ShowUI(EnumPopupUI.UI_End);
        Kit.Run(0.1f);
        return UIManager.instance.root.GetComponentInChildren<UI_End>();
    }

    [Fact]
    public void SuccessSavesAndNextShowsTheEndThenAfterTheStayTimeOpensTheNextStage()
    {
        UI_End end = End(true);
        // Finishing stage 2 with a success stores 2 as the unlocked chapter.
        Assert.Equal(2, PlayerPrefs.GetInt("unlockchapter"));
        Assert.True(end.transform.Find("success").gameObject.activeSelf);
        Assert.False(end.transform.Find("fail").gameObject.activeSelf);
        Assert.Equal("很高兴遇到你，照亮我的太阳", end.transform.Find("success/Image/Text").GetComponent<Text>().text);
        // Next swaps the success page for the end page. After 1.1 s end/anim shows. At 2.9 s the
        // stage is still 2, and by 3.2 s stage 3 has opened in place (builds stays 1) and the
        // panel is destroyed.
        Kit.Click(end, "success/next");
        Assert.False(end.transform.Find("success").gameObject.activeSelf);
        Assert.True(end.transform.Find("end").gameObject.activeSelf);
        Kit.Run(1.1f);
        Assert.True(end.transform.Find("end/anim").gameObject.activeSelf);
        Kit.Run(1.8f);
        Assert.Equal(2, HorizontalSceneManager.instance.curSceneID);
        Kit.Run(0.3f);
        Assert.Equal(3, HorizontalSceneManager.instance.curSceneID);
        Assert.True(end == null);
        Assert.Equal(1, FlowScene.builds);
    }

    [Fact]
    public void ASuccessNeverLowersTheSavedChapter()
    {
        // A saved chapter of 4 is higher than the finished stage 2, so a success has to leave it
        // at 4.
        PlayerPrefs.SetInt("unlockchapter", 4);
        End(true);
        Assert.Equal(4, PlayerPrefs.GetInt("unlockchapter"));
    }

    [Fact]
    public void ATapOnTheEndOpensTheNextStageOnlyOnceTheEndTweenHasFinished()
    {
        UI_End end = End(true);
        Kit.Click(end, "success/next");
        // A tap before the end tween finishes is ignored. After 1.1 s a second tap switches to
        // stage 3 at once, with no further wait.
        Kit.Click(end, "end/Image");
        Kit.Run(0.1f);
        Assert.Equal(2, HorizontalSceneManager.instance.curSceneID);
        Kit.Run(1f);
        Kit.Click(end, "end/Image");
        Assert.Equal(3, HorizontalSceneManager.instance.curSceneID);
    }

    [Fact]
    public void NextRunsTheGivenCallbackOnceInsteadOfTheEnd()
    {
        int calls = 0;
        UI_End end = End(true, null, () => calls++);
        // The callback takes the place of the end page only on the first press. The second press
        // falls back to the normal end page.
        Kit.Click(end, "success/next");
        Assert.Equal(1, calls);
        Assert.False(end.transform.Find("end").gameObject.activeSelf);
        Kit.Click(end, "success/next");
        Assert.Equal(1, calls);
        Assert.True(end.transform.Find("end").gameObject.activeSelf);
    }

    [Fact]
    public void AnEndKeptAndShownAgainRunsNextOnceAndWaitsForItsNewEndTween()
    {
        int calls = 0;
        UI_End end = End(true);
        // Refreshes the already-open panel instead of building a new one, leaving out the outcome
        // and callback arguments.
        UI_End.RefreshNextScene(GameScene.SceneType.Horizontal, "HorizontalScene", 3, false);
        Kit.Click(end, "success/next");
        Kit.Run(3.1f);
        Assert.Equal(3, HorizontalSceneManager.instance.curSceneID);
        // A second refresh on the same kept panel targets stage 4 and adds a callback, and Show
        // opens it again. The callback must run exactly once, and the new end page must block taps
        // until its own tween ends: still stage 3 right after Show, stage 4 after 1.1 s.
        UI_End.RefreshNextScene(GameScene.SceneType.Horizontal, "HorizontalScene", 4, false, true, null, null, () => calls++);
        end.Show();
        Kit.Click(end, "success/next");
        Assert.Equal(1, calls);
        Assert.False(end.transform.Find("end").gameObject.activeSelf);
        Kit.Click(end, "success/next");
        Kit.Click(end, "end/Image");
        Assert.Equal(3, HorizontalSceneManager.instance.curSceneID);
        Kit.Run(1.1f);
        Kit.Click(end, "end/Image");
        Assert.Equal(4, HorizontalSceneManager.instance.curSceneID);
    }

    [Theory]
    [InlineData("fail/restart", "HorizontalScene", 2)]
    [InlineData("fail/home", "home", 1)]
    public void FailShowsTheTipsSavesNothingAndRestartsOrGoesHome(string button, string scene, int builds)
    {
        // On failure nothing is saved. Restart reloads HorizontalScene (builds 2), while home
        // loads "home" without another HorizontalScene build (builds stays 1).
        UI_End end = End(false, "再试一次");
        Assert.True(end.transform.Find("fail").gameObject.activeSelf);
        Assert.Equal("再试一次", end.transform.Find("fail/tips").GetComponent<Text>().text);
        Assert.False(PlayerPrefs.HasKey("unlockchapter"));
        Kit.Click(end, button);
        Kit.Run(0.1f);
        Assert.Equal(scene, UnityHost.activeScene);
        Assert.Equal(builds, FlowScene.builds);
    }

    /// <summary>Stage 2 running with the pause menu "UI_Settings" in the scene.</summary>
    private static UI_SystemSettings Settings()
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        Scenes.ChangeScene(2);
        Kit.Run(0.1f);
        // Creates a button at each path, then hides the "on" panel so the menu starts closed.
        UI_SystemSettings settings = Kit.Make<UI_SystemSettings>("UI_Settings", s =>
        {
            foreach (string b in new[] { "icon", "on/go", "on/musicon", "on/musicoff", "on/home", "on/return" })
            {
                Kit.Add<Button>(s.transform, b);
            }
            s.transform.Find("on").gameObject.SetActive(false);
        });
        Kit.Run(0.1f);
        return settings;
    }

    [Fact]
    public void TheIconPausesTheMusicButtonsTurnSoundOffAndOnAndGoResumes()
    {
        UI_SystemSettings settings = Settings();
        // Opening the menu sets Time.timeScale to 0. musicon turns sound off (music stopped at
        // volume 0, musicon hidden), musicoff turns it back on at volume 1, and go closes the
        // panel with time restored to 1.
        Kit.Click(settings, "icon");
        Assert.True(settings.transform.Find("on").gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Kit.Click(settings, "on/musicon");
        Assert.True(AudioManager.Instance.isDisableSound);
        Assert.False(FlowScene.Music().isPlaying);
        Assert.Equal(0f, FlowScene.Music().volume);
        Assert.False(settings.transform.Find("on/musicon").gameObject.activeSelf);
        Kit.Click(settings, "on/musicoff");
        Assert.False(AudioManager.Instance.isDisableSound);
        Assert.True(FlowScene.Music().isPlaying);
        Assert.Equal(1f, FlowScene.Music().volume);
        Kit.Click(settings, "on/go");
        Assert.False(settings.transform.Find("on").gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("on/home", "home", 1)]
    [InlineData("on/return", "HorizontalScene", 2)]
    public void HomeRunsTheRegisteredCallbackAndReturnRestartsBothWithTimeRunning(string button, string scene, int builds)
    {
        UI_SystemSettings settings = Settings();
        int calls = 0;
        // Only the home route should call this callback. Both routes are taken from a paused menu
        // and must leave Time.timeScale at 1.
        settings.RegisterGoHomeCallback(() => calls++);
        Kit.Click(settings, "icon");
        Kit.Click(settings, button);
        Kit.Run(0.1f);
        Assert.Equal(scene, UnityHost.activeScene);
        Assert.Equal(builds, FlowScene.builds);
        Assert.Equal(scene == "home" ? 1 : 0, calls);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheSettingsHomeButtonAndTheFailPopupGoHome()
    {
        // level5 is loaded first so that reaching "home" shows the button really changed the
        // scene. The test repeats this for the fail popup.
        SceneManager.LoadScene("level5");
        SettingUIControl control = Kit.Make<SettingUIControl>("Setting");
        Kit.Run(0.1f);
        Kit.Click(control.homeBtn);
        Assert.Equal("home", UnityHost.activeScene);
        SceneManager.LoadScene("level5");
        // Registers the FailPopup prefab that UIController.FailPopup instantiates under the UI
        // object.
        Kit.Prefab<FailPopup>(Config.FailPopup());
        UIController ui = Kit.Make<UIController>("UI");
        ui.FailPopup();
        Kit.Run(0.1f);
        Kit.Click(ui.GetComponentInChildren<FailPopup>().returnBtn);
        Assert.Equal("home", UnityHost.activeScene);
    }

    private static AudioSource[] Slots()
    {
        // The UI sound sources sit under the AudioManager's "UISound" child. Slot 0 is where these
        // tests expect the next UI sound to land.
        return AudioManager.Instance.transform.Find("UISound").GetComponentsInChildren<AudioSource>();
    }

    [Fact]
    public void MusicPlaysByIdPausesAndResumesAndUISoundsPlayByIdFromTheirPaths()
    {
        AudioManager audio = AudioManager.Instance;
        audio.PlayBackgroundSound(AudioBackgroundConfig.level3);
        Assert.Equal(AudioPath.bgLevel3, FlowScene.Music().clip.name);
        Assert.True(FlowScene.Music().isPlaying);
        Assert.True(FlowScene.Music().loop);
        audio.PauseBackgroundSound();
        // Asking for the same track while the music is paused does not restart it. Only
        // UnPauseBackgroundSound does.
        audio.PlayBackgroundSound(AudioBackgroundConfig.level3);
        Assert.False(FlowScene.Music().isPlaying);
        audio.UnPauseBackgroundSound();
        Assert.True(FlowScene.Music().isPlaying);
        audio.PlayUISound(AudioConfig.qteWrong, 0.3f);
        Assert.Equal(AudioPath.qteWrong, Slots()[0].clip.name);
        // The volume passed in is applied to the slot. After 0.1 s the next UI sound is expected
        // in slot 0 again.
        Assert.Equal(0.3f, Slots()[0].volume);
        Kit.Run(0.1f);
        audio.PlayUISound(AudioConfig.catchDoll);
        Assert.Equal(AudioPath.catchDoll, Slots()[0].clip.name);
    }

    [Fact]
    public void FiveUISoundsOverlapAndASixthWaitsForAFreeSlotAlsoWhilePaused()
    {
        UI_SystemSettings settings = Settings();
        // Both clips are registered at 0.5 s, so their slots should be free within the 0.6 s run
        // below, even though the menu is open and timeScale is 0.
        UnityHost.RegisterResource(AudioPath.buttonDefault, new AudioClip("click", 0.5f));
        UnityHost.RegisterResource(AudioPath.showTips, new AudioClip("tips", 0.5f));
        Kit.Click(settings, "icon");
        for (int i = 0; i < 4; i++)
        {
            AudioManager.Instance.PlayUISound(AudioConfig.buttonDefault);
        }
        // No slot is free for this sound, so it is not placed in any of them.
        AudioManager.Instance.PlayUISound(AudioConfig.showTips);
        Assert.DoesNotContain(Slots(), a => a.clip.name == "tips");
        Kit.Run(0.6f);
        // Once the earlier clips have ended, the same request lands in slot 0.
        AudioManager.Instance.PlayUISound(AudioConfig.showTips);
        Assert.Equal("tips", Slots()[0].clip.name);
    }

    [Fact]
    public void TheHomeSceneStartsThePlatformAndAnalyticsOnceAndTheLifeCycleHooksReport()
    {
        // A fresh process: nothing started yet.
        typeof(GameInitManager).GetField("isInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        // Clears the started flags of all three managers; the private one is set through
        // reflection. This way the home scene runs its start-up as if in a new process.
        UMengSDKManager.isInit = false;
        SolvoRioManager.isInit = false;
        UnityHost.RegisterScene("home", () => HomeScene.Build());
        Kit.Make<UmengAndroidLifeCycleCallBack>("UmengLifeCycle");
        SceneManager.LoadScene("home");
        // Loading home twice must still send only one "Start " analytics event.
        SceneManager.LoadScene("home");
        Kit.Run(0.1f);
        Assert.Single(Umeng.Analytics.sent, e => e.StartsWith("Start "));
        Assert.Equal("YOUR_BUGLY_APP_ID", BuglyAgent.appId);
        Assert.True(BuglyAgent.exceptionHandlerEnabled);
        Assert.True(SolvoRioManager.isInit);
        Assert.Equal(30, Application.targetFrameRate);
        // The count is taken here so that only the lifecycle messages sent afterwards are
        // compared, in the order pause, resume, quit.
        int sent = Umeng.Analytics.sent.Count;
        UnityHost.ApplicationPause(true);
        UnityHost.ApplicationPause(false);
        Application.Quit();
        Assert.Equal(new[] { "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.sent.GetRange(sent, 3));
    }

    [Fact]
    public void TheStageItemAndEndTriggersReportTheLevelAndTheGameGoesOn()
    {
        FlowScene.Horizontal();
        FlowScene.StartPopup();
        Kit.Prefab<UIPanelBase>(Config.HospitalPopup());
        Scenes.ChangeScene(2);
        Kit.Run(0.1f);
        // The item group lists a popup per entry. Item index 2 is expected to open the hospital
        // popup under the UI root and hide the item.
        ItemGroup group = Kit.Make<ItemGroup>("Items", g => g.groupUI = new System.Collections.Generic.List<EnumPopupUI> { EnumPopupUI.UI_Hospital, EnumPopupUI.UI_Hospital });
        ItemController item = Kit.Add<ItemController>(group.transform, "item2");
        item.index = 2;
        HorizontalEndController end = Kit.Make<HorizontalEndController>("End", e => { e.nextSceneID = 3; e.index = 4; });
        GameObject player = new GameObject("Player");
        // Both triggers react to a collider on an object tagged "Player".
        player.tag = "Player";
        Collider2D body = player.AddComponent<BoxCollider2D>();
        Kit.Run(0.1f);
        int sent = Umeng.Analytics.sent.Count;
        UnityHost.TriggerEnter(item.gameObject, body);
        Assert.NotNull(UIManager.instance.root.Find("HospitalPopup(Clone)"));
        Assert.False(item.gameObject.activeSelf);
        UnityHost.TriggerEnter(end.gameObject, body);
        // Expected analytics order: touching the item finishes and starts stage-2 progress points,
        // and the end trigger reports its own index 4 as a finish.
        Assert.Equal(new[] { "FinishLevel 2_1", "StartLevel 2_2", "FinishLevel 2_4" }, Umeng.Analytics.sent.GetRange(sent, 3));
    }
}
