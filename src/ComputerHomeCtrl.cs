/*
 * Hides every app panel at start and wires each button to show the panel at the same list index,
 * so appBtnList and appGoList must line up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComputerHomeCtrl : MonoBehaviour,IComListener {

	public List<Button> appBtnList;
	public List<GameObject> appGoList;
	// Use this for initialization
	void Start () {
		appGoList.ForEach (x=>{
			x.SetActive(false);

		});
		for (int i = 0; i < appBtnList.Count; i++) {
			// Copying i gives each lambda its own index. Capturing the shared loop variable would
			// hand every button the final value.
			int index = i;
			appBtnList [i].onClick.AddListener (() => OpenApp (index));
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OnEvent(COM_EVENT_TYPE eventType,Component sender,Object param = null){


	}

	public void OpenApp(int _index) {
		appGoList[_index].SetActive(true);
	}


}//ComputerHomeCtrl


public class AppCls : MonoBehaviour {
	public Button button;
	public GameObject appGo;
}
