/*
 * Runs the part sequence for a scene from an ordered object list. Start hides every entry,
 * subscribes to OPEN_PART and FINISH_THIS_PART, and shows entry 6. OPEN_PART shows a fixed entry
 * per category after the given wait; FINISH_THIS_PART waits, then advances partIndex and shows
 * that entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class Level11Controller: MonoBehaviour, IListener {

	public List<GameObject> showGameObjectList;
	public int partIndex = 0;

	// Use this for initialization
	void Start () {
		//init all object list
		showGameObjectList.ForEach (x => {
			x.gameObject.SetActive(false);
		}
		);

		EventManager.Instance.AddListener (EVENT_TYPE.OPEN_PART, this);
		EventManager.Instance.AddListener (EVENT_TYPE.FINISH_THIS_PART, this);
		// The list needs at least seven entries, or this index throws.
		showGameObjectList [6].gameObject.SetActive (true);
	}

	public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null) {
		switch (eventType) {
		case EVENT_TYPE.OPEN_PART:
			// The cast assumes OPEN_PART and FINISH_THIS_PART always carry an OpenPartPara; any
			// other type throws InvalidCastException.
			ActivePhone((OpenPartPara)param);
			break;
		case EVENT_TYPE.FINISH_THIS_PART:
			FinishPart((OpenPartPara)param);
			break;
		default:
			break;
		}
	}

	public void FinishPart(OpenPartPara param){
		StartCoroutine(WaitAndFinish( param.waitTime ,param.category ));
	}

	/// <summary>
	/// The category is ignored. With seven entries and partIndex 6, the index becomes 7 and nothing
	/// is shown.
	/// </summary>
	public IEnumerator WaitAndFinish(float waitTime, PART_CATEGORY inCategory) {
		print ("here");
		yield return new WaitForSeconds(waitTime);
		//important !!! this scene is for part with 11
		partIndex++;
		if (partIndex >= showGameObjectList.Count) {
			//game Finish
		} else {
			showGameObjectList [partIndex].gameObject.SetActive (true);
		}
	}


	public void ActivePhone(OpenPartPara param ){
		StartCoroutine(WaitAndActive( param.waitTime,param.category ));
	}
	public IEnumerator WaitAndActive(float waitTime, PART_CATEGORY inCategory) {
		yield return new WaitForSeconds(waitTime);
		// Only TEXT, PHONE and PHONE_TALK map to entries 0, 1 and 2; other categories show
		// nothing.
		switch (inCategory) {
		//load Text
		case PART_CATEGORY.TEXT:
			showGameObjectList [0].gameObject.SetActive (true);
			break;
		//load Chat
		case PART_CATEGORY.PHONE:
			showGameObjectList [1].gameObject.SetActive (true);
			break;
		//load Talk
		case PART_CATEGORY.PHONE_TALK:
			showGameObjectList [2].gameObject.SetActive (true);
			break;
		default:
			break;
		}

	}
}
