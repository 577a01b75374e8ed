/*
 * Runs a two-stage tap-to-cook minigame in which the egg and then the tomato must each be tapped
 * up to a target level. Each stage works as a chain. A fly-in tween's completion reveals a
 * tappable object, and taps raise its level and scale while Update lowers them after each idle
 * interval. Reaching the maximum level swaps in a fly-out object, whose tween completion advances
 * cookStatus and redraws through RefreshCookingView. A countdown from successThreshold runs in
 * each stage and clears isPerfect once it passes zero. After the tomato stage, WaitForClose ends
 * the level, reports the result and costs a heart if the run was not perfect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class UI_CookWithGirl : UIPanelBase
{
    // Content
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("鸡蛋制作最大停顿时间")]
    public float eggCookingMaxDelayTime;
    [Header("鸡蛋制作分级数")]
    public float eggCookingMaxLevel;
    [Header("番茄制作最大停顿时间")]
    public float tomatoCookingMaxDelayTime;
    [Header("番茄制作分级数")]
    public float tomatoCookingMaxLevel;
    [Header("成功制作完成时限")]
    public float successThreshold;

    // Data
    float fCookingStartTime;
    float fCookingEndTime;

    // State
    public enum EnumCookStatus
    {
        Egg = 0,
        Tomato = 1,
        Finish = 3
    }
    private EnumCookStatus cookStatus;

    /// <summary>
    /// Current tap level of the egg: each tap adds one and each idle interval takes one away, with
    /// the cooking object's x and y scale moving by 0.1 alongside.
    /// </summary>
    int nEggCookingCurLevel;
    /// <summary>
    /// Set by every egg tap and cleared when decay brings the level to zero; it gates the egg decay
    /// in Update.
    /// </summary>
    bool isEggCooking;
    float fEggCookingRemainTime;
    int nTomatoCookingCurLevel;
    bool isTomatoCooking;
    float fTomatoCookingRemainTime;

    // Component
    private Transform tranRoot;
    private Transform tranCooking;
    private Transform tranCooked;
    private Transform tranEggRequired;
    private Transform tranTomatoRequired;
    private GameObject goEggFlyIn;
    private GameObject goEggCooking;
    private GameObject goEggFlyOut;
    private GameObject goTomato;
    private GameObject goTomatoFlyIn;
    private GameObject goTomatoCooking;
    private GameObject goTomatoFlyOut;
    private DOTweenAnimation animEggFlyIn;
    private DOTweenAnimation animEggFlyOut;
    private DOTweenAnimation animTomatoFlyIn;
    private DOTweenAnimation animTomatoFlyOut;
    private Text txtTime;
    /// <summary>
    /// Remaining seconds of the current stage countdown as shown in txtTime; the field itself may
    /// go negative.
    /// </summary>
    float fTmpTime;

    // Parameters
    bool isCounting = false;
    /// <summary>
    /// Cleared when a countdown passes zero and reset only in Init, so a slow egg stage still
    /// counts against the whole run.
    /// </summary>
    bool isPerfect = true;

#region MonoBehaviour Functions

    void Start()
    {
        uiName = "CookWithGirlPopup";
        Show();
    }
    
    void Update()
    {
        // 鸡蛋制作计时器
        if (this.isEggCooking)
        {
            this.fEggCookingRemainTime -= Time.deltaTime;
            // Example with eggCookingMaxDelayTime 0.5: a level of 3 left untapped for 1.5 s steps
            // down three times, shrinking the object by 0.3 in total and stopping decay at zero.
            if (0 >= this.fEggCookingRemainTime)
            {
                this.nEggCookingCurLevel--;
                this.goEggCooking.transform.localScale = new Vector3(this.goEggCooking.transform.localScale.x - 0.1f,
                                                                     this.goEggCooking.transform.localScale.y - 0.1f,
                                                                     this.goEggCooking.transform.localScale.z);
                this.fEggCookingRemainTime = this.eggCookingMaxDelayTime;
                if (0 >= this.nEggCookingCurLevel)
                {
                    this.isEggCooking = false;
                }
            }
        }

        // 番茄制作计时器
        if (this.isTomatoCooking)
        {
            this.fTomatoCookingRemainTime -= Time.deltaTime;
            if (0 >= this.fTomatoCookingRemainTime)
            {
                this.nTomatoCookingCurLevel--;
                this.goTomatoCooking.transform.localScale = new Vector3(this.goTomatoCooking.transform.localScale.x - 0.1f,
                                                                     this.goTomatoCooking.transform.localScale.y - 0.1f,
                                                                     this.goTomatoCooking.transform.localScale.z);
                this.fTomatoCookingRemainTime = this.tomatoCookingMaxDelayTime;
                if (0 >= this.nTomatoCookingCurLevel)
                {
                    this.isTomatoCooking = false;
                }
            }
        }

        if (isCounting)
        {
            fTmpTime -= Time.deltaTime;
            // The shown value is clamped at zero and formatted with one decimal, so 2.46 shows as
            // 2.5, while fTmpTime keeps counting down.
            txtTime.text = (fTmpTime < 0 ? 0 : fTmpTime).ToString("f1");
            if (fTmpTime < 0)
            {
                // This runs on every frame after the countdown passes zero until counting stops,
                // so the text tween with id 1 is requested repeatedly.
                isPerfect = false;
                txtTime.GetComponent<DOTweenAnimation>().DOPlayById("1");
            }
        }
    }

    #endregion

    public override void Show ()
	{
		base.Show ();
		Init ();
	}

	public override void Close ()
	{
        // Guard keeps a second Close from repeating the base close or scheduling another destroy.
        if (isClosed)
        {
            return;
        }

		base.Close ();

        if (null != tranRoot)
        {
            // The root is destroyed after a 0.1 s delay rather than at once.
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    #region Init

    void Init ()
	{
		// Transform.Find returns null for a missing child, so any missing node makes the following
		// .gameObject or GetComponent access throw; the catch logs it and the rest of Init is
		// skipped, leaving later fields unassigned.
		try
		{
            // 添加空判断
            if (null == tranRoot)
            {
                tranRoot = this.transform;
            }

            if (null == tranRoot)
			{
				Debug.LogError("UI_Drink init fail, the root is not found!");
				return;
            }

            // Resetting the flag and status here puts each shown panel back at the start of the
            // egg stage.
            isPerfect = true;

            cookStatus = EnumCookStatus.Egg;
            tranCooking = tranRoot.Find("cooking");
            tranCooked = tranRoot.Find("cooked");
            tranEggRequired = tranCooking.Find("required/egg");
            tranTomatoRequired = tranCooking.Find("required/tomato");
            goEggFlyIn = tranCooking.Find("egg1").gameObject;
            animEggFlyIn = goEggFlyIn.GetComponent<DOTweenAnimation>();
            // Each fly tween gets a completion handler here; these handlers, not the taps, move
            // the panel from one step to the next.
            animEggFlyIn.hasOnComplete = true;
            animEggFlyIn.onComplete.AddListener(OnCompletedEggFlyIn);
            goEggFlyIn.SetActive(true);
            goEggCooking = tranCooking.Find("egg2").gameObject;
            // Taps on the cooking objects arrive as UIEventListener pointer clicks rather than
            // through Button components.
            UIEventListener.GetListener(goEggCooking).onPointerClick += OnClickEggCooking;
            goEggFlyOut = tranCooking.Find("egg3").gameObject;
            animEggFlyOut = goEggFlyOut.GetComponent<DOTweenAnimation>();
            animEggFlyOut.hasOnComplete = true;
            animEggFlyOut.onComplete.AddListener(OnCompletedEggFlyOut);
            goTomato = tranCooking.Find("tomato").gameObject;
            goTomatoFlyIn = tranCooking.Find("tomato1").gameObject;
            animTomatoFlyIn = goTomatoFlyIn.GetComponent<DOTweenAnimation>();
            animTomatoFlyIn.hasOnComplete = true;
            animTomatoFlyIn.onComplete.AddListener(OnCompletedTomatoFlyIn);
            goTomatoCooking = tranCooking.Find("tomato2").gameObject;
            UIEventListener.GetListener(goTomatoCooking).onPointerClick += OnClickTomatoCooking;
            goTomatoFlyOut = tranCooking.Find("tomato3").gameObject;
            animTomatoFlyOut = goTomatoFlyOut.GetComponent<DOTweenAnimation>();
            animTomatoFlyOut.hasOnComplete = true;
            animTomatoFlyOut.onComplete.AddListener(OnCompletedTomatoFlyOut);
            txtTime = tranCooking.Find("Image/Text").GetComponent<Text>();

            RefreshCookingView();
            // The egg countdown starts only after beginShowTime, through WaitForCounting.
            StartCoroutine(WaitForCounting());

            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception ex)
		{
			Debug.LogError("Init exception: " + ex.ToString());
		}

	}

    IEnumerator WaitForCounting()
    {
        isCounting = false;
        // isCounting stays false during this wait, so the timer text is not updated and isPerfect
        // cannot be cleared yet.
        yield return new WaitForSeconds(beginShowTime);
        isCounting = true;
        fTmpTime = successThreshold;
    }

    #endregion

    void RefreshCookingView()
    {
        // Egg and Tomato toggle which required-ingredient marker is visible; Finish replaces the
        // whole cooking panel with the cooked one.
        switch(cookStatus)
        {
            case EnumCookStatus.Egg:
                tranEggRequired.gameObject.SetActive(true);
                tranTomatoRequired.gameObject.SetActive(false);
                break;
            case EnumCookStatus.Tomato:
                tranEggRequired.gameObject.SetActive(false);
                tranTomatoRequired.gameObject.SetActive(true);
                break;
            case EnumCookStatus.Finish:
                tranCooking.gameObject.SetActive(false);
                tranCooked.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    void OnCompletedEggFlyIn()
    {
        if(null != this.goEggFlyIn)
        {
            this.goEggFlyIn.SetActive(false);
        }
        if(null != this.goEggCooking)
        {
            this.goEggCooking.SetActive(true);
        }
    }
    /// <summary>
    /// Each tap raises the level, restarts the idle interval and grows the egg by 0.1 in x and y.
    /// Example with eggCookingMaxLevel 5 and no decay: the fifth tap reaches 5 and ends the stage.
    /// </summary>
    void OnClickEggCooking(GameObject go)
    {
        this.isEggCooking = true;
        this.nEggCookingCurLevel++;
        this.fEggCookingRemainTime = this.eggCookingMaxDelayTime;
        this.goEggCooking.transform.localScale = new Vector3(this.goEggCooking.transform.localScale.x + 0.1f,
                                                             this.goEggCooking.transform.localScale.y + 0.1f,
                                                             this.goEggCooking.transform.localScale.z);

        if (this.eggCookingMaxLevel <= this.nEggCookingCurLevel)
        {
            if (null != this.goEggCooking)
            {
                this.goEggCooking.SetActive(false);
            }
            if (null != this.goEggFlyOut)
            {
                this.goEggFlyOut.SetActive(true);
            }
            // Finishing stops the countdown before it can clear isPerfect, pauses the timer text
            // tween and sets the text to white.
            isCounting = false;
            this.txtTime.GetComponent<DOTweenAnimation>().DOPause();
            this.txtTime.color = Color.white;
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.cookFinish, 0.5f);
        }
    }
    /// <summary>
    /// After the egg flies out, the static tomato is hidden, the tomato fly-in is shown, and the
    /// required marker switches to tomato.
    /// </summary>
    void OnCompletedEggFlyOut()
    {
        if(null != this.goEggFlyOut)
        {
            this.goEggFlyOut.SetActive(false);
        }
        if (null != this.goTomato)
        {
            this.goTomato.SetActive(false);
        }
        if(null != this.goTomatoFlyIn)
        {
            this.goTomatoFlyIn.SetActive(true);
        }

        cookStatus = EnumCookStatus.Tomato;
        RefreshCookingView();
    }
    void OnCompletedTomatoFlyIn()
    {
        if (null != this.goTomatoFlyIn)
        {
            this.goTomatoFlyIn.SetActive(false);
        }
        if (null != this.goTomatoCooking)
        {
            this.goTomatoCooking.SetActive(true);
        }
        // The tomato stage gets a fresh countdown from successThreshold rather than what was left
        // from the egg stage.
        isCounting = true;
        fTmpTime = successThreshold;
    }
    void OnClickTomatoCooking(GameObject go)
    {
        this.isTomatoCooking = true;
        this.nTomatoCookingCurLevel++;
        this.fTomatoCookingRemainTime = this.tomatoCookingMaxDelayTime;
        this.goTomatoCooking.transform.localScale = new Vector3(this.goTomatoCooking.transform.localScale.x + 0.1f,
                                                             this.goTomatoCooking.transform.localScale.y + 0.1f,
                                                             this.goTomatoCooking.transform.localScale.z);
        // Same finishing rule as the egg stage: stop the countdown, swap in the fly-out object and
        // play the finish sound.
        if (this.tomatoCookingMaxLevel <= this.nTomatoCookingCurLevel)
        {
            if (null != this.goTomatoCooking)
            {
                this.goTomatoCooking.SetActive(false);
            }
            if (null != this.goTomatoFlyOut)
            {
                this.goTomatoFlyOut.SetActive(true);
            }
            isCounting = false;
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.cookFinish, 0.5f);
        }
    }
    void OnCompletedTomatoFlyOut()
    {
        if (null != this.goTomatoFlyOut)
        {
            this.goTomatoFlyOut.SetActive(false);
        }

        // Finish shows the cooked view, and WaitForClose takes over from here.
        cookStatus = EnumCookStatus.Finish;
        RefreshCookingView();

        StartCoroutine(WaitForClose());
    }

    private System.Collections.IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);

        //第二关成功 动画
        EndShow();
        // Fixed 2.2 s wait after EndShow before the heart result is applied.
        yield return new WaitForSeconds(2.2f);

        if (!isPerfect)
        {//烹饪不完美减一心
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
        }
        //减红心  数据统计
        SolvoRioManager.ReduceRedHeartEvent("Cook", (!isPerfect).ToString());
        UMengSDKManager.ReduceRedHeartEvent("Cook", (!isPerfect).ToString());
        //判断当前红心数目
        if(HorizontalSceneManager.instance.CheckRedHeartNumber())
        {//游戏未结束 关闭当前界面
            Close();
        }
        else
        {//游戏结束，关闭信件 再次界面不做关闭处理
            tranRoot.gameObject.SetActive(false);
        }
    }
}
