/*
 * Shows a text message, then destroys its own GameObject after waitTime seconds. Init must run
 * before Start, because the wait begins inside Start and reads waitTime only then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoPopupControl : MonoBehaviour {
	public Text infoText;
	public float waitTime = 1.6f;

	void Start () {
		StartCoroutine (waitMomentDispear ());
	}

	IEnumerator waitMomentDispear()
	{
		yield return new WaitForSeconds (waitTime);
		Destroy (this.gameObject);
	}

	public void Init(string inStr, float _time = 1.6f)
	{
		infoText.text = inStr;
		waitTime = _time;
	}
}
