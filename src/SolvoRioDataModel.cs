using System;

/// <summary>
/// JSON shape returned on login; JsonUtility needs Serializable and public fields.
/// </summary>
[Serializable]
public class GameLoginInfo
{
	public string account;
	public string sign;
	public GameUserEntityInfo entity;
	//游戏接入方返回的用户ID
	public string accid;
	public string token;
}

/// <summary>
/// JSON shape returned by GetUserInfo when already logged in at init.
/// </summary>
[Serializable]
public class GameUserInfo
{
	public string channel;
	public string sign;
	public string accid;
	public GameUserEntityInfo entity;
	public string gaplaySign;
}

[Serializable]
public class GameUserEntityInfo
{
	/// <summary>
	/// 用户唯一OpenID
	/// </summary>
	public string openid;
	/// <summary>
	/// 用户平台帐号
	/// </summary>
	public string account;
	/// <summary>
	/// 区分openid来源 与type一致
	/// 0为手动登录（通过平台账号体系登录） 
	/// 1、qq平台登录帐号
	/// 2、新浪平台登录帐号
	/// 3、微信平台登录账户
	/// 4、渠道登录帐号
	/// </summary>
	public int account_type;
	/// <summary>
	/// 区分openid来源 与account_type一致
	/// 0为手动登录（通过平台账号体系登录） 
	/// 1、qq平台登录帐号
	/// 2、新浪平台登录帐号
	/// 3、微信平台登录账户
	/// 4、渠道登录帐号
	/// </summary>
	public int type;
	/// <summary>
	/// Token时间戳
	/// </summary>
	public int time;
}

[Serializable]
public class PlatformLoginEvent
{
	public string openid;
	public string account;
	//openid的来源
	public int openidtype;
	//系统语言
	public string syslanguage;
	//角色ID
	public string charid;
	//服务器ID
	public int zoneid;
}

/// <summary>
/// Payload for the 1020 event, sent after platform login.
/// </summary>
[Serializable]
public class GameLoginEvent
{
	public string openid;
	public string account;
	//角色ID
	public string charid;
	//服务器ID
	public int zoneid;
}

/// <summary>
/// Shared payload for the custom 2006 events; taskid tells the kinds apart.
/// </summary>
[Serializable]
public class GameEventInfo
{
	public string openid;
	public string account;
	//角色ID
	public string charid;
	//服务器ID
	public int zoneid;
	//当前角色等级
	public int level;
	public string tasktype;
	public string subtasktype;
	public string scenesname;
	public int taskid;
	public string taskname;
	public string subtaskname;
	public string actiontype;
	public string keyvalue;
}
