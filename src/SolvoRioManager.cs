/*
 * Wraps the SolvoRio analytics engine. InitSDK registers the init and login handlers once and
 * starts the engine, and those handlers fill the static openid, account, openidtype and charid
 * from the user JSON. These cached fields are copied into every event, so an event sent before a
 * login completes carries empty identity strings. Gameplay events are all sent with code "2006"
 * and a fixed taskid per method, while a login sends a platform login event followed by a game
 * login event.
 */
using UnityEngine;
using SolvoRio.Parent;

public class SolvoRioManager
{
	private static readonly string strGameID = "YOUR_GAME_ID";
	private static readonly string strGameName = "三十岁";
	public static bool isInit = false;
	/// <summary>
	/// The identity fields start empty and are overwritten by each successful callback that carries
	/// user data.
	/// </summary>
	private static string openid = string.Empty;
	private static string account = string.Empty;
	private static string charid = string.Empty; 
	/// <summary>
	/// Copied from the entity's type field, not from account_type.
	/// </summary>
	private static int openidtype;
	private static SolvoRioEngine.InitCompleteHandler initCompleteHandler;
	private static SolvoRioEngine.LoginCompleteHandler loginCompleteHandler;

	public static void InitSDK()
	{
        // Subscribing only inside this guard stops the handlers from being added twice, which
        // would send every login event twice; the retry in OnSDKInitComplete calls InitGASDK
        // directly and does not pass through here.
        if (!SolvoRioManager.isInit)
        {
            SolvoRioManager.isInit = true;
            // The handlers are attached before InitGASDK starts, so its completion always finds
            // them registered.
            SolvoRioEngine.OnInitComplete += SolvoRioManager.OnSDKInitComplete;
            SolvoRioEngine.OnLoginComplete += SolvoRioManager.OnSDKLoginComplete;
            SolvoRioEngine.Instance.InitGASDK(SolvoRioManager.strGameID, SolvoRioManager.strGameName, true);
            SolvoRioEngine.Instance.EnableDebugGA();
        }
	}

