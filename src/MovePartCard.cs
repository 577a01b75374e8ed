/*
 * Card whose click opens the parent CreateController's part chooser and then takes a heart.
 */
using UnityEngine;


public class MovePartCard: BaseCreateCard {

	CreateController father;

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}

	public override void AddTablePrepare ()
	{
		base.AddTablePrepare ();
		// father is set only here, so a click before AddTablePrepare throws
		// NullReferenceException.
		father = GetComponentInParent<CreateController> ();
	}

	#region implemented abstract members of BaseCreateCard

	public override void BtnClicked ()
	{
		base.BtnClicked ();
		//find move control
		father.OpenChangePart();
		//sub heart
		SubHeart();
	}
	#endregion

}
