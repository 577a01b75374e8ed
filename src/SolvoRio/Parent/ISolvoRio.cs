/*
 * Defines the platform bridge the game calls for login, payment, account, sharing and analytics
 * reporting, plus the numeric codes that identify each kind of platform result. ISolvoRio inherits
 * ISolvoRioExtend, so a single implementation must supply both member sets. Several actions come
 * with a matching Has query that reports whether the platform offers them.
 */
using System.Collections.Generic;

namespace SolvoRio.Parent
{
    /// <summary>
    /// The codes are explicit and not in numeric order (QUIT is 4 while INIT is 8), so match them
    /// by value and never by position.
    /// </summary>
    public enum SolvoRioType
    {
        ZTGAME_LOGIN = 1,
        ZTGAME_PAY = 3,
        ZTGAME_LOGOUT = 7,
        ZTGAME_INIT = 8,
        ZTGAME_QUIT = 4,
        ZTGAME_SCANCODE_LOGIN = 25,
        ZTGAME_OFFLINE_LOGIN = 32,
        ZTGAME_ACCOUNT_BIND = 33,
        ZTGAME_REALNAME_AUTH = 34,
        ZTGAME_THIRD_PARY_LOGIN = 38,
        ZTGAME_NEED_CHECK_ACTIVED = 48,
        ZTGAME_ACTIVE_RESULT = 49,
        ZTGAME_GA_SENDMOBILE_CODE = 53,
        ZTGAME_CALL_FUNCTION = 81,
        ZTGAME_SHARE = 82,
        ZTGAME_XG_PUSH = 97,
    }

    /// <summary>
    /// Platform bridge for login, payment, account and reporting calls; the extended calls are
    /// inherited from ISolvoRioExtend.
    /// </summary>
    public interface ISolvoRio : ISolvoRioExtend
    {
        void InitGASDK(string gameid, string gameName, bool isLandScape);
        void EnableDebugGA();
        void Login(bool isAutologin, string extra);
        void SwitchUser();
        void UserCenter();
        void ScanCodeLogin();
        bool IsLogined();
        /// <summary>
        /// Each Has query pairs with an action: HasOfflineLogin with OfflineLogin, HasRealNameAuth
        /// with RealNameAuth, HasUserCenter with UserCenter, HasSwitchUser with SwitchUser and
        /// HasQuitDialog with QuitGameBtn.
        /// </summary>
        bool HasOfflineLogin();
        void OfflineLogin();
        bool HasRealNameAuth();
        void RealNameAuth();
        string GetUserInfo();
        void Pay(GiantPayInfo payinfo);
        void ShowToolBar();
        void HideToolBar();
        int GetPlatformId();
        void SetZoneId(string id);
        void SetActivity();
        void OnGAEvent(string gameId, string eventType, string eventData, int policyType, bool isCollectBaseData);
        bool HasUserCenter();
        bool HasSwitchUser();
        bool HasQuitDialog();
        void QuitGameBtn();
        /// <summary>
        /// The three role-reporting calls take the same role and zone strings plus an extra string
        /// map. RoleLevelUpZTGame drops roleLevel and takes level after the zone fields instead.
        /// </summary>
        void LoginOkZTGame(string roleID, string roleName, string roleLevel, string zoneId, string zoneName, Dictionary<string, string> maps);
        void CreateRoleZTGame(string roleId, string roleName, string roleLevel, string zoneId, string zoneName, Dictionary<string, string> maps);
        void RoleLevelUpZTGame(string roleId, string roleName, string zoneId, string zoneName, string level, Dictionary<string, string> maps);
    }

    public interface ISolvoRioExtend
    {
        /// <summary>
        /// type is expected to be one of the SolvoRioType codes, passed as an int.
        /// </summary>
        void LoginExtend(int type, Dictionary<string, string> maps);
        void SendMobileCode(string mobile, Dictionary<string, string> maps);
        string GetGaAccountList();
        void CheckActived(string userId, string channelId, string account);
        void ShowActivieView();
        void CloseActiveView();
        bool CallFunction(string functionName, Dictionary<string, string> maps);
        /// <summary>
        /// Share takes the target as an int and the content as one string, while ShareWithUI takes
        /// no target argument.
        /// </summary>
        void Share(int platName, string shareParams, int type);
        void ShareWithUI(string shareParams, int type);
        void PushBindAccount(string openId);
        void FunLogin(Dictionary<string, string> maps);
        void SetLocalLanguage(string language);
        void OpenBaseWeb(string url);
        void BindLocalNotification(Dictionary<string, string> maps);
    }
}
