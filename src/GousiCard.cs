/*
 * On a click, posts a Day change of consumeDay and then an Inspire change of getInspire, both as
 * MODIFY_VALUE.
 */
using UnityEngine;


public class GousiCard: BaseCreateCard {

	public int getInspire;
	public int consumeDay;

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}

	#region implemented abstract members of BaseCreateCard

	public override void BtnClicked ()
	{
		// The Day change goes out first, so listeners that react to days, such as LingganCard, run
		// before the Inspire gain is posted.
		CModifyValuePara para = new CModifyValuePara (Create_Value_Type.Day, consumeDay);
		CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
		CModifyValuePara para1 = new CModifyValuePara (Create_Value_Type.Inspire, getInspire);
		CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.MODIFY_VALUE, this, para1);
	}
	#endregion

}
