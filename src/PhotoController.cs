/*
 * Holds the full photo catalogue and the subset the player has unlocked, and reports changes
 * through EventManager. AddImageToMobile copies a catalogue entry into existPhotoList and posts
 * PHOTO_CHANGE. RegisterHasSeen marks an entry as shown. Each of these, and Start, reruns
 * CalcHintNum, which posts the count of unseen photos as a HINT_COUNT_CHANGE event.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotoController : MonoBehaviour, IListener {

	public List<PhotoStruct> allPhotoList;
	public List<PhotoStruct> existPhotoList;

	Board myBoard;

	void Awake()
	{
		myBoard = GameObject.FindWithTag ("Board").GetComponent<Board> ();
	}

	void Start () {
		existPhotoList = new List<PhotoStruct>();
		CalcHintNum ();
	}

	public void AddImageToMobile(int _index)
	{
		// Unknown indices are ignored and post no event; an index already unlocked is added again.
		bool hasValue = allPhotoList.Exists (x => x.index == _index);
		if (hasValue)
		{
			PhotoStruct targetStruct = allPhotoList.Find (x => x.index == _index);
			existPhotoList.Add (targetStruct);
			CalcHintNum ();
			EventManager.Instance.PostNotification (EVENT_TYPE.PHOTO_CHANGE, this);
		}

	}

	public void RegisterHasSeen(int inIndex)
	{
		// The entry is read, flagged and stored back at the same position; inIndex must lie within
		// existPhotoList.
		PhotoStruct tempStruct = existPhotoList [inIndex];
		tempStruct.hasShow = true;
		existPhotoList [inIndex] = tempStruct;
		CalcHintNum ();
	}

	public void CalcHintNum()
	{
		int newCount = 0;
		// Example: three unlocked photos, one already shown, posts a count of 2.
		for (int i = 0; i < existPhotoList.Count; i++) {
			if (existPhotoList [i].hasShow == false) {
				newCount += 1;
			}
		}
		Event_HINT_COUNT_CHANGE_Struct tempEt = new Event_HINT_COUNT_CHANGE_Struct(HintCategory.Photo, newCount);
		EventManager.Instance.PostNotification (EVENT_TYPE.HINT_COUNT_CHANGE, this, tempEt);
	}
	public void OnEvent (EVENT_TYPE eventType, Component sender, Object param = null)
	{
	}
}
