/*
 * Plays the second wave cutscene as a status machine: a background click in BoyIdle starts the
 * minigame, and its result starts a chain of timed steps that Update runs. The chain goes from boy
 * wave, to girl wave, to question bubble, to answer bubble, to mask with butterflies, then to the
 * butterfly animation. fTempTime is the shared per-status timer, and every transition resets it.
 * Unlike the first cutscene, no callback ends the mask step: it uses the mask tween's configured
 * duration. Finish starts a coroutine that closes the panel after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_WaveToGirlAgain : UIPanelBase {

	public enum WaveStatus{
		BoyIdle,
		MiniGame,
		BoyWave,
		GirlWave,
		Ask,
		Answer,
		Mask,
		Butterfly,
		Finish
	}

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("女孩等待挥手时间")]
	public float girlWaitWaveTime;
	[Header("共同挥手时间")]
	public float bothWaveTime;
	[Header("女孩回答延迟时间")]
	public float girlDelayAnswerTime;

	[Header("小游戏")]
	public MiniGameBase minigame;

	private WaveStatus waveStatus;

	/// <summary>
	/// Taken from the DOTweenAnimation duration on the mask, not from an animation clip.
	/// </summary>
	private float fMaskTime;
	private float fButterflyTime;

	private float fTempTime;

	private Transform tranRoot;
	private Transform tranBoy;
	private Transform tranBoyWave;
	private Transform tranGirl;
	private Transform tranGirlWave;
	private Transform tranButterfly;
	private Transform tranBubbleHello;
	private Transform tranBubbleAsk;
	private Transform tranBubbleAnswer;
	private Transform tranMask;

	private Animator animButterfly;

	void Start(){
		uiName = "WaveToGirlAgainPopup";
		Show ();
	}
	
	/// <summary>
	/// With girlWaitWaveTime 1, bothWaveTime 2 and girlDelayAnswerTime 0.5, the girl waves 1 second
	/// after the minigame ends. The question appears at 3 seconds, the answer at 3.5, and the mask
	/// at 5.5.
	/// </summary>
	void Update(){
		if (waveStatus == WaveStatus.BoyWave) {
			fTempTime += Time.deltaTime;
			if (girlWaitWaveTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.GirlWave;
				if (null != tranGirlWave) {
					tranGirlWave.gameObject.SetActive (true);
				}
				if (null != tranGirl) {
					tranGirl.gameObject.SetActive (false);
				}
			}
		}else if (waveStatus == WaveStatus.GirlWave) {
			fTempTime += Time.deltaTime;
			// bothWaveTime is used twice: here for how long both wave, and again for how long the
			// answer stays before the mask.
			if (bothWaveTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Ask;
				// Ending the wave swaps the hello bubble for the question bubble and returns both
				// characters to their idle objects.
				if (null != tranBubbleAsk) {
					tranBubbleAsk.gameObject.SetActive (true);
				}
				if (null != tranBubbleHello) {
					tranBubbleHello.gameObject.SetActive (false);
				}
				if (null != tranGirlWave) {
					tranGirlWave.gameObject.SetActive (false);
				}
				if (null != tranGirl) {
					tranGirl.gameObject.SetActive (true);
				}
				if (null != tranBoyWave) {
					tranBoyWave.gameObject.SetActive (false);
				}
				if (null != tranBoy) {
					tranBoy.gameObject.SetActive (true);
				}
			}
		} else if (waveStatus == WaveStatus.Ask) {
			fTempTime += Time.deltaTime;
			if (girlDelayAnswerTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Answer;
				if (null != tranBubbleAnswer) {
					tranBubbleAnswer.gameObject.SetActive (true);
				}
			}
		} else if (waveStatus == WaveStatus.Answer) {
			fTempTime += Time.deltaTime;
			// The answer bubble is never hidden here; it stays visible through the mask and
			// butterflies.
			if (bothWaveTime <= fTempTime) {
				fTempTime = 0;
				waveStatus = WaveStatus.Mask;
				if (null != tranMask) {
					tranMask.gameObject.SetActive (true);
				}
				if (null != tranButterfly) {
					tranButterfly.gameObject.SetActive (true);
				}
			}
		}else if (waveStatus == WaveStatus.Mask) {
			fTempTime += Time.deltaTime;
			// The mask step is timed by the tween's duration rather than a callback; with a
			// duration of 1.5, the butterflies, shown with the mask, start their animation 1.5
			// seconds later, provided the tween starts when the mask is activated.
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
		// When isClosed is already set, a second call skips both base.Close and the delayed
		// destroy.
		if (isClosed) {
			return;
		}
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
				Debug.LogError("UI_WaveToGirlAgain init fail, the root is not found!");
				return;
			}

			fTempTime = 0;
			waveStatus = WaveStatus.BoyIdle;
			Transform tranBG = tranRoot.Find("bg");
			tranBoy = tranRoot.Find ("boy");
			tranBoyWave = tranRoot.Find ("boywave");
			tranGirl = tranRoot.Find ("girl");
			tranGirlWave = tranRoot.Find ("girlwave");
			tranButterfly = tranRoot.Find ("butterfly");
			tranBubbleHello = tranRoot.Find ("bubble1");
			tranBubbleAsk = tranRoot.Find ("bubble2");
			tranBubbleAnswer = tranRoot.Find ("bubble3");
			tranMask = tranRoot.Find ("mask");
			
			// Throws into the catch if the mask or its DOTweenAnimation is missing. The minigame
			// and the click listener are then never set up.
			fMaskTime = tranMask.GetComponent<DG.Tweening.DOTweenAnimation> ().duration;
			animButterfly = tranButterfly.GetComponent<Animator>();
			// The butterfly step lasts the length of the first clip in its controller.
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

	private void OnClickBackground(GameObject go){
		// Clicks only count while the boy is idle, before the minigame.
		if (waveStatus != WaveStatus.BoyIdle) {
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
		// Result reports outside MiniGame are ignored, so disposal, the heart refresh and both
		// events happen once.
		if (waveStatus != WaveStatus.MiniGame) {
			return;
		}
		
		if (null != minigame) {
			minigame.OnDispose ();
		}

		// Entering BoyWave starts Update's timer from 0 toward girlWaitWaveTime.
		waveStatus = WaveStatus.BoyWave;
		if (null != tranBoyWave) {
			tranBoyWave.gameObject.SetActive (true);
		}
		if (null != tranBoy) {
			tranBoy.gameObject.SetActive (false);
		}
		if (null != tranBubbleHello) {
			tranBubbleHello.gameObject.SetActive (true);
		}
		if (isSuccess) {
				HorizontalSceneManager.instance.RefreshMenuHeart (true);
		}
		
		SolvoRioManager.AddRedHeartEvent ("SecondHello", isSuccess.ToString());
		UMengSDKManager.AddRedHeartEvent("SecondHello", isSuccess.ToString());
	}

	/// <summary>
	/// Started once, from the Butterfly step.
	/// </summary>
	IEnumerator WaitForClose(){
		yield return new WaitForSeconds (finishStayTime);
		Close ();
	}
}
