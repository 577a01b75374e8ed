/*
 * Base behaviour for cards. Subclasses override the click, use, event and table hooks. The shared
 * code keeps an optional heart count shown in a child Text and posts card deletion when the hearts
 * run out. It also posts a day-passing value change and picks a price. The heart label is looked
 * up in Awake only when hasHeart is set, so Heart is only written on cards that have it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseCreateCard : MonoBehaviour,ICreateListener {

	public Button myBtn;

	public int price = 5;
	public int heartVale;//nanduzhi
	Text heartText;
	/// <summary>
	/// This list runs parallel to priceList. One random index picks both a heart count and its
	/// price, so index 1 gives 2 hearts at price 5.
	/// </summary>
	public List<int> maxHeartList = new List<int>() {
        1, 2, 3
    };
	public List<int> priceList = new List<int>() {
        3, 5, 7
    };

	public int fixedPrice = 0;

	//是否有心
	public bool hasHeart = false;

	public int Heart {
		get{
			return heartVale;
		}
		set{
			heartVale = value;
			heartText.text = heartVale.ToString ();
		}
	}

	public void Awake() {
		if (hasHeart) {
			print (gameObject.transform.Find ("heart/heartText"));
			heartText = gameObject.transform.Find ("heart/heartText").GetComponent<Text> ();
		}
	}

	public virtual void Start () {
		myBtn = this.GetComponent<Button> ();
		myBtn.onClick.AddListener (BtnClicked);
	}

	// Update is called once per frame
	void Update () {
		
	}

	//点击
	public virtual void BtnClicked() {

	}

	//使用
	public virtual void Use() {

	}

	public virtual void OnEvent(CREATE_EVENT_TYPE eventType,Component sender,Object param = null){

    }

	/// <summary>
	/// Adds to table.
	/// </summary>
	public virtual void AddTablePrepare() {

	}

	/// <summary>
	/// 是否使用此工具
	/// </summary>
	public void SubHeart() {
		if (hasHeart) {
			Heart--;
			// Heart-- goes through the setter, so the label updates before the zero check.
			// Reaching 0 or below posts DELETE_CARD carrying this card's GameObject.
			if (Heart <= 0) {
				//删除
				OperateCardPara para = new OperateCardPara (this.gameObject);
				CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.DELETE_CARD, this, para);
			}
		}

	}

	/// <summary>
	/// 时间流逝
	/// </summary>
	/// <param name="day">Day.</param>
	public void PassDay(int day = 1) {
		CModifyValuePara para = new CModifyValuePara (Create_Value_Type.Day, day);
		CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
	}

	/// <summary>
	/// Sets the a price.
	/// </summary>
	/// <returns>The a price.</returns>
	public int SetAPrice() {

		// A nonzero fixedPrice wins over the random pick and leaves Heart untouched. A card with
		// neither a fixed price nor a heart is priced 0.
		if (fixedPrice != 0) {
			return fixedPrice;
		}

		if (hasHeart) {
			int randomIndex = Random.Range (0, this.maxHeartList.Count);
			Heart = maxHeartList [randomIndex];
			return priceList [randomIndex];
		}

		return 0;
	}
}//BaseCreateCard
