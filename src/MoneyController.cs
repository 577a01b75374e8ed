/*
 * Tracks daily spending and raises money popups. Start builds one interval event, with value 80
 * every 30 days, and one meal event with five degrees that starts at index 2. It then registers
 * with EventManager for day-passed and out-of-money events. Each passed day increments a counter
 * and shows a popup through the Board's UI for every interval event whose interval divides that
 * count. Running out of money moves every degree event back to index 0 through its CurrentIndex
 * setter.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyController: MonoBehaviour,IListener {
	public List<MoneyIntervalEvnet> myMoneyEventList;
    public List<MoneyDegreeEvnet> myMoneyDegreeEventList;
    Board myBoard;
	//---------------------
	int passedDay;

    void Awake()
    {
		// FindWithTag returns null when nothing carries the tag, so a Board must exist by the time
		// this wakes.
		myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();

    }

	void Start () {
		myMoneyEventList = new List<MoneyIntervalEvnet>();
		// Arguments are name, value and interval in days, so this popup appears on day 30, 60, 90
		// and so on.
		MoneyIntervalEvnet t1 = new MoneyIntervalEvnet("生活费",80,30);
		myMoneyEventList.Add(t1);

		myMoneyDegreeEventList = new List<MoneyDegreeEvnet>();
		MoneyDegree m1 = new MoneyDegree("不吃",0,MONEY_INFLUENCE_STAFF.HEALTH,0.0f);
		MoneyDegree m2 = new MoneyDegree("饥饿",-1,MONEY_INFLUENCE_STAFF.HEALTH,0.1f);
		MoneyDegree m3 = new MoneyDegree("正常",-2,MONEY_INFLUENCE_STAFF.HEALTH,0.2f);
		MoneyDegree m4 = new MoneyDegree("豪华",-3,MONEY_INFLUENCE_STAFF.HEALTH,0.3f);
		MoneyDegree m5 = new MoneyDegree("大满足",-4,MONEY_INFLUENCE_STAFF.HEALTH,0.4f);

		List<MoneyDegree> mDList = new List<MoneyDegree>{m1,m2,m3,m4,m5};
		// Starting index 2 selects the degree with value -2 and operate value 0.2.
		MoneyDegreeEvnet tD1 = new MoneyDegreeEvnet("吃饭",mDList,2);
		myMoneyDegreeEventList.Add(tD1);

		// Registration happens in Start, so events raised before then are not received.
		EventManager.Instance.AddListener(EVENT_TYPE.ONE_DAY_PASS,this);
		EventManager.Instance.AddListener(EVENT_TYPE.RAN_OUT_OF_MONEY,this);
	}

	public void SetEveryEventToZero(){
		myMoneyDegreeEventList.ForEach(x => x.CurrentIndex = 0);
	}

    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
		switch (eventType) {
			case EVENT_TYPE.ONE_DAY_PASS:
				OneDayPass();
				break;
			case EVENT_TYPE.RAN_OUT_OF_MONEY:
				SetEveryEventToZero();
				break;
			default:
				break;
		}
    }

	public void OneDayPass(){
		print("i am in OneDayPass");
		passedDay = passedDay + 1;

		int tmpValue = 0;
		foreach (var moneyDegreeEvent in myMoneyDegreeEventList)
		{
			// Sums the degreeValue of each event's current degree; with the initial index 2 the
			// total is -2.
			tmpValue += moneyDegreeEvent.degreeList[moneyDegreeEvent.CurrentIndex].degreeValue;
		}

		foreach (var moneyIntervalEvent in myMoneyEventList){
			// With passedDay 60 and interval 30 the remainder is 0 and the popup is shown; an
			// interval of 0 throws DivideByZeroException.
			if(passedDay % moneyIntervalEvent.interval == 0){
				myBoard.myUIFather.MoneyInfoPopup(moneyIntervalEvent.name + " " + moneyIntervalEvent.value.ToString());
			}
		}
		//遍历每个时间间隔，符合的发送消息
	}
}


public class MoneyIntervalEvnet{
	public string name;
	public int value;
	public int interval;
	//---------------------------------------
	public MoneyIntervalEvnet(string _n, int _v, int _i){
		name = _n;
		value = _v;
		interval = _i;
	}

}

/// <summary>
/// Holds an ordered list of spending levels and which one is currently chosen.
/// </summary>
public class MoneyDegreeEvnet{
	public string descName;
	public List<MoneyDegree> degreeList;
	public int currentIndex;
    Board myBoard;

	public MoneyDegreeEvnet(string _n,List<MoneyDegree> _dList,int _c){
		descName = _n;
		degreeList = _dList;
		currentIndex = _c;
	}

	public int CurrentIndex{
		get { return currentIndex; }
		set 
		{
			// Only the upper bound is checked; values at or above Count are ignored, while a
			// negative value throws from the list indexer.
			if(value >= degreeList.Count){
				return;
			}
			// Moving from index 2 (0.2) to index 0 (0.0) gives a change of 0.2, which is passed
			// with the new degree's influence type.
			float tmpChangeOperateValue = degreeList[CurrentIndex].operateValue - degreeList[value].operateValue;
			MONEY_INFLUENCE_STAFF _staff = degreeList[value].influenceStaff;
			ChangeSetting(_staff,tmpChangeOperateValue);
			currentIndex = value;
		}
	}

    public void Awake()
    {
		myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
    }

	public void ChangeSetting(MONEY_INFLUENCE_STAFF _staff,float operateValue){
		switch (_staff)
		{
            case MONEY_INFLUENCE_STAFF.HEALTH:
                myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
                break;
            default:
				break;
		}

	}

}

/// <summary>
/// The two-argument constructor defaults to HEALTH with an operate value of 0.
/// </summary>
public struct MoneyDegree{
	public string degreeName;
	public int degreeValue;
	public MONEY_INFLUENCE_STAFF influenceStaff;
	public float operateValue;

	public MoneyDegree(string _n,int _v){
		degreeName = _n;
		degreeValue = _v;
		influenceStaff = MONEY_INFLUENCE_STAFF.HEALTH;
		operateValue = 0.0f;
	}

	public MoneyDegree(string _n,int _v, MONEY_INFLUENCE_STAFF _i,float _ov){
		degreeName = _n;
		degreeValue = _v;
		influenceStaff = _i;
		operateValue = _ov;
	}
}
