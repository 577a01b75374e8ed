/*
 * Card that lasts a set number of days: each day passed through a Day MODIFY_VALUE grants
 * addInspire, counts Day down, and at zero asks for its own deletion.
 */
using UnityEngine;
using UnityEngine.UI;


public class LingganCard: BaseCreateCard {

	public int days;
	public Text dayText;
	public int addInspire=2;

	public int Day
	{
		get
		{
			return days;
		}
		set
		{
			days=value;
			// Keeps the label in step with days, so dayText must be assigned before Day is set.
			dayText.text = days.ToString();
		}
	}

	// Use this for initialization
	public override void Start () {
		// Assigns through the property only to refresh the label.
		Day = days;
	}

	public override void AddTablePrepare ()
	{
		// The card reacts to days only once placed on the table.
		CreateEventManager.Instance.AddListener (CREATE_EVENT_TYPE.MODIFY_VALUE, this);
	}

	public override void OnEvent (CREATE_EVENT_TYPE eventType, Component sender, Object param = null)
	{
		switch (eventType) {
		case CREATE_EVENT_TYPE.MODIFY_VALUE:
			CheckDayPass ((CModifyValuePara)param);
			break;
		default:
			break;
		}
	}

	public void CheckDayPass(CModifyValuePara para){
		// Work posts an Inspire MODIFY_VALUE; if that reaches this card again, this check makes it
		// return at once.
		if (para.createValueType != Create_Value_Type.Day) {
			return;
		}
		int passDay = (int)para.modifyValue;
		// With days 3 and a pass of 5, Work runs three times, Day goes 2, 1, 0, then DELETE_CARD
		// is posted; zero or negative passes do nothing.
		for (int i = 0; i < passDay; i++) {
			Work ();
			Day--;
			// Once Day reaches zero, DELETE_CARD is posted once and the remaining passes are dropped.
			if (Day <= 0) {
				//delete this card
				OperateCardPara para2 = new OperateCardPara (this.gameObject);
				CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.DELETE_CARD, this, para2);
				break;
			}
		}
	}

	public void Work(){
		//card operation
		CModifyValuePara para = new CModifyValuePara (Create_Value_Type.Inspire, addInspire);
		CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
	}
}
