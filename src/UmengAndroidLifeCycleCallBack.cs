/*
 * Keeps itself alive across scene loads and forwards app pause, resume and quit events to Umeng
 * Analytics.
 */
using UnityEngine;
using Umeng;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(this.transform.gameObject);
	}


	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			Analytics.onPause();
		}
		else
		{
			Analytics.onResume();
		}
	}

	void OnApplicationQuit()
	{
		Analytics.onKillProcess();
	}
}
