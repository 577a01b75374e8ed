/*
 * Simulates a download with a progress bar. Clicking the button hides it, shows the chart after
 * 0.2 seconds and randomly shifts each stage target. Update then fills the image toward each
 * target, pausing 0.5 to 1.2 seconds between stages. Once the appended final target is passed, it
 * tells the DownloadAppCtrl on a parent that the download is finished and stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AppCtrl : MonoBehaviour {

	public Button downloadBtn;
	public GameObject progressChartGo;
	public Image progressImg;

	/// <summary>
	/// These are the stage targets, in order. ProgressList shifts each one by a random amount in
	/// [-0.09, 0.15), so 0.3 can land anywhere from 0.21 to just under 0.45.
	/// </summary>
	List<float> progressCountList = new List<float>() {
		0.1f,
		0.3f,
		0.6f,
		0.8f
	};
	public bool isRunProgress = false;
	public int index;
	DownloadAppCtrl downloadCtl;

	float FillAmount {
		get{
			return progressImg.fillAmount;
		}
		set{
			progressImg.fillAmount = value;
		}
	}

	void Start () {
		downloadCtl = GetComponentInParent<DownloadAppCtrl>();
		progressChartGo.SetActive (false);
		this.downloadBtn.onClick.AddListener (DownloadBtnClicked);
	}
	
	// Update is called once per frame
	void Update () {
		if (true == isRunProgress && index < progressCountList.Count) {
			if (this.FillAmount < progressCountList [index]) {
				// At this rate a bar from empty to full takes 8 seconds of running time, not
				// counting the pauses between stages.
				this.FillAmount += Time.deltaTime / 8;
			} else {
				ToGoNext ();
			}
		} else if (true == isRunProgress && index >= progressCountList.Count) {
			//下载动作
			downloadCtl.DownloadFinished ();
			isRunProgress = false;
		}
	}

	void ToGoNext() {
		StartCoroutine (WaitMoment ());
	}

	IEnumerator WaitMoment() {
		// Clearing the flag stops Update from starting another wait every frame during the pause,
		// which would skip stages.
		isRunProgress = false;
		yield return new WaitForSeconds (UnityEngine.Random.Range (0.5f, 1.2f)); 
		index++;
		isRunProgress = true;
	}

	private void DownloadBtnClicked() {
		this.StartCoroutine (DownloadClickedCor ());
	}

	IEnumerator DownloadClickedCor() {

		downloadBtn.gameObject.SetActive (false);
		yield return new WaitForSeconds (0.2f);
		progressChartGo.SetActive (true);
		ProgressList ();
	}

	public void ProgressList(){
		
		for (int i = 0; i < progressCountList.Count; i++) {
			progressCountList [i] += UnityEngine.Random.Range(-0.09f, 0.15f);
		}
		// The appended 1.0 target makes the bar end full before Update reports completion.
		progressCountList.Add(1.0f);
		isRunProgress = true;
	}
}//AppCtrl
