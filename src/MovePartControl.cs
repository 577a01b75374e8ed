/*
 * Chooser panel with one button per part: pressing a button moves the cards to that part through
 * the parent CreateController and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MovePartControl: MonoBehaviour {

	public List<Button> changeBtnList;
	public Button closeBtn;
	public CreateController father;

	// Use this for initialization
	void Start () {
		father = GetComponentInParent<CreateController> ();
		closeBtn.onClick.AddListener(CloseClicked);
		for (int i = 0; i < changeBtnList.Count; i++) {
			// Copies the index so each handler keeps its own value instead of sharing the loop
			// variable.
			var tmp = i;
			changeBtnList [i].onClick.AddListener (delegate {
				BtnClicked (tmp);
			});
		}
	}
	
	void BtnClicked (int inIndex) {
		//change all card to right part
		father.MoveNovelPart(inIndex);
		//close view
		CloseClicked();
	}

	public void InsertValue(int totalPart){
		changeBtnList.ForEach (x => {
			x.gameObject.SetActive(false);
		}
		);
		// Shows the first totalPart buttons; a totalPart above the list's Count throws
		// ArgumentOutOfRangeException.
		for (int i = 0; i < totalPart; i++) {
			changeBtnList [i].gameObject.SetActive (true);
		}
	}

	public void CloseClicked(){
		this.gameObject.SetActive(false);
	}
}
