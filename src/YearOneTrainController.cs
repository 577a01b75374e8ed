/*
 * Runs a timed candy-sorting training round. Each enable resets the hit count, shows a start
 * banner and, after one second, fills the time slider and lets ballFather shoot. The slider drains
 * at 3 per second while shooting, and a wrong hit takes hittedTimeCost more. When it reaches zero,
 * an end banner shows and the parent controller returns to base after one second. A colour button
 * counts only when that colour is enabled in colorDic and matches the ball held by
 * checkBallMachine. A correct press then removes the ball, pops up a reward and plays the hit
 * effect for the length of its first animation clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class YearOneTrainController : MonoBehaviour {

	public Button pinkCandyButton;
	public Button purpleCandyButton;
	/// <summary>
	/// Both colours start disabled. ColorButtonClick ignores a colour until something sets its
	/// entry to true.
	/// </summary>
	public Dictionary<ColorCategory,bool> colorDic = new Dictionary<ColorCategory, bool> {
		{ ColorCategory.PINK, false },
		{ ColorCategory.PURPLE, false }
	};
	public CheckBallController checkBallMachine;
	public Animator avotrAnimtor;
	public GameObject hitEffect;
	public YearOneJulyController father;
	public GameObject popupGo;
	public Sprite attackSpr;
	public Slider myTimeSlider;
	public GameObject InfoGo;
	public BallFather ballFather;
	public float hittedTimeCost = 5.0f;
	/// <summary>
	/// Any write that leaves the slider at or below zero ends the round. PauseAndQuit clears
	/// isShoot, which stops Update from draining it further.
	/// </summary>
	public float SliderValue {
		get {
			return myTimeSlider.value;
		}
		set {
			myTimeSlider.value = value;
			if (myTimeSlider.value <= 0) {
				PauseAndQuit ();
			}
		}
	}

	public YearOnePetingGameController grandFather;
	public int numHit;
	private bool isEffectPlaying = false;
	private float fTempEffect = 0.0f;
	private float fHitEffectLenght = 0.0f;
	private DOTweenAnimation[] arrAnim;

	void Awake() {
		checkBallMachine.father = this;
		grandFather = GetComponentInParent<YearOnePetingGameController> ();
		arrAnim = avotrAnimtor.gameObject.transform.GetComponents<DOTweenAnimation>();
		// The hit effect stays visible for the length of its animator's first clip; Update times
		// this with fTempEffect.
		fHitEffectLenght = hitEffect.GetComponent<Animator> ().runtimeAnimatorController.animationClips [0].length;
	}

	void OnEnable() {
		numHit = 0;
		pinkCandyButton.interactable = true;
		purpleCandyButton.interactable = true;

		PauseAndBegin ();
	}

	void Start () {
		pinkCandyButton.onClick.AddListener (() => {
			ColorButtonClick (ColorCategory.PINK);
		});
		purpleCandyButton.onClick.AddListener (() => {
			ColorButtonClick (ColorCategory.PURPLE);
		});
	}

	void PauseAndBegin() {
		StartCoroutine (WaitAndBegin ());
	}

	/// <summary>
	/// The one-second wait lets the banner show before the timer refills and the balls start.
	/// </summary>
	IEnumerator WaitAndBegin() {
		grandFather.ShowInfo ("训练开始", 1.5f);
		yield return new WaitForSeconds (1f);
		SliderValue = myTimeSlider.maxValue;
		ballFather.isShoot = true;
	}

	void PauseAndQuit() {
		grandFather.ShowInfo ("训练结束", 1.5f);
		ballFather.isShoot = false;
		StartCoroutine (WaitAndReturn ());
	}

	IEnumerator WaitAndReturn() {
		yield return new WaitForSeconds (1f);
		father.ReturnToBase (false);
	}

	// Update is called once per frame
	void Update () {

		if (null != ballFather && ballFather.isShoot) {
			// With a slider maximum of 30, for example, a round lasts 10 seconds if there are no
			// wrong hits.
			SliderValue -= Time.deltaTime * 3;
		}

		//effects

		if (isEffectPlaying) {

			fTempEffect += Time.deltaTime;
			if (fTempEffect >= fHitEffectLenght) {
				fTempEffect = 0.0f;
				isEffectPlaying = false;
				if (null != hitEffect) {
					hitEffect.SetActive (false);
				}
			}
		}
	}

	private void PlayTweenEffect() {
		if (null == arrAnim) {
			return ;
		}

		for (int i = 0; i < arrAnim.Length; i++) {
			arrAnim [i].DORestart (false);
		}
	}

	//method
	public void Hitted() {
		avotrAnimtor.SetTrigger("wrong");
		PlayTweenEffect ();
		SliderValue -= hittedTimeCost;

		// A wrong hit resets the streak that PopupSomething uses to award attack.
		numHit = 0;
		SingletonForMono<AudioManager>.Instance.PlayUISound (AudioConfig.egHitCandyWrong, 0.5f);
	}

	void ColorButtonClick(ColorCategory inColor) {
		avotrAnimtor.SetTrigger ("right");
		// Both buttons lock for 0.5 seconds on every press, right or wrong. The right animation
		// plays even when the colour is disabled.
		this.StartCoroutine ("WaitAndActiveBtn");
		if (colorDic [inColor]) {
			bool isRight = false;
			if (null != checkBallMachine.currentBall) {
				if (inColor == checkBallMachine.currentBall.GetComponent<BallController> ().color) {
					isRight = true;
				}
			}

			if (true == isRight) {
				GameObject tempGameObject = checkBallMachine.currentBall;
				// Disabling the collider at once takes the ball out of further physics contacts.
				// It then waits 0.05 seconds before its tween pauses and 0.1 seconds more before
				// it is destroyed.
				tempGameObject.GetComponent<Collider2D> ().enabled = false;
				//+1 every time one be hitted
				numHit++;
				StartCoroutine (WaitAndDestroy (tempGameObject, 0.05f));

				PopupSomething ();
				isEffectPlaying = true;
				SingletonForMono<AudioManager>.Instance.PlayUISound (AudioConfig.egHitCandyRight, 0.5f);

				//添加击中糖果的特效
				if (null != hitEffect) {
					hitEffect.SetActive (true);
				}
			}
		}
	}

	IEnumerator WaitAndDestroy(GameObject something, float wait) {
		yield return new WaitForSeconds (wait);
		something.GetComponent<DOTweenAnimation> ().DOPause ();

		yield return new WaitForSeconds (0.1f);
		Destroy (something);

	}

	IEnumerator WaitAndActiveBtn() {
		pinkCandyButton.interactable = false;
		purpleCandyButton.interactable = false;

		yield return new WaitForSeconds (0.5f);
		pinkCandyButton.interactable = true;
		purpleCandyButton.interactable = true;
	}

	public void PopupSomething() {
		GameObject tempShow = Instantiate (popupGo);
		tempShow.transform.SetParent (transform, false);

		// Hits 5, 10 and 15 of an unbroken streak raise attack and show the attack sprite. Every
		// other correct hit raises blood, so a streak of 16 gives 3 attack and 13 blood.
		if (numHit == 5 || numHit == 10 || numHit == 15) {
			//show attackSprite
			tempShow.GetComponent<Image> ().sprite = attackSpr;
			father.attack ++;
		} else {
			//show bloodSprite
			father.blood++;
		}

		tempShow.SetActive (true);

		tempShow.GetComponent<DOTweenAnimation> ().DOPlay ();

		// The popup's tween pauses after 1.0 second and the popup is destroyed 0.1 seconds later,
		// through the same coroutine used for balls.
		StartCoroutine (WaitAndDestroy (tempShow, 1.0f));
	}
		
}//YearOneTrainController
