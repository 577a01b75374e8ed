using UnityEngine;

/// <summary>
/// Static wrapper for Umeng analytics.
/// </summary>
public class UMengSDKManager
{
	private static readonly string strAppKey = "YOUR_UMENG_APP_KEY";
	private static readonly string strChannelID = "pelnovio";
	public static bool isInit;

	/// <summary>
	/// 初始化UMengSDK
	/// </summary>
	public static void InitSDK()
	{
        if (!UMengSDKManager.isInit)
        {
            UMengSDKManager.isInit = true;
            Umeng.Analytics.StartWithAppKeyAndChannelId(UMengSDKManager.strAppKey, UMengSDKManager.strChannelID);
            Umeng.Analytics.SetLogEnabled(true);
        }
	}

	/// <summary>
	/// 游戏内容：关卡开始事件
	/// </summary>
	/// <param name="nStage">关卡阶段</param>
    /// <param name="nSceneID">场景ID</param>
	public static void AddLevelStartEvent(int nStage, int nSceneID)
	{
        // Entering stage n first marks stage n-1 of the same scene as finished. Stage 1 has
        // nothing before it.
        if (1 < nStage)
        {
            AddLevelEndEvent(nSceneID, nStage - 1, true);
        }

        // Level id format is sceneID_stage, so scene 4, stage 2 gives "4_2".
        string strLevelID = nSceneID.ToString() + "_" + nStage.ToString();
		Umeng.GA.StartLevel(strLevelID);
	}

	/// <summary>
    /// 游戏内容：关卡结束事件
	/// </summary>
    /// <param name="nSceneID">场景ID</param>
	/// <param name="nStage">关卡阶段</param>
	/// <param name="isSuccess">是否成功</param>
	public static void AddLevelEndEvent(int nSceneID, int nStage, bool isSuccess)
	{
        string strLevelID = nSceneID.ToString() + "_" + nStage.ToString();
        if (isSuccess)
        {
            Umeng.GA.FinishLevel(strLevelID);
        }
        else
        {
            Umeng.GA.FailLevel(strLevelID);
        }
	}

	/// <summary>
	/// 游戏内容：关卡难度选择
	/// </summary>
	/// <param name="nSceneID">场景ID</param>
	/// <param name="nChoose">选择</param>
	public static void AddLevelChooseDifficulty(int nSceneID, int nChoose)
	{
		Umeng.Analytics.Event("difficultychoose", nSceneID + "_" + nChoose);
	}

	/// <summary>
	/// 游戏内容：增加红心事件
	/// </summary>
	/// <param name="strKey">红心类型标识</param>
	/// <param name="strValue">数量</param>
	public static void AddRedHeartEvent(string strKey, string strValue)
	{
		Umeng.Analytics.Event("addheart", strKey + "_" + strValue);
	}

	/// <summary>
	/// 游戏内容：减少红心事件
	/// </summary>
	/// <param name="strKey">红心类型标识</param>
	/// <param name="strValue">数量</param>
	public static void ReduceRedHeartEvent(string strKey, string strValue)
	{
		Umeng.Analytics.Event("reduceheart", strKey + "_" + strValue);
	}

	/// <summary>
	/// 游戏内容：增加小姐姐卡星级数事件
	/// </summary>
	/// <param name="nNum">数量</param>
	public static void AddXiaoJieJieCardStarEvent(int nNum)
	{
		Umeng.Analytics.Event("xjjstar", nNum.ToString());
	}
}
