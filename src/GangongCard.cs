/*
 * Card whose click posts a CHECK on Process with a value of 100, handing over Use as the callback.
 * Use raises Process by addProcess, passes one day and takes a heart.
 */
using UnityEngine;


public class GangongCard: BaseCreateCard {

	public int addProcess;

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}

	#region implemented abstract members of BaseCreateCard

	public override void BtnClicked ()
	{
		//判断太监
		Check ();
	}

	void Check(){
		print ("clicked");
		// Use is not called here; it runs only if whatever handles CHECK invokes the callback.
		CheckValuePara para = new CheckValuePara (Create_Value_Type.Process, 100, Use);
		CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.CHECK, this, para);
	}

	public override void Use ()
	{
		//property add
		CModifyValuePara para = new CModifyValuePara (Create_Value_Type.Process, addProcess);
		CreateEventManager.Instance.PostNotification (CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
		//pass day
		PassDay (1);
		SubHeart ();
	}

	#endregion
}
