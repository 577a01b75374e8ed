/*
 * Plays a timed scene as a state machine: Update advances status through the InviteStatus stages,
 * each lasting an inspector-set time counted in the shared fTempTime, which is reset to zero at
 * every transition. The stages swap the idle and waving boy and girl objects, step through chat
 * bubbles, then show a mask. The mask's DOTween completion callback starts the butterfly
 * animation. When that clip's length has elapsed, the panel closes after finishStayTime. Start
 * calls Show, which runs Init to cache the child transforms and the clip length before the first
 * Update.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public class UI_InviteWatchMovie : UIPanelBase
{
	/// <summary>
	/// Mask has no Update branch: it waits for OnMaskTweenComplete. Finish has none either, so
	/// Update stops advancing there.
	/// </summary>
	public enum InviteStatus
	{
		Idle,
		GirlWave,
		BoyWave,
		Chat,
		Mask,
		Butterfly,
		Finish
	}

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("女孩显示待机状态的时间")]
	public float girlIdleTime;
	[Header("女孩显示招手状态的时间")]
	public float girlWaveTime;
	[Header("男孩显示招手状态的时间")]
	public float boyWaveTime;
	[Header("聊天切换间隔的时间")]
	public float chatIntervalTime;
	/// <summary>
	/// Chat ends when chatIndex reaches this count. RefreshChatView reacts only to indexes 0 to 6,
	/// so higher indexes add pauses without changing any bubble.
	/// </summary>
	[Header("聊天次数")]
	public int chatNumber;
	private InviteStatus status;
	private int chatIndex;
	/// <summary>
	/// Length of the butterfly animator's first clip, used as the duration of the Butterfly stage.
	/// </summary>
	private float fButterflyTime;
	private float fTempTime;
	private Transform tranRoot;
	private Transform tranBoy;
	private Transform tranBoyWave;
	private Transform tranGirl;
	private Transform tranGirlWave;
	private Transform tranBoyChat1;
	private Transform tranBoyChat2;
	private Transform tranBoyChat3;
	private Transform tranGirlChat1;
	private Transform tranGirlChat2;
	private Transform tranGirlChat3;
	private Transform tranButterfly;
	private Transform tranMask;
	private Animator animButterfly;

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
				Debug.LogError("UI_InviteWatchMovie init fail, the root is not found!");
			}
			else
			{
				chatIndex = 0;
				tranBoy = tranRoot.Find("boy");
				tranBoyWave = tranRoot.Find("boywave");
				tranGirl = tranRoot.Find("girl");
				tranGirlWave = tranRoot.Find("girlwave");
				tranBoyChat1 = tranRoot.Find("boychat/content1");
				tranBoyChat2 = tranRoot.Find("boychat/content2");
				tranBoyChat3 = tranRoot.Find("boychat/content3");
				tranGirlChat1 = tranRoot.Find("girlchat/content1");
				tranGirlChat2 = tranRoot.Find("girlchat/content2");
				tranGirlChat3 = tranRoot.Find("girlchat/content3");
				tranButterfly = tranRoot.Find("butterfly");
				tranMask = tranRoot.Find("mask");
				// Setting hasOnComplete along with the listener lets the mask tween's completion
				// drive the move from Mask to Butterfly.
				tranMask.GetComponent<DOTweenAnimation>().hasOnComplete = true;
				tranMask.GetComponent<DOTweenAnimation>().onComplete.AddListener(OnMaskTweenComplete);
				animButterfly = tranButterfly.GetComponent<Animator>();
				// If the controller has no clips, this throws; the catch logs it, and the root is
				// not activated.
				fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;
				tranRoot.gameObject.SetActive(true);
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("Init exception: " + exception.ToString());
		}
	}

	private void RefreshChatView()
	{
		switch (chatIndex)
		{
		case 0:
			tranBoyChat1.gameObject.SetActive(true);
			return;
		case 1:
			tranGirlChat1.gameObject.SetActive(true);
			return;
		case 2:
			tranBoyChat1.gameObject.SetActive(false);
			tranBoyChat2.gameObject.SetActive(true);
			return;
		case 3:
			tranGirlChat1.gameObject.SetActive(false);
			tranGirlChat2.gameObject.SetActive(true);
			return;
		case 4:
			tranGirlChat3.gameObject.SetActive(true);
			return;
		case 5:
			tranBoyChat2.gameObject.SetActive(false);
			tranBoyChat3.gameObject.SetActive(true);
			return;
		case 6:
			tranGirlChat3.gameObject.SetActive(false);
			tranBoyChat3.gameObject.SetActive(false);
			return;
		default:
			return;
		}
	}

	private void OnMaskTweenComplete()
	{
		// The callback is ignored unless the mask stage is active.
		if (status != InviteStatus.Mask)
		{
			return;
		}
		status = InviteStatus.Butterfly;
		if (null != animButterfly)
		{
			// The butterfly animation starts only here. fTempTime has stayed at 0 since the last
			// chat step, because Mask has no timer, so the Butterfly timer starts from this
			// moment.
			animButterfly.enabled = true;
		}
		if (null != tranMask)
		{
			tranMask.gameObject.SetActive(false);
		}
	}

	private IEnumerator WaitForClose()
	{
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}

	private void Start()
	{
		uiName = "InviteWatchMoivePopup";
		Show();
	}

	private void Update()
	{
		if (status == InviteStatus.Idle)
		{
			fTempTime += Time.deltaTime;
			// For example, with girlIdleTime 2 the switch happens on the first frame where the
			// summed deltaTime reaches 2; any overshoot is dropped by the reset.
			if (girlIdleTime <= fTempTime)
			{
				fTempTime = 0f;
				status = InviteStatus.GirlWave;
				if (null != tranGirl)
				{
					tranGirl.gameObject.SetActive(false);
				}
				if (null != tranGirlWave)
				{
					tranGirlWave.gameObject.SetActive(true);
				}
			}
		}
		else if (status == InviteStatus.GirlWave)
		{
			fTempTime += Time.deltaTime;
			if (girlWaveTime <= fTempTime)
			{
				fTempTime = 0f;
				status = InviteStatus.BoyWave;
				if (null != tranBoy)
				{
					tranBoy.gameObject.SetActive(false);
				}
				if (null != tranBoyWave)
				{
					tranBoyWave.gameObject.SetActive(true);
					// The waving boy animator is told to wave through its "isWave" bool.
					tranBoyWave.GetComponent<Animator>().SetBool("isWave", true);
				}
			}
		}
		else if (status == InviteStatus.BoyWave)
		{
			fTempTime += Time.deltaTime;
			if (boyWaveTime <= fTempTime)
			{
				fTempTime = 0f;
				status = InviteStatus.Chat;
				if (null != tranGirl)
				{
					tranGirl.gameObject.SetActive(true);
				}
				if (null != tranGirlWave)
				{
					tranGirlWave.gameObject.SetActive(false);
				}
				if (null != tranBoy)
				{
					tranBoy.gameObject.SetActive(true);
				}
				if (null != tranBoyWave)
				{
					tranBoyWave.gameObject.SetActive(false);
				}
				// Bubble 0 appears immediately on entering Chat, without waiting for an interval.
				RefreshChatView();
			}
		}
		else if (status == InviteStatus.Chat)
		{
			fTempTime += Time.deltaTime;
			if (chatIntervalTime <= fTempTime)
			{
				fTempTime = 0f;
				chatIndex++;
				RefreshChatView();
				if (chatNumber <= chatIndex)
				{
					status = InviteStatus.Mask;
					if (null != tranMask)
					{
						tranMask.gameObject.SetActive(true);
					}
					if (null != tranButterfly)
					{
						tranButterfly.gameObject.SetActive(true);
					}
				}
			}
		}
		else if (status == InviteStatus.Butterfly)
		{
			fTempTime += Time.deltaTime;
			if (fButterflyTime <= fTempTime)
			{
				fTempTime = 0f;
				status = InviteStatus.Finish;
				// Finish has no Update branch, so this close coroutine starts only once.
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
			UnityEngine.Object.Destroy(tranRoot.gameObject, 0.1f);
		}
	}
}