	/// <summary>
	/// 游戏自定义关卡阶段 
	/// -- 起止阶段 
	/// -- 卡死阶段 
	/// -- 正常通关阶段 
	/// -- 拖后腿阶段
	/// 游戏自定义
	/// </summary>
    public static void AddLevelStageEvent(int nStage, int nSceneID)
    {
        // zoneid and level are always 0; subtaskname carries the scene id and actiontype carries
        // the stage, both as decimal strings.
        string strJson = JsonUtility.ToJson(new GameEventInfo()
            {
                openid = openid
                ,account = account
                ,charid = charid
                ,zoneid = 0
                ,level = 0
                ,tasktype = "主线任务"
                ,subtasktype = "红"
                ,scenesname = "无"
				,taskid = 1
                ,taskname = "关键位置打点"
                ,subtaskname = nSceneID.ToString()
                ,actiontype = nStage.ToString()
				,keyvalue = string.Empty
            }
        );

        // Every gameplay event method here uses event code "2006", and taskid values 1 to 5 tell
        // them apart.
        SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "2006", strJson, 0, true);
    }

	/// <summary>
	/// 游戏自定义关卡难度选择
	/// </summary>
	public static void AddLevelChooseDifficulty(int nSceneID, int nChoose)
	{
		// Same layout as AddLevelStageEvent but with taskid 2: subtaskname holds the scene id and
		// actiontype holds the chosen option.
		string strJson = JsonUtility.ToJson(new GameEventInfo()
            {
                openid = openid
                ,account = account
                ,charid = charid
                ,zoneid = 0
                ,level = 0
                ,tasktype = "活动任务"
                ,subtasktype = "紫"
                ,scenesname = "无"
                ,taskid = 2
                ,taskname = "关卡难度选择"
                ,subtaskname = nSceneID.ToString()
                ,actiontype = nChoose.ToString()
                ,keyvalue = string.Empty
            }
        );
		
		SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "2006", strJson, 0, true);
	}

	/// <summary>
	/// 游戏自定义增加红心事件
	/// </summary>
	public static void AddRedHeartEvent(string strKey, string strValue)
	{
		// Uses taskid 3, and the key and value strings are passed through unchanged.
		string strJson = JsonUtility.ToJson(new GameEventInfo()
            {
                openid = openid
                ,account = account
                ,charid = charid
                ,zoneid = 0
                ,level = 0
                ,tasktype = "活动任务"
                ,subtasktype = "紫"
                ,scenesname = "无"
                ,taskid = 3
                ,taskname = "增加红心"
                ,subtaskname = strKey
                ,actiontype = strValue
                ,keyvalue = string.Empty
            }
        );
		
		SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "2006", strJson, 0, true);
	}

	/// <summary>
	/// 游戏自定义减少红心事件
	/// </summary>
	public static void ReduceRedHeartEvent(string strKey, string strValue)
	{
		// Matches AddRedHeartEvent except for taskid 4 and its task name.
		string strJson = JsonUtility.ToJson(new GameEventInfo()
            {
                openid = openid
                ,account = account
                ,charid = charid
                ,zoneid = 0
                ,level = 0
                ,tasktype = "活动任务"
                ,subtasktype = "紫"
                ,scenesname = "无"
                ,taskid = 4
                ,taskname = "减少红心"
                ,subtaskname = strKey
                ,actiontype = strValue
                ,keyvalue = string.Empty
            }
        );
		
		SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "2006", strJson, 0, true);
	}

	/// <summary>
	/// 游戏自定义增加小姐姐卡星级数事件
	/// </summary>
	public static void AddXiaoJieJieCardStarEvent(int nNum)
	{
		// Uses taskid 5; subtaskname is left empty and the count goes in actiontype.
		string strJson = JsonUtility.ToJson(new GameEventInfo()
			{
                openid = openid
				,account = account
                ,charid = charid
                ,zoneid = 0
                ,level = 0
				,tasktype = "活动任务"
				,subtasktype = "紫"
				,scenesname = "无"
                ,taskid = 5
                ,taskname = "小姐姐卡星级数"
				,subtaskname = string.Empty
				,actiontype = nNum.ToString()
				,keyvalue = string.Empty
			}
		);

		SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "2006", strJson, 0, true);
	}

	/// <summary>
	/// Platform login event
	/// </summary>
	private static void AddPlatformLoginEvent()
	{
		// syslanguage is fixed to "zh-CN" rather than read from the device, and openidtype comes
		// from the last login callback.
		string strJson = JsonUtility.ToJson(new PlatformLoginEvent()
            {
                openid = openid
                ,account = account
                ,openidtype = openidtype
                ,syslanguage = "zh-CN"
                ,charid = charid
                ,zoneid = 0
            }
        );
		
		SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "1010", strJson, 0, true);
	}

	/// <summary>
	/// Game server login event
	/// </summary>
	private static void AddGameLoginEvent()
	{
		// Sent right after the platform login event, with the same identity fields except
		// openidtype and syslanguage.
		string strJson = JsonUtility.ToJson(new GameLoginEvent()
            {
                openid = openid
                ,account = account
                ,charid = charid
                ,zoneid = 0
            }
        );
		
		SolvoRioEngine.Instance.OnGAEvent(SolvoRioManager.strGameID, "1020", strJson, 0, true);
	}

    private static void OnSDKInitComplete(int nRetCode)
    {
        // Only a return code of 0 counts as success; any other code calls InitGASDK again, so each
        // failed result starts another init attempt.
        if (0 == nRetCode)
        {
            // If the user is already logged in, the stored user JSON is read directly; otherwise a
            // login is requested, and OnSDKLoginComplete, subscribed in InitSDK, receives the
            // engine's login-complete result.
            if (SolvoRioEngine.Instance.IsLogined())
            {
                string strJson = SolvoRioEngine.Instance.GetUserInfo();
                if (string.IsNullOrEmpty(strJson))
                {
                    Debug.LogError("User information is empty!");
                    return;
                }

                // charid comes from the top-level accid, and the other fields come from the nested
                // entity object.
                GameUserInfo userInfo = JsonUtility.FromJson<GameUserInfo>(strJson);
                openid = userInfo.entity.openid;
                account = userInfo.entity.account;
                openidtype = userInfo.entity.type;
                charid = userInfo.accid;

                AddPlatformLoginEvent();
                AddGameLoginEvent();
            }
            else
            {
                SolvoRioEngine.Instance.LoginExtend(0, null);
            }
        }
        else
        {
            SolvoRioEngine.Instance.InitGASDK(SolvoRioManager.strGameID, SolvoRioManager.strGameName, true);
        }
    }

    private static void OnSDKLoginComplete(int nRetCode, string strJson)
    {
        // A non-zero code or empty JSON logs an error, keeps the previous identity fields and
        // sends no login events.
        if (0 != nRetCode)
        {
            Debug.LogError("Login fail! nRetCode: " + nRetCode);
            return;
        }

        if (string.IsNullOrEmpty(strJson))
        {
            Debug.LogError("User information is empty!");
            return;
        }

        // Uses the same field mapping as OnSDKInitComplete, but parses the JSON as GameLoginInfo.
        GameLoginInfo loginInfo = JsonUtility.FromJson<GameLoginInfo>(strJson);
        openid = loginInfo.entity.openid;
        account = loginInfo.entity.account;
        openidtype = loginInfo.entity.type;
        charid = loginInfo.accid;

        AddPlatformLoginEvent();
        AddGameLoginEvent();
    }
}
