/*
 * Plays a hand-in-hand animation, then a mask and butterfly sequence, with the phase tracked in
 * status. Update times the summed length of every clip in the "anim" Animator and plays a sound
 * once after uiSoundTime. It then activates the mask and the butterfly. The mask tween's
 * completion moves to Butterfly and enables its Animator. After the butterfly's first clip the
 * player is switched to single state, and the panel closes after finishStayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UI_FinallyHandInHand : UIPanelBase
{
	// *运行流程
	// 动画 -> 黑幕渐强 -> 蝴蝶动画 

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("播放音效时间")]
	public float uiSoundTime;

	/// <summary>
	/// Sum of all clip lengths, e.g. clips of 2s and 1.5s give 3.5s.
	/// </summary>
	private float fAnimationLength;		// 整体动画的长度

	public enum HandStatus
	{
		Playing,		// 播放动画
		Mask,			// 黑幕渐强
		Butterfly,		// 蝴蝶动画
		Finally,	// 结束
	}
	private HandStatus status;

	private float fButterflyTime;	// 蝴蝶动画的时间
	private float fTempTime;		// 计数时间
	private bool isPlayMusic;

	private Transform tranRoot;
	private Transform tranButterfly;
	private Transform tranMask;
	private Animator animButterfly;

	private void Start()
	{
		uiName = "FinallyHandInHandPopup";
		Show();
	}

	private void Update()
	{

		if (status == HandStatus.Playing)
		{
			fTempTime += Time.deltaTime;

			// isPlayMusic keeps the sound to one play, although the time condition stays true on
			// later frames.
			if ((isPlayMusic == false) && (uiSoundTime <= fTempTime))
			{
				isPlayMusic = true;
				SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.handin);
			}

			if (fAnimationLength <= fTempTime)
			{
				fTempTime = 0;
				// 屏幕渐亮
				status = HandStatus.Mask;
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
		else if (status == HandStatus.Butterfly)
		{
			fTempTime += Time.deltaTime;
			if (fButterflyTime <= fTempTime)
			{
				fTempTime = 0;
				// Finally is terminal; Update has no branch for it.
				status = HandStatus.Finally;


				// 女人饰演切换为单人
				ChangePlayerSingleState();

				// 间隔一段时间关闭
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
			if (null == tranRoot)
			{
				tranRoot = transform;
			}
			if (null == tranRoot)
			{
				Debug.LogError("UI_FinallyHandInHand init fail, the root is not found!");
				return;
			}

			isPlayMusic = false;
			status = HandStatus.Playing;
			var animator = tranRoot.Find("anim").GetComponent<Animator>();
			var animations = animator.runtimeAnimatorController.animationClips;
			for (int i = 0; i < animations.Length; ++i)
			{
				fAnimationLength += animations[i].length;
			}

			tranButterfly = tranRoot.Find("butterfly");
			animButterfly = tranButterfly.GetComponent<Animator>();
			fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;
			
			tranMask = tranRoot.Find("mask");
			var dotween = tranMask.GetComponent<DOTweenAnimation>();
			dotween.hasOnComplete = true;
			dotween.onComplete.AddListener(OnTweenComplete);

			tranRoot.gameObject.SetActive(true);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Init exception: " + ex.ToString());
		}
	}

	/// <summary>
	/// Completions outside the Mask phase are ignored.
	/// </summary>
	private void OnTweenComplete()
	{
		if (status != HandStatus.Mask)
		{
			return;
		}
		status = HandStatus.Butterfly;
		if (null != tranMask)
		{
			tranMask.gameObject.SetActive(false);
		}
		if (null != animButterfly)
		{
			animButterfly.enabled = true;
		}
	}

	// 女生单人饰演
	private void ChangePlayerSingleState()
	{
		HorizontalSceneManager.instance.SetPlayerSingleState(false);
	}

	IEnumerator WaitForClose()
	{
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}
}
