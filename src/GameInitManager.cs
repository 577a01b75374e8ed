/*
 * Runs one-time startup: it targets 30 fps, keeps the screen awake, enables the Bugly exception
 * handler, then starts both analytics SDKs.
 */
using UnityEngine;

public class GameInitManager
{
    private const string BuglyAppIDForAndroid = "YOUR_BUGLY_APP_ID";
    private const string BuglyAppIDForiOS = "YOUR_BUGLY_APP_ID";
    private static bool isInit = false;

    public static void Init()
    {
        // The static flag makes every later Init call do nothing.
        if (GameInitManager.isInit)
        {
            return;
        }
        GameInitManager.isInit = true;
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        BuglyAgent.InitWithAppId(GameInitManager.BuglyAppIDForAndroid);
        BuglyAgent.EnableExceptionHandler();
        SolvoRioManager.InitSDK();
        UMengSDKManager.InitSDK();
    }
}
