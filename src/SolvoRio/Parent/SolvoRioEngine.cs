/*
 * Static hub between the game and the native bridge. Instance returns the SolvoRio singleton typed
 * as ISolvoRio. Each Result method is called from SolvoRioListener and raises its matching static
 * event. Every Result method checks its event for null, so a result with no subscriber is dropped.
 * Because the events are static, subscribers stay referenced until they unsubscribe.
 */
namespace SolvoRio.Parent
{
	using UnityEngine;

	public class SolvoRioEngine
	{		
		private static ISolvoRio _basePlatform;

		/// <summary>
		/// The first access creates the singleton GameObject through SolvoRio.Instance and caches
		/// it. ISolvoRioExtend calls need a cast from this ISolvoRio reference.
		/// </summary>
		public static ISolvoRio Instance {
			get {
				if(_basePlatform == null){
					_basePlatform = SolvoRio.Instance;
				}
				return _basePlatform;
			}
		}

		#region OnComplete
		public delegate void InitCompleteHandler(int retCode);
		public delegate void LoginCompleteHandler(int retCode, string json);
		public delegate void PayCompleteHandler(int retCode, string orderJson);
		public delegate void LogoutCompleteHandler(int retCode);
		public delegate void QuitGameButtonCompleteHandler(int retCode);
		public delegate void OfflineLoginCompleteHandler(int retCode, string json);
		public delegate void CheckActivedCompleteHandler (int retCode);
		public delegate void ActiveResultCompleteHandler (int retCode, string json);
		public delegate void SendMobileCodeCompleteHandler (int retCode, string json);
		public delegate void CallFunctionCompleteHandler (int retCode, string json);
		public delegate void ShareCompleteHandler (int retCode, string json);
		public delegate void PushCompleteHandler (int retCode, string json);

		public static event InitCompleteHandler OnInitComplete;
		public static event LogoutCompleteHandler OnLogoutComplete;
		public static event QuitGameButtonCompleteHandler OnQuitGameButtonComplete;
		public static event LoginCompleteHandler OnLoginComplete;
		public static event PayCompleteHandler OnPayComplete;
		public static event OfflineLoginCompleteHandler OnOfflineLoginComplete;
		public static event CheckActivedCompleteHandler OnCheckActivedComplete;
		public static event ActiveResultCompleteHandler OnActiveResultComplete;
		public static event SendMobileCodeCompleteHandler OnMobileCodeComplete;
		public static event CallFunctionCompleteHandler OnCallFunctionComplete;
		public static event ShareCompleteHandler OnShareComplete;
		public static event PushCompleteHandler OnPushComplete;

		#endregion

		#region SDK Result Callback
		public static void InitResult(int retCode)
		{
			if (OnInitComplete != null) {
				OnInitComplete (retCode);
			}
		}

		/// <summary>
		/// Called for what values 1, 25, 33, 34 and 38 alike, so handlers cannot tell from their
		/// arguments which of these arrived.
		/// </summary>
		public static void LoginResult(int retCode, string json)
		{
			if (OnLoginComplete != null) {
				OnLoginComplete (retCode, json);
			}
		}

		public static void PayResult(int retCode, string orderJson)
		{
			if (OnPayComplete != null) {
				OnPayComplete (retCode, orderJson);
			}
		}

		// callback when user logout completed
		public static void LogoutResult(int retCode)
		{
			if (OnLogoutComplete != null) {
				OnLogoutComplete (retCode);
			}
		}

		public static void QuitGameResult(int retCode)
		{
			if (OnQuitGameButtonComplete != null) {
				OnQuitGameButtonComplete (retCode);
			}
		}

		public static void OfflineLoginResult(int retCode, string json)
		{
			if (OnOfflineLoginComplete != null) {
				OnOfflineLoginComplete (retCode, json);
			}
		}

		public static void CheckActivedResult (int retCode)
		{
			if (OnCheckActivedComplete != null) {
				OnCheckActivedComplete (retCode);
			}
		}

		public static void ActivedResult (int retCode, string json)
		{
			if (OnActiveResultComplete != null) {
				OnActiveResultComplete (retCode, json);
			}
		}

		public static void MobileCodeResult (int retCode, string json)
		{
			if (OnMobileCodeComplete != null) {
				OnMobileCodeComplete (retCode, json);
			}
		}

		public static void CallFunctionResult (int retCode, string json)
		{
			if (OnCallFunctionComplete != null) {
				OnCallFunctionComplete (retCode, json);
			}
		}

        public static void ShareResult (int retCode, string json)
		{
			if (OnShareComplete != null) {
				OnShareComplete (retCode, json);
			}
		}

		public static void PushResult (int retCode, string json)
		{
			if (OnPushComplete != null) {
				OnPushComplete (retCode, json);
			}
		}
		#endregion
	}
}
