/*
 * Card whose click shows the storeGo object.
 */
using UnityEngine;


public class JIhuaCard: BaseCreateCard {

	public int consumeDay;
	public GameObject storeGo;

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}

	#region implemented abstract members of BaseCreateCard

	public override void BtnClicked ()
	{
		// Only activates storeGo; nothing here hides it again.
		storeGo.gameObject.SetActive(true);
	}
	#endregion

}
