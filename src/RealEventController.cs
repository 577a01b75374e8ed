/*
 * Hands each incoming card's data to the next item controller in a fixed list, in round-robin
 * order, and asks the Board object to build a UI popup for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RealEventController : MonoBehaviour {

    public List<ItemController> myItemControllerList;
	// Use this for initialization
	void Start () {
		
	}

    public void InsertToCurrentEvent(CardDataStruct cardData)
    {
        ItemController tmpC = myItemControllerList[currentCounter];
        ProcessCounter();
        GameObject.FindWithTag("Board").GetComponent<Board>().BuildUIPopup(tmpC, cardData);
    }


    public int currentCounter = 0;
    void ProcessCounter()
    {
        // Wraps to 0 after the last index, so with three controllers the counter runs 0, 1, 2, 0.
        currentCounter = currentCounter == myItemControllerList.Count - 1 ? currentCounter = 0 : ++currentCounter;
    }

}
