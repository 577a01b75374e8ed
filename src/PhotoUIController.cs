/*
 * Pages through the photo list owned by the board's PhotoController, showing one image and its
 * title at a time with left and right buttons. myPhotoList is taken from that controller in Start
 * and again on each PHOTO_CHANGE event. Viewing a photo marks it as seen both here and in the
 * controller, which lowers the hint count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhotoUIController : MonoBehaviour, IListener {
	public Button leftBtn;
	public Button rightBtn;
	public List<PhotoStruct> myPhotoList;
	public Image currentImg;
	public Text currentImgDesc;
	public int currentIndex;

	Board myBoard;
	
	void Start () {
		myBoard = GameObject.FindWithTag ("Board").GetComponent<Board> ();
		Init ();
		leftBtn.onClick.AddListener (LeftBtnClick);
		rightBtn.onClick.AddListener (RightBtnClick);
		EventManager.Instance.AddListener (EVENT_TYPE.PHOTO_CHANGE, this);
	}

	void Init()
	{
		myPhotoList = myBoard.myPhotoController.existPhotoList;
		BuildCurrent ();
	}

	void BuildCurrent()
	{
		if (currentIndex > myPhotoList.Count) {
			currentIndex = 0;
		}
		// An empty list hides the image and the title; ChangeCurrentImg below then sets the
		// buttons from the current index.
		currentImg.gameObject.SetActive (myPhotoList.Count > 0);
		currentImgDesc.gameObject.SetActive (myPhotoList.Count > 0);
		if (myPhotoList.Count <= 1) {
			leftBtn.gameObject.SetActive (false);
			rightBtn.gameObject.SetActive (false);
		} else {
			ChangeToTargetPhoto ();
		}

		ChangeCurrentImg ();
	}

	void RightBtnClick()
	{
		// Example: with 3 photos at index 1 the index becomes 2, and ChangeCurrentImg then hides
		// the right button.
		currentIndex = (myPhotoList.Count - 1 >= currentIndex)?(currentIndex+1):currentIndex;
		ChangeCurrentImg ();
	}

	void LeftBtnClick()
	{
		currentIndex = (currentIndex == 0)?0:(currentIndex-1);
		ChangeCurrentImg ();
	}

	void ChangeCurrentImg()
	{
		// Both buttons are enabled first, then hidden at the ends: left at index 0, right at the
		// last index, e.g. index 2 of 3 photos.
		leftBtn.gameObject.SetActive (true);
		rightBtn.gameObject.SetActive (true);
		ChangeToTargetPhoto ();
		if (currentIndex == 0) {
			leftBtn.gameObject.SetActive (false);
		} 
		if (currentIndex >= myPhotoList.Count - 1) {
			rightBtn.gameObject.SetActive (false);
		}
	}

	public void ChangeToTargetPhoto()
	{
		// An out-of-range index leaves the current image and title as they were.
		if (currentIndex < 0 || currentIndex >= myPhotoList.Count) {
			return;
		}
		PhotoStruct targetPhoto = myPhotoList [currentIndex];
		currentImg.sprite = targetPhoto.imgContent;
		currentImgDesc.text = targetPhoto.title;	
		// RegisterHasSeen runs only the first time a photo is viewed, so the hint count is
		// recomputed only then.
		if (targetPhoto.hasShow == false) {
			targetPhoto.hasShow = true;
			myBoard.myPhotoController.RegisterHasSeen (currentIndex);
			myPhotoList [currentIndex] = targetPhoto;
		}
		myBoard.myPhotoController.existPhotoList [currentIndex] = targetPhoto;
	}



	public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
	{
		if (eventType == EVENT_TYPE.PHOTO_CHANGE)
		{
			Init ();
		}
	}
}
