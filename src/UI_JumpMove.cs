/*
 * Runs a jump control: clicking "img" asks HorizontalGroupManager to make the player jump, and
 * clicks are ignored while a jump is in progress. The first jump of a run also hides the tip text
 * and calls NotifyCloseUI(false). When that first jump finishes, the group move speed coefficient
 * changes over firstChangeDuration. ShowResult is the public entry that flashes the success or
 * fail image through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_JumpMove : UIPanelBase
{
	[Header("初始目标速度系数")]
	public float firstSpeedCoefficient;
	[Header("初始速度系数改变时间")]
	public float firstChangeDuration;
	private Transform tranRoot;
	private GameObject goTips;
	private Transform tranSuccess;
	private Transform tranFail;
	private bool isJumping;
	private bool isFirstJump;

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
				Debug.LogError("UI_JumpMove init fail, the root is not found!");
			}
			else
			{
				isJumping = false;
				isFirstJump = true;
				goTips = tranRoot.Find("txt").gameObject;
				tranRoot.Find("img").GetComponent<Button>().onClick.AddListener(OnClickBtn);
				tranSuccess = tranRoot.Find("imgSuccess");
				tranFail = tranRoot.Find("imgFail");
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
		if (isJumping)
		{
			// isJumping is cleared only by OnJumpFinish, the callback passed to PlayerJump.
			return;
		}
		isJumping = true;
		if (isFirstJump)
		{
			goTips.SetActive(false);
			HorizontalGroupManager.instance.NotifyCloseUI(false);
			HorizontalGroupManager.instance.PlayerJump(OnJumpFinish);
		}
		else
		{
			HorizontalGroupManager.instance.PlayerJump(OnJumpFinish);
		}
	}

	private void OnJumpFinish()
	{
		if (isFirstJump)
		{
			isFirstJump = false;
			HorizontalGroupManager.instance.ChangeGroupMoveSpeedCoefficient(firstSpeedCoefficient, firstChangeDuration);
		}
		isJumping = false;
		// The fail image is visible only during its one-second window in ShowResultImg. A jump
		// that finishes inside that window re-arms first-jump behaviour, so the next click hides
		// the tip again and reapplies the speed change.
		if (tranFail.gameObject.activeSelf)
		{
			isFirstJump = true;
		}
	}

	public void ResetFirstJump()
	{
		// First-jump state is re-armed only when no jump is in progress; calling this mid-jump
		// clears it.
		isFirstJump = !isJumping;
	}

	private IEnumerator ShowResultImg(bool isSuccess)
	{
		if (isSuccess)
		{
			// On success the image appears after 0.5 seconds and stays 0.5 seconds. On failure it
			// appears at once and stays 1 second.
			yield return new WaitForSeconds(0.5f);
			tranSuccess.gameObject.SetActive(true);
		}
		else
		{
			tranFail.gameObject.SetActive(true);
		}
		if (isSuccess)
		{
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			yield return new WaitForSeconds(1f);
		}
		if (isSuccess)
		{
			tranSuccess.gameObject.SetActive(false);
		}
		else
		{
			tranFail.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		uiName = "JumpMovePopup";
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
		if (null != tranRoot)
		{
			UnityEngine.Object.Destroy(tranRoot.gameObject, 0.1f);
		}
	}

	public void ShowResult(bool isSuccess)
	{
		StartCoroutine(ShowResultImg(isSuccess));
	}
}
