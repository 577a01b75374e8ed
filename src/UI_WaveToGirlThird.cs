/*
 * Plays the third wave cutscene as a status machine. A background click in BoyIdle starts the
 * minigame, and its result moves the status to BoyWave. From there Update runs the steps in fixed
 * order, each after its own delay: girl turns, girl is sad, girl asks, boy answers, girl is happy,
 * mask, butterflies, finish. Each step swaps which child objects are active. The timings come from
 * inspector fields plus lengths read in Init: the boy-wave clip, the mask tween duration and the
 * butterfly clip. Finish closes the panel through a coroutine after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_WaveToGirlThird : UIPanelBase {

	public enum WaveStatus{
		BoyIdle,
		MiniGame,
		BoyWave,
		GirlTurn,
		GirlSad,
		GirlAsk,
		BoyAnswer,
		GirlHappy,
		Mask,
		Butterfly,
		Finish
	}

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("女孩延迟转身时间")]
	public float girlDelayTurnTime;
	[Header("女孩延迟表现发愁时间")]
	public float girlDelayShowSadTime;
	[Header("女孩延迟提问时间")]
	public float girlDelayAskTime;
	[Header("男主回答延迟时间")]
	public float boyDelayAnswerTime;
	[Header("女孩延迟表现开心时间")]
	public float girlDelayShowHappyTime;
	[Header("白屏表现延迟时间")]
	public float delayShowMaskTime;

	[Header("小游戏")]
	public MiniGameBase minigame;
	
	private WaveStatus waveStatus;

	/// <summary>
	/// Only used as part of the wait before the girl turns.
	/// </summary>
	private float fBoyWaveTime;
	private float fMaskTime;
	private float fButterflyTime;

	/// <summary>
	/// Shared timer for the current status; every transition resets it to 0.
	/// </summary>
	private float fTempTime;

	private Transform tranRoot;
	private Transform tranBoy;
	private Transform tranBoyWave;
	private Transform tranGirlFront;
	private Transform tranGirlBack;
	private Transform tranGirlSad;
	private Transform tranGirlHappy;
	private Transform tranButterfly;
	private Transform tranBubbleAgain;
	private Transform tranBubbleAsk;
	private Transform tranBubbleAnswer;
	private Transform tranMask;
	
	private Animator animatorBoy;
	private Animator animButterfly;

	void Start(){
		uiName = "WaveToGirlThirdPopup";
		Show ();
	}

	void Update(){
		if (waveStatus == WaveStatus.BoyWave) {
			fTempTime += Time.deltaTime;
			// The girl turns only after the boy's whole wave clip plus the extra delay. For
			// example, a 1.2 second clip and a girlDelayTurnTime of 0.5 make her turn 1.7 seconds
			// after the minigame ends.
			if (girlDelayTurnTime + fBoyWaveTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.GirlTurn;
				if(null != tranGirlFront){
					tranGirlFront.gameObject.SetActive(true);
				}
				if(null != tranGirlBack){
					tranGirlBack.gameObject.SetActive(false);
				}
			}
		}else if (waveStatus == WaveStatus.GirlTurn) {
			fTempTime += Time.deltaTime;
			// Leaving GirlTurn also returns the boy from his waving object to his idle one.
			if (girlDelayShowSadTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.GirlSad;
				if(null != tranGirlSad){
					tranGirlSad.gameObject.SetActive(true);
				}
				if(null != tranGirlFront){
					tranGirlFront.gameObject.SetActive(false);
				}
				if(null != tranBoy){
					tranBoy.gameObject.SetActive(true);
				}
				if(null != tranBoyWave){
					tranBoyWave.gameObject.SetActive(false);
				}
			}
		} else if (waveStatus == WaveStatus.GirlSad) {
			fTempTime += Time.deltaTime;
			if (girlDelayAskTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.GirlAsk;
				if(null != tranBubbleAsk){
					tranBubbleAsk.gameObject.SetActive(true);
				}
			}
		}else if (waveStatus == WaveStatus.GirlAsk) {
			fTempTime += Time.deltaTime;
			if (boyDelayAnswerTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.BoyAnswer;
				if(null != tranBubbleAnswer){
					tranBubbleAnswer.gameObject.SetActive(true);
				}
			}
		} else if (waveStatus == WaveStatus.BoyAnswer) {
			fTempTime += Time.deltaTime;
			// The girl's happy object replaces the sad one, and the question bubble is hidden. The
			// answer bubble stays visible.
			if (girlDelayShowHappyTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.GirlHappy;
				if(null != tranGirlHappy){
					tranGirlHappy.gameObject.SetActive(true);
				}
				if(null != tranGirlSad){
					tranGirlSad.gameObject.SetActive(false);
				}
				if(null != tranBubbleAsk){
					tranBubbleAsk.gameObject.SetActive(false);
				}
			}
		}else if (waveStatus == WaveStatus.GirlHappy) {
			fTempTime += Time.deltaTime;
			// The mask and butterflies are shown together; the butterflies' Animator is only
			// enabled once the mask step ends.
			if (delayShowMaskTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Mask;
				if(null != tranMask){
					tranMask.gameObject.SetActive(true);
				}
				if(null != tranButterfly){
					tranButterfly.gameObject.SetActive(true);
				}
			}
		}else if (waveStatus == WaveStatus.Mask) {
			fTempTime += Time.deltaTime;
			// The mask step lasts the DOTweenAnimation duration read in Init.
			if (fMaskTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Butterfly;
				if (null != animButterfly) {
					animButterfly.enabled = true;
				}
				if (null != tranMask) {
					tranMask.gameObject.SetActive (false);
				}
			}
		}else if (waveStatus == WaveStatus.Butterfly) {
			fTempTime += Time.deltaTime;
			if (fButterflyTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Finish;
				StartCoroutine (WaitForClose ());
			}
		}
	}
	
	public override void Show(){
		base.Show ();
		Init ();
	}
	
	public override void Close(){
		base.Close ();
		
		if (null != tranRoot) {
			GameObject.Destroy (tranRoot.gameObject, 0.1f);
		}
	}
	
	private void Init(){
		try{
			if (null == tranRoot) {
				tranRoot = transform;
			}
			if(null == tranRoot){
				Debug.LogError("UI_WaveToGirlThird init fail, the root is not found!");
				return;
			}
			
			fTempTime = 0;
			waveStatus = WaveStatus.BoyIdle;
			Transform tranBG = tranRoot.Find("bg");
			tranBoy = tranRoot.Find ("boy");
			tranBoyWave = tranRoot.Find ("boywave");
			tranGirlFront = tranRoot.Find ("girlfront");
			tranGirlBack = tranRoot.Find ("girlback");
			tranGirlSad = tranRoot.Find ("girlsad");
			tranGirlHappy = tranRoot.Find ("girlhappy");
			tranButterfly = tranRoot.Find ("butterfly");
			tranBubbleAgain = tranRoot.Find ("bubble1");
			tranBubbleAsk = tranRoot.Find ("bubble2");
			tranBubbleAnswer = tranRoot.Find ("bubble3");
			tranMask = tranRoot.Find ("mask");
			
			// This Animator is only used to read the first clip length. Nothing here changes its
			// parameters.
			animatorBoy = tranBoyWave.GetComponent<Animator>();
			fBoyWaveTime = animatorBoy.runtimeAnimatorController.animationClips[0].length;

			// If the mask or butterfly lookups fail, the exception skips the minigame and click
			// setup, and the cutscene cannot start.
			fMaskTime = tranMask.GetComponent<DG.Tweening.DOTweenAnimation> ().duration;
			animButterfly = tranButterfly.GetComponent<Animator>();
			fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;
			
			if(null != minigame){
				minigame.OnInit();
				minigame.RegisterGameover(OnMiniGameover);
			}
			
			UIEventListener.GetListener (tranBG.gameObject).onPointerClick += OnClickBackground;
			
			tranRoot.gameObject.SetActive(true);
		}catch(Exception e){
			Debug.LogError("Init exception: " + e.ToString());	
		}
	}

	private void OnMiniGameover(bool isSuccess){
		// Ignores reports outside MiniGame, so the heart refresh and events run once.
		if (waveStatus != WaveStatus.MiniGame) {
			return;
		}
		
		if (null != minigame) {
			minigame.OnDispose ();
		}
		
		waveStatus = WaveStatus.BoyWave;
		if (null != tranBoyWave) {
			tranBoyWave.gameObject.SetActive (true);
		}
		if (null != tranBoy) {
			tranBoy.gameObject.SetActive (false);
		}
		// The first bubble shown in the idle scene is hidden as the boy starts waving.
		if (null != tranBubbleAgain) {
			tranBubbleAgain.gameObject.SetActive (false);
		}
		if (isSuccess) {
			HorizontalSceneManager.instance.RefreshMenuHeart (true);
		}
		
		SolvoRioManager.AddRedHeartEvent ("ThirdHello", isSuccess.ToString());
		UMengSDKManager.AddRedHeartEvent("ThirdHello", isSuccess.ToString());
	}

	private void OnClickBackground(GameObject go){
		// Only a click in BoyIdle starts the minigame; with no minigame assigned, the status still
		// becomes MiniGame.
		if (waveStatus != WaveStatus.BoyIdle) {
			return;
		}
		
		waveStatus = WaveStatus.MiniGame;
		if (null != minigame) {
			minigame.OnStart ();
		}
	}

	/// <summary>
	/// Started once, from the Butterfly step; Close then also destroys the root after 0.1 seconds.
	/// </summary>
	IEnumerator WaitForClose(){
		yield return new WaitForSeconds (finishStayTime);
		Close ();
	}
}
