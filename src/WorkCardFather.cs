/*
 * Runs a card deck for a Unity scene. It keeps a draw pile (currentCardList) and a discard pile
 * (dropCardList) of WorkCard components on inactive prefab copies parented under this object.
 * Cards enter either shuffled in (AddCardToStack) or at the front (SetToTop). GetCard draws from
 * the front and activates the card. ReStart and FinallyPlot rebuild the piles between seasons, and
 * every change refreshes the two count texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkCardFather : MonoBehaviour , IWorkListener
{
	public GameObject workCardGo;
	public GameObject moyuCardGo;
	public GameObject xiaojiejieCardGo;
	public GameObject jiabanCard;
	public GameObject imageCard;
	public GameObject deadlineCard;
	public GameObject hoildayCad;

	[Header("剧情相关的卡")]
	public GameObject hrInit;
	public GameObject seasonTwoGo;
	public GameObject seasonThreeGo;
	public GameObject seasonFourGo;
	public GameObject seasonFour2Go;
	public GameObject decideGo;
	public GameObject decide2Go;
	public GameObject idleGo;
	public GameObject fearGo;
	public GameObject escapeGo;
	public GameObject resignGo;

	public Text cemeteryNumText;
	public Text cardStackNumText;

	//当前剩余卡牌
	public List <WorkCard> currentCardList;
	//打完扔掉的卡，打完剩余卡堆里的卡后要加进去
	public List <WorkCard> dropCardList;

	public List <WorkCard> chooseCardList;

	public int xiaojiejieStar;

	private void Awake()
	{
		List <GameObject> zeroSeasonCardList = new List<GameObject> ();
		for (int i = 0; i < zeroSeasonCardList.Count; ++i) 
		{
			AddCardToStack (zeroSeasonCardList [i]);
		}
		currentCardList = Shuffer (currentCardList);
		ReCalcNum ();
		// Placed after the shuffle so the hrInit card is drawn first.
		SetToTop (hrInit);
	}

	// Use this for initialization
	void Start () 
	{
	}

	public void ReStart(int season)
	{
		// Discards are merged back first so the person-card purge below also reaches cards that
		// were in the discard pile.
		currentCardList.AddRange (dropCardList);
		ClearPersonCard ();
		dropCardList = new List<WorkCard> ();
		if (season == 1) 
		{
			AddCardToStack (seasonTwoGo);
		} 
		else if (season == 2) 
		{
			AddCardToStack (seasonThreeGo);
		} 
		else if (season == 3) 
		{
			// The star count is 0 when no xiaojiejie card is in the pile. Only 0–2 selects
			// decideGo, 3–4 selects seasonFour2Go, and 5 or more selects seasonFourGo; for
			// example, 3 stars picks seasonFour2Go.
			xiaojiejieStar = CheckXiaojiejieCardStarAndRemove ();
			if (2 >= xiaojiejieStar) 
			{
				AddCardToStack (decideGo);
			}
			else if (4 >= xiaojiejieStar) 
			{
				AddCardToStack (seasonFour2Go);
			}
			else 
			{
				AddCardToStack (seasonFourGo);
			}

			SolvoRioManager.AddXiaoJieJieCardStarEvent(xiaojiejieStar);
			UMengSDKManager.AddXiaoJieJieCardStarEvent(xiaojiejieStar);
		}
		currentCardList = Shuffer (currentCardList);
		ReCalcNum ();
	}

	private int CheckXiaojiejieCardStarAndRemove()
	{
		int starNum = 0;
		for (int i = 0; i < currentCardList.Count; i++) 
		{
			if(currentCardList[i].cardName.CompareTo("xiaojiejie") == 0)
			{
				starNum = currentCardList [i].Star;	
				// Only the first matching card is removed and read.
				currentCardList.RemoveAt (i);
				break;
			}
		}
		return starNum;
	}

	private void ClearPersonCard()
	{
		for (int i = 0; i < currentCardList.Count; i++) 
		{
			if (currentCardList[i].cardCategory == WORK_CARD_CATEGORY.PEOPLE) 
			{
				if (currentCardList[i].cardName.CompareTo ("laodai") == 0 ||
					currentCardList[i].cardName.CompareTo ("laowei") == 0 ||
					currentCardList[i].cardName.CompareTo ("xiaoming") == 0 ||
					currentCardList[i].cardName.CompareTo ("xiaoxiao") == 0) 
				{
					currentCardList.RemoveAt (i);
					// Stepping back keeps the element that shifted into slot i from being skipped.
					i--;
				}
			}
		}
	}

	public void FinallyPlot()
	{
		currentCardList = new List<WorkCard> ();
		dropCardList = new List<WorkCard> ();
		if(2 >= xiaojiejieStar)
		{
			// Each SetToTop pushes to the front, so the last call is drawn first. With 5 stars the
			// draw order is idle, fear, escape, resign.
			SetToTop (resignGo);
		}
		else if (4 >= xiaojiejieStar) 
		{
			SetToTop (resignGo);
			SetToTop (decide2Go);
		} 
		else 
		{
			SetToTop (resignGo);
			SetToTop (escapeGo);
			SetToTop (fearGo);
			SetToTop (idleGo);
		}
	}

	//外层如果是初始化的话调用这个
	public void AddCardToStack(GameObject inGo)
	{
		currentCardList.Add (BuildCard (inGo).GetComponent<WorkCard> ());
		currentCardList = Shuffer (currentCardList);
		ReCalcNum ();
	}

	public void SetToTop(GameObject inCardGo)
	{
		GameObject go = BuildCard (inCardGo);
		currentCardList.Insert(0,go.GetComponent<WorkCard>());
		ReCalcNum ();
	}

	//实例化父对象
	public GameObject BuildCard(GameObject inGo)
	{
		// The copy stays inactive until GetCard hands it out.
		GameObject go = GameObject.Instantiate (inGo);

		go.transform.SetParent (this.transform, false);
		go.transform.localPosition = Vector3.zero;

		go.SetActive (false);
		return go;
	}

	//洗牌
	private List<T> Shuffer<T>(List<T> list)
	{
		System.Random ran = new System.Random ();
		List<T> shuffer = new List<T> ();
		foreach(T c in list)
		{
			// Each item goes into a random slot from 0 to Count, so every insertion order is
			// possible.
			shuffer.Insert (ran.Next(shuffer.Count + 1), c);
		}
		return shuffer;
	}

	public GameObject GetCard()
	{
		// Null is returned only when both piles are empty.
		GameObject go = null;
		if (currentCardList.Count > 0) 
		{
			WorkCard card = currentCardList [0];
			currentCardList.RemoveAt (0);
			go = card.gameObject;
		} 
		//当前剩余卡堆没卡了，则从墓地洗牌。
		else if(dropCardList.Count > 0)
		{
			// The recursive call below recurses at most once, because the refilled pile is
			// non-empty.
			currentCardList = dropCardList;
			currentCardList = Shuffer (currentCardList);
			dropCardList = new List<WorkCard> ();

			go = GetCard ();
		}
		ReCalcNum ();

		if (null != go) 
		{
			go.SetActive (true);
		}
		return go;
	}

	public void DropToCemetery(WorkCard inCard)
	{
		dropCardList.Add (inCard);
		ReCalcNum ();
	}

	public void ReCalcNum()
	{
		cardStackNumText.text = currentCardList.Count.ToString ();
		cemeteryNumText.text = dropCardList.Count.ToString ();
	}

	public void OnEvent(WORK_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
	{
		
	}
}
