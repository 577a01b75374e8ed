/*
 * Holds a card's text and choice buttons, and in Start looks up the Board component on the object
 * tagged "Board"; InitCard does nothing yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardManager : MonoBehaviour {

	public Text cardContentText;
	public List<Button> chooseBtnList;
	private List<KeyValuePair<string,int>> answerEffectList;

	Board myBoard;

	#region Monobehavior

	void Start () {
		
		myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
	}
	#endregion

	public void InitCard(CardDataStruct inData){


	}
}
