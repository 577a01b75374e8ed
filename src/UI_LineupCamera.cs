/*
 * Plays a scripted photo sequence. PlayChat shows the "boytalk" bubble with animated dots, then
 * "writertalk", and then reveals the camera. Each camera button click restarts the "flash1to0"
 * DOTween. When that tween completes, it starts "flash0to1" and shows the next of three numbered
 * camera images. After the third click, the camera is hidden and the panel closes after
 * finishStayTime. curCameraIndex counts clicks against cameraImageNumber, and isFinish blocks
 * clicks once the sequence ends.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LineupCamera : UIPanelBase
{
	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	private Transform tranRoot;
	private Transform tranCamera;
	private Transform tranBoyTalk;
	private Transform tranWriterTalk;
	private Transform tranOneToZero;
	private Transform tranZeroToOne;
	private DOTweenAnimation animOneToZero;
	private DOTweenAnimation animZeroToOne;
	private Button btnCamera;
	private Text txtBoyTalk;
	private List<GameObject> lstCameraImg;
	private int curCameraIndex;
	private int cameraImageNumber;
	private bool isFinish;

	private void Init()
	{
		try
		{
			if (null == tranRoot)
			{
				tranRoot = base.transform;
			}
			if (null == tranRoot)
			{
				Debug.LogError("UI_LineupCamera init fail, the root is not found!");
			}
			else
			{
				isFinish = false;
				curCameraIndex = 0;
				tranOneToZero = tranRoot.Find("flash1to0");
				tranZeroToOne = tranRoot.Find("flash0to1");
				animOneToZero = tranOneToZero.GetComponent<DOTweenAnimation>();
				animOneToZero.hasOnComplete = true;
				animOneToZero.onComplete.AddListener(OnCompleteOneToZero);
				animZeroToOne = tranZeroToOne.GetComponent<DOTweenAnimation>();
				animZeroToOne.hasOnComplete = true;
				animZeroToOne.onComplete.AddListener(OnCompleteZeroToOne);
				tranCamera = tranRoot.Find("camera");
				lstCameraImg = new List<GameObject>();
				// Children named "1" to "3" under "camera" fill lstCameraImg in order, so index 0
				// holds "1".
				cameraImageNumber = 3;
				for (int i = 1; i <= cameraImageNumber; i++)
				{
					lstCameraImg.Add(tranCamera.Find(i.ToString()).gameObject);
				}
				tranCamera.Find("btn").GetComponent<Button>().onClick.AddListener(OnClickBtn);
				tranBoyTalk = tranRoot.Find("boytalk");
				txtBoyTalk = tranBoyTalk.Find("Text").GetComponent<Text>();
				tranWriterTalk = tranRoot.Find("writertalk");
				StartCoroutine(PlayChat());
				tranRoot.gameObject.SetActive(true);
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("Init exception: " + exception.ToString());
		}
	}

	/// <summary>
	/// Timeline: 1 second wait, two dot cycles of 0.33 + 0.33 + 0.34 seconds each, writertalk shown
	/// for 3 seconds, then 1 more second, so the camera appears about 7 seconds after Init.
	/// </summary>
	private IEnumerator PlayChat()
	{
		yield return new WaitForSeconds(1f);
		tranBoyTalk.gameObject.SetActive(true);
		txtBoyTalk.text = "。";
		yield return new WaitForSeconds(0.33f);
		txtBoyTalk.text = "。。";
		yield return new WaitForSeconds(0.33f);
		txtBoyTalk.text = "。。。";
		yield return new WaitForSeconds(0.34f);
		txtBoyTalk.text = "。";
		yield return new WaitForSeconds(0.33f);
		txtBoyTalk.text = "。。";
		yield return new WaitForSeconds(0.33f);
		txtBoyTalk.text = "。。。";
		yield return new WaitForSeconds(0.34f);
		tranWriterTalk.gameObject.SetActive(true);
		yield return new WaitForSeconds(3f);
		tranBoyTalk.gameObject.SetActive(false);
		tranWriterTalk.gameObject.SetActive(false);
		yield return new WaitForSeconds(1f);
		tranCamera.gameObject.SetActive(true);
	}

	private void OnClickBtn()
	{
		if (isFinish)
		{
			return;
		}
		// The index moves forward on the click, but the images change only when the flash-out
		// tween completes.
		curCameraIndex++;
		tranOneToZero.gameObject.SetActive(true);
		animOneToZero.DORestart(false);
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.takePictures, 0.5f);
	}

	private void OnCompleteOneToZero()
	{
		if (null != tranOneToZero)
		{
			tranOneToZero.gameObject.SetActive(false);
		}
		if (null != tranZeroToOne)
		{
			tranZeroToOne.gameObject.SetActive(true);
			// The flash-in tween runs after every flash-out, including the last one, and hides
			// itself on completion.
			animZeroToOne.DORestart(false);
		}
		// Click one shows image "2", click two shows "3", and click three makes curCameraIndex 3,
		// which is not below 3, so the sequence ends.
		if (curCameraIndex < cameraImageNumber)
		{
			for (int i = 0; i < cameraImageNumber; i++)
			{
				lstCameraImg[i].SetActive(i == curCameraIndex);
			}
		}
		else
		{
			tranCamera.gameObject.SetActive(false);
			StartCoroutine(WaitForClose());
			isFinish = true;
		}
	}

	private void OnCompleteZeroToOne()
	{
		if (null != tranZeroToOne)
		{
			tranZeroToOne.gameObject.SetActive(false);
		}
	}

	private IEnumerator WaitForClose()
	{
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}

	private void Start()
	{
		uiName = "LineupCameraPopup";
		Show();
	}

	public override void Show()
	{
		base.Show();
		Init();
	}

	public override void Close()
	{
		if (isClosed)
		{
			return;
		}
		base.Close();
		// The image list is emptied and dropped after base.Close, before the root is destroyed 0.1
		// seconds later.
		if (null != lstCameraImg)
		{
			lstCameraImg.Clear();
			lstCameraImg = null;
		}
		if (null != tranRoot)
		{
			UnityEngine.Object.Destroy(tranRoot.gameObject, 0.1f);
		}
	}
}
