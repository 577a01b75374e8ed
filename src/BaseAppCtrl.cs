using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A listener base whose OnEvent ignores every event.
/// </summary>
public class BaseAppCtrl : MonoBehaviour,IComListener {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnEvent(COM_EVENT_TYPE eventType,Component sender,Object param = null){

	}//OnEvent

}//BaseAppCtrl
