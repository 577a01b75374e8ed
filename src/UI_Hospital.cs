/*
 * Shows a popup whose "Image" child, when clicked, fades to full transparency and then closes the
 * panel. Start names the panel and calls Show, which runs Init to attach the click listener. After
 * the fade, WaitForClose waits finishStayTime seconds before calling Close.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Hospital : UIPanelBase
{
	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	private Transform tranRoot;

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
				Debug.LogError("UI_Hospital init fail, the root is not found!");
			}
			else
			{
				tranRoot.Find("Image").GetComponent<Button>().onClick.AddListener(OnClickBtn);
				tranRoot.gameObject.SetActive(true);
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("Init exception: " + exception.ToString());
		}
	}

	private void OnClickBtn()
	{
		// Only alpha changes, to 0 while RGB stays white, over a linear 2-second fade; the close
		// delay starts only when the fade completes.
		tranRoot.Find("Image").GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 0f), 2f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
	}

	private void OnTweenComplete()
	{
		StartCoroutine(WaitForClose());
	}

	private IEnumerator WaitForClose()
	{
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}

	private void Start()
	{
		uiName = "HospitalPopup";
		Show();
	}

	public override void Show()
	{
		base.Show();
		Init();
	}

	public override void Close()
	{
		// Close returns at once when isClosed is already set.
		if (isClosed)
		{
			return;
		}
		base.Close();
		if (null != tranRoot)
		{
			// The root object is destroyed 0.1 seconds after base.Close has run.
			UnityEngine.Object.Destroy(tranRoot.gameObject, 0.1f);
		}
	}
}
