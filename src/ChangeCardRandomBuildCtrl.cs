/*
 * Points the sibling Card's randomBuildCardList at the fear, angry or peace list, so its random
 * build draws from that mood's cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeCardRandomBuildCtrl : MonoBehaviour {

    public List<GameObject> initCardList;
    public List<GameObject> fearCardList;
    public List<GameObject> angryCardList;
    public List<GameObject> peaceCardList;

	// Use this for initialization
	void Start () {
		
	}

    public void ChangeCardToFear()
    {
        this.gameObject.GetComponent<Card>().randomBuildCardList = fearCardList;
        this.gameObject.GetComponent<Card>().chooseCard = true;
    }

    public void ChangeCardToAngry()
    {
        this.gameObject.GetComponent<Card>().randomBuildCardList = angryCardList;
        this.gameObject.GetComponent<Card>().chooseCard = true;
    }

    /// <summary>
    /// Unlike the fear and angry variants, this one leaves chooseCard unchanged.
    /// </summary>
    public void ChangeCardToPeace()
    {
        this.gameObject.GetComponent<Card>().randomBuildCardList = peaceCardList;
    }
}
