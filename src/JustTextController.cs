/*
 * After timeInterval seconds it posts FINISH_THIS_PART for a TEXT part with a one-second wait and
 * turns its own GameObject off.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class JustTextController: MonoBehaviour, IListener {

	float timer = 0f;
	public float timeInterval = 4f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > timeInterval) {
			OpenPartPara para = new OpenPartPara (PART_CATEGORY.TEXT, 1f);
			EventManager.Instance.PostNotification (EVENT_TYPE.FINISH_THIS_PART, this, para);
			// Deactivating stops Update; timer is never reset, so re-enabling the object posts
			// again on the next frame.
			this.gameObject.SetActive (false);
		}
	}
	public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null) {
		
	}

}
