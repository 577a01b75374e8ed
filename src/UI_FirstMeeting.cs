/*
 * Runs a first-meeting popup. A click on the "trunk" node activates the touch animation, and
 * Update then steps through timed phases with a shared timer. After the touch clip, the touch is
 * hidden and the colour mask and butterfly objects are shown. After butterflyStartTime the
 * butterfly Animator is enabled. After its clip the panel closes once finishStayTime has passed.
 * Show must run first, because Init resolves the nodes and clip lengths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_FirstMeeting : UIPanelBase
{
	// *运行流程
	// 点击女生 → 女生表演 → ColorMask变亮 →蝴蝶渐现动画 

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("白屏渐现几秒播放蝴蝶动画")]
	public float butterflyStartTime;

	private Transform tranRoot;
	private Transform tranTouch;				// 点击女孩
	private Transform tranColorMask;			// Mask渐显
	private Transform tranButterfly;			// 蝴蝶动画
	private Animator animatorButterfly;

	public enum MeetingStatus
	{
		None,		// 初始
		Touch,		// 点击
		ClorlMask,	// ColorMask显示
		Butterfly,	// 蝴蝶显示
        Finish,		// 结束
	}

	private float fTouchAnimationTime;	// 接触动画时长
	private float fButterflyAnimationTime;	// 蝴蝶动画时长
	private MeetingStatus meetingStatus;	// 状态
	private float fTempTime;				// 计数时间

	private void Start()
	{
		uiName = "FirstMeetingPopup";
		Show();
	}

	/// <summary>
	/// None waits for the click, and Finish is idle; only Touch, ClorlMask and Butterfly are timed.
	/// </summary>
	private void Update()
	{
		if (meetingStatus == MeetingStatus.Touch)
		{
			fTempTime += Time.deltaTime;

			if (fTouchAnimationTime <= fTempTime)
			{
				fTempTime = 0;
				meetingStatus = MeetingStatus.ClorlMask;
				// The status must be set before this call, since the method returns unless it is
				// ClorlMask.
				ShowColorMaskTween();
			}
		}
		else if (meetingStatus == MeetingStatus.ClorlMask)
		{
			fTempTime += Time.deltaTime;

			if (butterflyStartTime <= fTempTime)
			{
				fTempTime = 0;
				meetingStatus = MeetingStatus.Butterfly;
				ShowButterfly();
			}
		}
		else if (meetingStatus == MeetingStatus.Butterfly)
		{
			fTempTime += Time.deltaTime;

			if (fButterflyAnimationTime <= fTempTime)
			{
				fTempTime = 0;
				meetingStatus = MeetingStatus.Finish;
				StartCoroutine(WaitForClose());
			}
		}
	}

	public override void Show()
	{
		base.Show();
		Init();
	}

	public override void Close()
	{
		base.Close();

		if (null != tranRoot)
		{
			Destroy(tranRoot.gameObject, 0.1f);
		}
	}

	private void Init()
	{
		try
		{
			// 获取UI根节点
			if (null == tranRoot)
			{
				tranRoot = transform;
			}
			if (null == tranRoot)
			{
				Debug.LogError("UI_FirstMeeting init fail, the root is not found!");
				return;
			}
			fTempTime = 0;
			meetingStatus = MeetingStatus.None;

			// 获取节点
			tranTouch = tranRoot.Find("touch");
			var animTouch = tranTouch.GetComponent<Animator>();
			fTouchAnimationTime = animTouch.runtimeAnimatorController.animationClips[0].length;
			tranColorMask = tranRoot.Find("colormask");
			tranButterfly = tranRoot.Find("butterfly");
			animatorButterfly = tranButterfly.GetComponent<Animator>();
			fButterflyAnimationTime = animatorButterfly.runtimeAnimatorController.animationClips[0].length;

			Transform tranTrunk = tranRoot.Find("trunk");
			// The click target is the "trunk" node, not the touch node.
			UIEventListener.GetListener(tranTrunk.gameObject).onPointerClick += OnClick;
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Init exception: " + ex.ToString());
		}
	}

	private void OnClick(GameObject go)
	{
		// Only the first click counts; later ones find status past None.
		if (meetingStatus != MeetingStatus.None)
		{
			return;
		}
		meetingStatus = MeetingStatus.Touch;
		if (null != tranTouch)
		{
			tranTouch.gameObject.SetActive(true);
		}
	}

	// 启用白屏显示tween
	public void ShowColorMaskTween()
	{
		// Although public, it does nothing outside the ClorlMask phase.
		if (meetingStatus != MeetingStatus.ClorlMask)
		{
			return;
		}
		if (null != tranTouch)
		{
			tranTouch.gameObject.SetActive(false);
		}
		if (null != tranButterfly)
		{
			tranButterfly.gameObject.SetActive(true);
		}
		if (null != tranColorMask)
		{
			tranColorMask.gameObject.SetActive(true);
		}
	}

	// 启用蝴蝶动画
	public void ShowButterfly()
	{
		// Does nothing outside the Butterfly phase; enabling the Animator starts the clip that
		// Update then times.
		if (meetingStatus != MeetingStatus.Butterfly)
		{
			return;
		}

		if (null != tranButterfly)
		{
			animatorButterfly.enabled = true;
		}
	}

	IEnumerator WaitForClose()
	{
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}
}
