/*
 * Panel for the end of a game that shows a message and, unless the game was failed, a next button
 * that moves the parent CreateController on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverCtrl : MonoBehaviour {

	public Button nextBtn;
	public Text descText;
	public CreateController father;

	// Use this for initialization
	void Start () {
		// Replaces any father set in the inspector with the nearest CreateController up the
		// hierarchy.
		father = GetComponentInParent <CreateController>();
		nextBtn.onClick.AddListener(BtnClicked);
	}

	public void setCotnent(string content, bool isFail) {
		descText.text=content;
		if (isFail) {
			nextBtn.gameObject.SetActive (false);
		} else {
			nextBtn.gameObject.SetActive (true);
		}
	}

	public void BtnClicked(){
		//游戏结束！
		father.MoveToNextPart ();
		// Hides the panel only after MoveToNextPart returns.
		this.gameObject.SetActive(false);
	}
}
