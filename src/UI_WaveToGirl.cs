/*
 * Plays a one-shot wave cutscene as a status machine that advances once per frame in Update, with
 * fTempTime timing whichever status is current. Init runs from Show, which Start calls: it
 * resolves the child objects, reads the animation lengths and hooks the background click, the
 * minigame result and the mask tween's completion. The path is a girl idle, then the girl's wave,
 * then a wait for a click that starts the minigame. The minigame result triggers the boy's wave,
 * then the mask and butterflies appear, and the panel closes finishStayTime after the butterfly
 * clip ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_WaveToGirl : UIPanelBase {

	public enum WaveStatus {
		GirlIdle,
		GirlWave,
		BoyLift,
		MiniGame,
		BoyWave,
		Mask,
		Butterfly,
		Finish
	}

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("女孩休闲表现时间")]
	public float girlIdleTime;

	[Header("小游戏")]
	public MiniGameBase minigame;

	/// <summary>
	/// Update only advances GirlIdle, GirlWave, BoyWave and Butterfly; BoyLift, MiniGame and Mask
	/// wait for the background click, the minigame callback and the mask tween callback.
	/// </summary>
	private WaveStatus waveStatus;

	private float fGirlWaveTime;
	private float fBoyWaveTime;
	private float fButterflyTime;

	/// <summary>
	/// Seconds spent in the current timed status; every transition resets it to 0 so the next
	/// status is measured from its own start.
	/// </summary>
	private float fTempTime;

	private Transform tranRoot;
	private Transform tranBoy;
	private Transform tranBoyWave;
	private Transform tranGirl;
	private Transform tranGirlWave;
	private Transform tranMask;
	private Transform tranButterfly;

	private Animator animatorBoy;
	private Animator animButterfly;

	void Start(){
		uiName = "WaveToGirlPopup";
		Show ();
	}

	void Update(){
		if (waveStatus == WaveStatus.GirlIdle) {
			fTempTime += Time.deltaTime;
			// The check uses <=, so a girlIdleTime of 0 or less switches to the wave on the first
			// frame.
			if (girlIdleTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.GirlWave;
				if (null != tranGirlWave) {
					tranGirlWave.gameObject.SetActive (true);
				}
				if (null != tranGirl) {
					tranGirl.gameObject.SetActive (false);
				}
			}
		} else if (waveStatus == WaveStatus.GirlWave) {
			fTempTime += Time.deltaTime;
			if (fGirlWaveTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.BoyLift;
				if (null != tranBoyWave) {
					tranBoyWave.gameObject.SetActive (true);
				}
				if (null != tranBoy) {
					tranBoy.gameObject.SetActive (false);
				}
			}
		} else if (waveStatus == WaveStatus.BoyWave) {
			fTempTime += Time.deltaTime;
			if (fBoyWaveTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Mask;
				if (null != tranMask) {
					tranMask.gameObject.SetActive (true);
				}
				if (null != tranButterfly) {
					tranButterfly.gameObject.SetActive (true);
				}
			}
		} else if (waveStatus == WaveStatus.Butterfly) {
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
			// The root object is destroyed 0.1 seconds after base.Close has run.
			GameObject.Destroy (tranRoot.gameObject, 0.1f);
		}
	}

	private void Init(){
		try{
			if (null == tranRoot) {
				tranRoot = transform;
			}
			if(null == tranRoot){
				Debug.LogError("UI_WaveToGirl init fail, the root is not found!");
				return;
			}

			fTempTime = 0;
			waveStatus = WaveStatus.GirlIdle;
			Transform tranBG = tranRoot.Find("bg");
			tranBoy = tranRoot.Find ("boy");
			tranBoyWave = tranRoot.Find ("boywave");
			tranGirl = tranRoot.Find ("girl");
			tranGirlWave = tranRoot.Find ("girlwave");
			tranMask = tranRoot.Find ("mask");
			tranButterfly = tranRoot.Find ("butterfly");

			// Each duration is the length of the first clip in that Animator's controller. A
			// missing child or component throws into the catch and leaves every later field unset.
			fGirlWaveTime = tranGirlWave.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length;
			animatorBoy = tranBoyWave.GetComponent<Animator>();
			fBoyWaveTime = animatorBoy.runtimeAnimatorController.animationClips[0].length;
			animButterfly = tranButterfly.GetComponent<Animator>();
			fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;
			
			UIEventListener.GetListener (tranBG.gameObject).onPointerClick += OnClickBackground;

			DOTweenAnimation dotweenMask = tranMask.GetComponent<DOTweenAnimation>();
			// hasOnComplete is enabled before the listener is added so that the tween's completion
			// reaches OnMaskTweenComplete, the only way out of the Mask status.
			dotweenMask.hasOnComplete = true;
			dotweenMask.onComplete.AddListener (OnMaskTweenComplete);
			
			if(null != minigame){
				minigame.OnInit();
				minigame.RegisterGameover(OnMiniGameover);
			}
			
			tranRoot.gameObject.SetActive(true);
		}catch(Exception e){
			Debug.LogError("Init exception: " + e.ToString());	
		}
	}

	private void OnClickBackground(GameObject go){
		// A click counts only in BoyLift, after the girl's wave has finished.
		if (waveStatus != WaveStatus.BoyLift) {
			return;
		}

		waveStatus = WaveStatus.MiniGame;
		// With no minigame assigned, the status still becomes MiniGame, and only OnMiniGameover
		// moves it on.
		if (null != minigame) {
			minigame.OnStart ();
		}
	}

	private void OnMiniGameover(bool isSuccess){
		// The status check turns repeated result reports into no-ops, so the heart refresh and the
		// events run once.
		if (waveStatus != WaveStatus.MiniGame) {
			return;
		}
		
		waveStatus = WaveStatus.BoyWave;
		if (null != minigame) {
			minigame.OnDispose ();
		}
		if (null != animatorBoy) {
			// Update then waits for the first clip length of this same Animator before showing the
			// mask.
			animatorBoy.SetBool("isWave", true);
		}
		if (isSuccess) {
			HorizontalSceneManager.instance.RefreshMenuHeart (true);
		}
		
		SolvoRioManager.AddRedHeartEvent ("FirstHello", isSuccess.ToString());
		UMengSDKManager.AddRedHeartEvent("FirstHello", isSuccess.ToString());
	}

	private void OnMaskTweenComplete(){
		if (waveStatus != WaveStatus.Mask) {
			return;
		}

		waveStatus = WaveStatus.Butterfly;
		if (null != tranMask) {
			tranMask.gameObject.SetActive (false);
		}
		if (null != animButterfly) {
			animButterfly.enabled = true;
		}
	}

	/// <summary>
	/// Started once, when the Butterfly status runs out; Close follows after finishStayTime
	/// seconds.
	/// </summary>
	IEnumerator WaitForClose(){
		yield return new WaitForSeconds (finishStayTime);
		Close ();
	}
}
