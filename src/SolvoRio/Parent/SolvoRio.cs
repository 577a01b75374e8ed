/*
 * Forwards game calls to imported native functions. Methods that take a Dictionary first flatten
 * it with SolvoRioUtil.dictionaryToString. The two string getters copy a returned char pointer
 * into a managed string. SolvoRioListener parses each incoming result and routes it by its what
 * code to a static SolvoRioEngine method. ISolvoRioExtend members are implemented explicitly, so
 * they can only be called through that interface.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SolvoRio.Parent
{
	/// <summary>
	/// Unity-side bridge to the native platform library; calls go out through P/Invoke, and results
	/// come back as a single string message to SolvoRioListener on this object.
	/// </summary>
	public class SolvoRio : SolvoRioSingletonForMono<SolvoRio>, ISolvoRio,ISolvoRioExtend
	{
		/// <summary>
		/// Every import binds to the library named by SOLVORIO_PLATFORM; renaming a C# method here
		/// does not change the native symbol, since the entry point is the method name.
		/// </summary>
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)]
		private static extern void SolvoRio_nativeRegister(string unityGameObjectName, string unityMethodName);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)]  
		private static extern void SolvoRio_nativeInit(string gameId,string gameName,bool isLandScape);

		/// <summary>
		/// Only this import, nativeGetUserInfo and nativeGetGaAccountList state Cdecl; the others
		/// use the DllImport default. LPStr passes a null-terminated ANSI char pointer.
		/// </summary>
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM, CallingConvention = CallingConvention.Cdecl)]  
		private static extern void SolvoRio_nativeLogin(bool isAutologin, [MarshalAs(UnmanagedType.LPStr)] string other);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)]  
		private static extern void SolvoRio_nativeSwitchUser();
            
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeUserCenter();
            
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeDebugMode();
            
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativePay(string zoneId,string productID,string productName,int amount,int exchangeRatio, [MarshalAs(UnmanagedType.LPStr)] string extra);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeShowToolbar();   
            
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeHideToolbar();
            
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeHasSwitchUser();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeHasUserCenter();
			
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeScanCodeLogin();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeHasOffelineLogin();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeHasRealNameAuth();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeRealNameAuth();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeOfflineLogin();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeIsLogined();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern int SolvoRio_nativeGetPlatformId();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeSetZoneId(string zoneId);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeHasQuitDialog();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeQuitGameBtn();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeSetActivity();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeLoginOkNorraVel(string roleId,string roleName,string roleLevel,string zoneId,string zoneName,[MarshalAs(UnmanagedType.LPStr)] string extra);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeCreateRoleNorraVel(string roleId,string roleName,string roleLevel,string zoneId,string zoneName,[MarshalAs(UnmanagedType.LPStr)] string extra);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeRoleLevelUpNorraVel(string roleId,string roleName,string zoneId ,string zoneName,string level,[MarshalAs(UnmanagedType.LPStr)] string extra);

		/// <summary>
		/// Returns a raw pointer, which GetUserInfo copies into a managed string.
		/// </summary>
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM, CallingConvention = CallingConvention.Cdecl)]      
		private static extern IntPtr SolvoRio_nativeGetUserInfo();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeOnEvent(string gameId, string eventType, string eventData,int policyType, bool isCollectBaseData);

		//////////////////InnerSdk//////////////
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeLoginExtend(int type, [MarshalAs(UnmanagedType.LPStr)] string extra);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeSendMobileCode(string mobile,string extra);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM, CallingConvention = CallingConvention.Cdecl)]      
		private static extern IntPtr SolvoRio_nativeGetGaAccountList();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeCheckActived(string userId,string channelId,string account);
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeShowActivieView();

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeCloseActiveView();

		/// <summary>
		/// The bool comes back directly, while a separate message with what 81 goes to
		/// CallFunctionResult.
		/// </summary>
		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern bool SolvoRio_nativeCallFunction(string functionName,[MarshalAs(UnmanagedType.LPStr)] string extra);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeShare(int platName,[MarshalAs(UnmanagedType.LPStr)] string shareParams,int type);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeShareWithUI([MarshalAs(UnmanagedType.LPStr)] string shareParams,int type );

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativePushBindAccount(string openId);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeFunLogin(string paramter);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeSetLocalLanguage(string language);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeOpenBaseWeb(string url);

		[DllImport(SolvoRioUtil.SOLVORIO_PLATFORM)] 
		private static extern void SolvoRio_nativeBindLocalNotification(string extra);

		//ISolvoRio
		public void SetListener (string functionName)
		{
			// Sends this object's name and a method name to the native side. For the singleton,
			// the object name is __SolvoRio(Singleton). InitGASDK passes SolvoRioListener as the
			// method name.
			SolvoRio_nativeRegister (gameObject.name, functionName);
		}

		public void InitGASDK (string gameId, string gameName, bool isLandScape)
		{
			// Registration precedes init so that the listener is already in place for the init
			// result, what 8.
			SetListener ("SolvoRioListener");
			SolvoRio_nativeInit (gameId,gameName, isLandScape);
		}

		public void Login (bool isAutologin, string extra)
		{
			SolvoRio_nativeLogin (isAutologin, extra);
		}

		public void Pay (GiantPayInfo payinfo)
		{
			// productPrice is passed as amount and exchangeRate as exchangeRatio.
			SolvoRio_nativePay (
				payinfo.zoneId, payinfo.productId, payinfo.productName, payinfo.productPrice,payinfo.exchangeRate, payinfo.extra
			);
		}

		public void SwitchUser ()
		{
			SolvoRio_nativeSwitchUser ();
		}

		public void UserCenter ()
		{
			SolvoRio_nativeUserCenter ();
		}

		public void EnableDebugGA ()
		{
			SolvoRio_nativeDebugMode ();
		}

		public void ShowToolBar ()
		{
			SolvoRio_nativeShowToolbar ();
		}

		public void HideToolBar ()
		{
			SolvoRio_nativeHideToolbar ();
		}

		public void ScanCodeLogin ()
		{
			SolvoRio_nativeScanCodeLogin ();
		}

		public bool HasUserCenter ()
		{
			return SolvoRio_nativeHasUserCenter ();
		}

		public bool HasSwitchUser ()
		{
			return SolvoRio_nativeHasSwitchUser ();
		}

		public bool HasQuitDialog ()
		{
			return SolvoRio_nativeHasQuitDialog ();
		}

		public void QuitGameBtn ()
		{
			SolvoRio_nativeQuitGameBtn ();
		}

		/// <summary>
		/// A null maps sends an empty extra string.
		/// </summary>
		public void LoginOkZTGame (string roleId, string roleName, string roleLevel, string zoneId, string zoneName, Dictionary<string, string> maps)
		{
			string extra = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeLoginOkNorraVel (roleId, roleName, roleLevel, zoneId, zoneName, extra);
		}

		public void CreateRoleZTGame (string roleId, string roleName, string roleLevel, string zoneId, string zoneName, Dictionary<string, string> maps)
		{
			string extra = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeCreateRoleNorraVel (roleId, roleName, roleLevel, zoneId, zoneName, extra);				
		}

		/// <summary>
		/// The parameter order differs from the two methods above: level comes after zoneName.
		/// </summary>
		public void RoleLevelUpZTGame (string roleId, string roleName, string zoneId, string zoneName, string level, Dictionary<string, string> maps)
		{
			string extra = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeRoleLevelUpNorraVel (roleId, roleName, zoneId, zoneName, level, extra);
		}

		public int GetPlatformId ()
		{
			return SolvoRio_nativeGetPlatformId();
		}

		public void SetZoneId(string id)
		{
			SolvoRio_nativeSetZoneId (id);
		}
			
		public void SetActivity ()
		{
			SolvoRio_nativeSetActivity ();
		}
			
		public bool IsLogined ()
		{
			return SolvoRio_nativeIsLogined ();
		}
			
		public bool HasOfflineLogin()
		{
			return SolvoRio_nativeHasOffelineLogin ();
		}

		public void OfflineLogin()
		{
			SolvoRio_nativeOfflineLogin ();
		}

		public bool HasRealNameAuth ()
		{
			return SolvoRio_nativeHasRealNameAuth ();
		}

		public void RealNameAuth ()
		{
			SolvoRio_nativeRealNameAuth ();
		}

		public string GetUserInfo ()
		{
			// Copies characters up to the first null byte; a zero pointer gives null.
			string str = Marshal.PtrToStringAnsi (SolvoRio_nativeGetUserInfo ());
			return str;
		}
		public void OnGAEvent (string gameId, string eventType, string eventData, int policyType, bool isCollectBaseData)
		{
			SolvoRio_nativeOnEvent (gameId,eventType,eventData,policyType,isCollectBaseData);
		}

		//ISolvoRioExtend:
		void ISolvoRioExtend.LoginExtend (int type, Dictionary<string, string> maps)
		{
			// time holds the flattened maps, not a time value.
			string time = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeLoginExtend (type, time);
		}

		void ISolvoRioExtend.SendMobileCode (string mobile, Dictionary<string, string> maps)
		{
			string time = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeSendMobileCode (mobile,time);
		}

		string ISolvoRioExtend.GetGaAccountList ()
		{
			string str = Marshal.PtrToStringAnsi (SolvoRio_nativeGetGaAccountList ());
			return str;
		}

		void ISolvoRioExtend.CheckActived (string userId, string channelId, string account)
		{
			SolvoRio_nativeCheckActived (userId, channelId, account);
		}

		void ISolvoRioExtend.ShowActivieView ()
		{
			SolvoRio_nativeShowActivieView ();
		}

		void ISolvoRioExtend.CloseActiveView ()
		{
			SolvoRio_nativeCloseActiveView ();
		}

		bool ISolvoRioExtend.CallFunction (string functionName, Dictionary<string, string> maps)
		{
			string parameter = SolvoRioUtil.dictionaryToString(maps);
			return SolvoRio_nativeCallFunction (functionName, parameter);
		}

		public void Share (int platName, string shareParams, int type)
		{
			SolvoRio_nativeShare (platName, shareParams, type);
		}

		public void ShareWithUI (string shareParams, int type)
		{
			SolvoRio_nativeShareWithUI (shareParams, type);
		}
			
		void ISolvoRioExtend.PushBindAccount (string openId)
		{
			// A null or empty openId is only logged, and the native function is not called.
			if (string.IsNullOrEmpty(openId)) {
				Debug.Log ("openId is null ");
				return;
			}
			SolvoRio_nativePushBindAccount (openId);
		}

		void ISolvoRioExtend.FunLogin (Dictionary<string, string> maps)
		{
			string paramter = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeFunLogin (paramter);
		}

		void ISolvoRioExtend.SetLocalLanguage (string language)
		{
			SolvoRio_nativeSetLocalLanguage (language);
		}

		void ISolvoRioExtend.OpenBaseWeb (string url)
		{
			SolvoRio_nativeOpenBaseWeb (url);
		}

		void ISolvoRioExtend.BindLocalNotification (Dictionary<string, string> maps)
		{
			string extra = SolvoRioUtil.dictionaryToString(maps);
			SolvoRio_nativeBindLocalNotification (extra);
		}

		/// <summary>
		/// No C# method here calls it; its name is the one that InitGASDK registers.
		/// </summary>
		private void SolvoRioListener(string message)
		{
			Dictionary<string, string> maps = SolvoRioUtil.stringToDictionary (message);
			// A parse fallback sets what to 1000, which matches no case, so that message is
			// dropped. A non-integer field makes Convert.ToInt32 throw FormatException.
			int code = Convert.ToInt32(maps["code"]);
			int what = Convert.ToInt32(maps["what"]);
			string msg = maps["msg"];
			// Example: what=3&code=0&msg=ok calls PayResult(0, "ok").
			switch (what) {
			case 1:
			case 33:
			case 34:
			case 38:
			case 25:
				SolvoRioEngine.LoginResult(code, msg);
				break;
			case 7:
				// Logout and quit pass their what value, 7 or 4, as retCode rather than the parsed
				// code.
				SolvoRioEngine.LogoutResult(7);
				break;
			case 3:
				SolvoRioEngine.PayResult(code, msg);
				break;
			case 8:
				SolvoRioEngine.InitResult(code);
				break;
			case 4:
				SolvoRioEngine.QuitGameResult(4);
				break;
			case 32:
				SolvoRioEngine.OfflineLoginResult(code, msg);
				break;
			case 48:
				SolvoRioEngine.CheckActivedResult(code);
				break;
			case 49:
				SolvoRioEngine.ActivedResult(code, msg);
				break;
			case 53:
				SolvoRioEngine.MobileCodeResult(code, msg);
				break;
			case 81:
				SolvoRioEngine.CallFunctionResult(code, msg);
				break;
			case 82:
				SolvoRioEngine.ShareResult(code, msg);
				break;
			case 97:
				SolvoRioEngine.PushResult(code, msg);
				break;
			// Any other what value is ignored.
			default:
                break;
			}
		}
	}
}
