/*
 * Counts finished downloads and, from the second one on, posts FINISH_THIS_PART with a one-second
 * wait parameter; the Unity callbacks and OnEvent do nothing.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class DownloadAppCtrl: MonoBehaviour, IListener {

	int downloadsFinished = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null) {
		
	}

	public void DownloadFinished() {
		downloadsFinished++;
		// Because the test is >= 2, every call after the second posts FINISH_THIS_PART again.
		if (downloadsFinished >= 2) {
			OpenPartPara para = new OpenPartPara(1f);
			EventManager.Instance.PostNotification (EVENT_TYPE.FINISH_THIS_PART, this, para);
		}
	}

}
