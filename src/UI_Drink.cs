/*
 * Runs a two-stage drinking mini-game. In the separate stage, taps drain the left cup one unit at
 * a time while Update drains the right cup one unit every rightAutoDrinkTime seconds. When both
 * cups are empty, CheckNeedChangeStatus sets nowStatus to Together, and WaitForRefreshUI swaps the
 * visible group after finishStayTime. In the together stage, the middle cup drains by taps and by
 * the same timer. CheckDrinkFinish starts WaitForClose when the middle cup is empty. Every drain
 * is followed by a Refresh call that clamps the count and redraws its fill bar.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// 喝饮料UI
/// </summary>
public class UI_Drink : UIPanelBase 
{
    /// <summary>
    /// Update only acts on Separate and Together, so with None, the field's default before Init,
    /// nothing drains.
    /// </summary>
    public enum DrinkStatus
    {
        None=0,
        Separate=1,
        Together=2,
    }
    /// <summary>
    /// Used twice: as the delay before the stage swap in WaitForRefreshUI and as the delay before
    /// EndShow in WaitForClose.
    /// </summary>
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("每次喝饮料减少的水量")]
    public static readonly int ReduceNum = 1;
    [Header("右边自动喝饮料时间")]
    public float rightAutoDrinkTime;
    [Header("左边饮料水量")]
    public int leftWaterTotalValue;
    [Header("右边饮料水量")]
    public int rightWaterTotalValue;
    [Header("中间饮料水量")]
    public int middleWaterTotalValue;
    /// <summary>
    /// Changes before the visible group does, because RefreshShowStatus runs only after the
    /// WaitForRefreshUI delay.
    /// </summary>
    private DrinkStatus nowStatus;
    //根节点
    private Transform tranRoot;
    //左右分开状态父节点
    private Transform tranStateSeparete;
    //左右合并状态父节点
    private Transform tranStateTogether;
    //左边杯子按钮
    private Button btnLeft;
    //右边杯子按钮
    private Button btnRight;
    //中间杯子按钮
    private Button btnMiddle;
    //左面杯子饮料进度
    private Image imgLeft;
    //右面杯子饮料进度
    private Image imgRight;
    //中间杯子饮料进度
    private Image imgMiddle;
    //左边水量计步器
    private int leftWaterCurrentValue;
    //右边水量计步器
    private int rightWaterCurrentValue;
    //中间水量计步器
    private int middleWaterCurrentValue;
    //右边自动喝水计时器
    private float fAutoDrinkTime;
    //左边声音是否播放过
    private bool isLeftPlayMusicDone;
    //右边声音是否播放过
    private bool isRightPlayMusicDone;
    //是否名侦探
    private bool isPerfect;
    // Start is called before the first frame update
    void Start()
    {
        uiName = "DrinkPopup";
        Show();
    }
    // Update is called once per frame
    void Update()
    {
        //分开状态
        if (nowStatus == DrinkStatus.Separate)
        {
            //右水量有值
            if (0 < rightWaterCurrentValue)
            {
                //喝水计时器计时
                fAutoDrinkTime += Time.deltaTime;
                //喝水计时器计时
                if (rightAutoDrinkTime <= fAutoDrinkTime)
                {
                    //喝水计时器重置
                    fAutoDrinkTime = 0;
                    //进行喝水
                    rightWaterCurrentValue -= ReduceNum;
                    //刷新水量UI
                    RefreshRightWaterPercent();
                    //检测状态是否改变，水量减为0的时候改变状态
                    CheckNeedChangeStatus();
                }
            }
        }
        // The middle cup's timer starts as soon as nowStatus is Together, even while the separate
        // group is still shown. fAutoDrinkTime is 0 at that point, because the last right-cup
        // drink reset it and it does not advance once the right cup is empty.
        if (nowStatus == DrinkStatus.Together)
        {
            if (0 < middleWaterCurrentValue)
            {
                fAutoDrinkTime += Time.deltaTime;
                if (rightAutoDrinkTime <= fAutoDrinkTime)
                {
                    fAutoDrinkTime = 0;
                    middleWaterCurrentValue -= ReduceNum;
                    RefreshMiddleWaterPercent();
                    // Both drain paths stop at 0, so only the drink that empties the cup can start
                    // WaitForClose.
                    CheckDrinkFinish();
                }
            }
        }
    }

    public override void Show()
    {
        base.Show();
        // Init resets every counter and flag it touches, so each Show starts a fresh round.
        Init();
    }

    public override void Close()
    {
        base.Close();
        if (null != tranRoot)
        {
            Object.Destroy(tranRoot.gameObject, 0.1f);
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
                Debug.LogError("UI_Drink init fail, the root is not found!");
                return;
            }
            // Example: a total of 0 becomes 1, so the bar starts at 1/1 = 1 and empties after one
            // drink.
            if (0 >= leftWaterTotalValue)
            {
                leftWaterTotalValue = 1;
            }
            if (0 >= rightWaterTotalValue)
            {
                rightWaterTotalValue = 1;
            }
            if (0 >= middleWaterTotalValue)
            {
                middleWaterTotalValue = 1;
            }
            if (0 >= rightAutoDrinkTime)
            {
                rightAutoDrinkTime = 1;
            }
            nowStatus = DrinkStatus.Separate;
            leftWaterCurrentValue = leftWaterTotalValue;
            rightWaterCurrentValue = rightWaterTotalValue;
            middleWaterCurrentValue = middleWaterTotalValue;
            fAutoDrinkTime = 0;

            isPerfect = false;
            tranStateSeparete = tranRoot.Find("state1");
            tranStateTogether = tranRoot.Find("state2");
            btnLeft = tranStateSeparete.Find("cup_left").GetComponent<Button>();
            btnMiddle = tranStateTogether.Find("cup_middle").GetComponent<Button>();

            imgLeft = tranStateSeparete.Find("water_left").GetComponent<Image>();
            imgRight = tranStateSeparete.Find("water_right").GetComponent<Image>();
            imgMiddle = tranStateTogether.Find("water_middle").GetComponent<Image>();

            RefreshShowStatus();
            // Only the left and middle cups get click listeners; the right cup is drained only by
            // Update.
            btnLeft.onClick.AddListener(OnClickCupLeft);
            btnMiddle.onClick.AddListener(OnClickCupMiddle);

            RefreshLeftWaterPercent();
            RefreshRightWaterPercent();
            RefreshMiddleWaterPercent();

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }


    //检测需不需要变状态
    private void CheckNeedChangeStatus()
    {
        // The flag makes the finish sound play once, on the first check that finds the left cup
        // empty.
        if (!isLeftPlayMusicDone)
        {
            if (0 >= leftWaterCurrentValue)
            {
                isLeftPlayMusicDone = true;
                SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.drinkFinish, 0.5f);
            }
        }
        if (!isRightPlayMusicDone)
        {
            if (0 >= rightWaterCurrentValue)
            {
                isRightPlayMusicDone = true;
            }
        }
        // isPerfect latches true the first time the right cup is found empty while the left still
        // has water. Example: left 3, right 2, one second per auto-drink. If the player has tapped
        // at most twice by the 2-second mark, left is still above 0 and isPerfect becomes true.
        if (!isPerfect)
        {
            if (0 < leftWaterCurrentValue && 0 >= rightWaterCurrentValue && nowStatus == DrinkStatus.Separate)
            {
                isPerfect = true;
            }
        }
        // The Separate check keeps this from firing again once the stage has flipped.
        if (0 >= leftWaterCurrentValue && 0 >= rightWaterCurrentValue && nowStatus == DrinkStatus.Separate)
        {
            nowStatus = DrinkStatus.Together;
            StartCoroutine(WaitForRefreshUI());
        }
    }

    private IEnumerator WaitForRefreshUI()
    {
        yield return new WaitForSeconds(finishStayTime);
        // nowStatus is already Together here, so this hides state1 and shows state2.
        RefreshShowStatus();
    }

    private void CheckDrinkFinish()
    {
        if (0 >= middleWaterCurrentValue && nowStatus == DrinkStatus.Together)
        {
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.drinkFinish, 0.5f);
            StartCoroutine(WaitForClose());
        }
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        // EndShow runs first, and the result is settled 2.7 seconds later.
        EndShow();
        yield return new WaitForSeconds(2.7f);
        // Only an imperfect run calls RefreshMenuHeart(false); both reporters receive the string
        // of !isPerfect, so "True" means not perfect.
        if (!isPerfect)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
        }
        SolvoRioManager.ReduceRedHeartEvent("Drink", (!isPerfect).ToString());
        UMengSDKManager.ReduceRedHeartEvent("Drink", (!isPerfect).ToString());
        // When CheckRedHeartNumber returns true the panel is destroyed through Close; otherwise it
        // is only hidden.
        if (HorizontalSceneManager.instance.CheckRedHeartNumber())
        {
            Close();
        }
        else
        {
            tranRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新当前状态显示
    /// </summary>
    private void RefreshShowStatus()
    {
        if (nowStatus == DrinkStatus.Separate)
        {
            if (null != tranStateSeparete)
            {
                tranStateSeparete.gameObject.SetActive(true);
            }
            if (null != tranStateTogether)
            {
                tranStateTogether.gameObject.SetActive(false);
            }
        }
        else if (nowStatus == DrinkStatus.Together)
        {
            if (null != tranStateSeparete)
            {
                tranStateSeparete.gameObject.SetActive(false);
            }
            if (null != tranStateTogether)
            {
                tranStateTogether.gameObject.SetActive(true);
            }
        }
    }

    public void OnClickCupLeft()
    {
        // Taps count only in the separate stage while the left cup has water, so extra taps after
        // it empties do nothing.
        if (nowStatus == DrinkStatus.Separate)
        {
            if (0 < leftWaterCurrentValue)
            {
                leftWaterCurrentValue -= ReduceNum;
                RefreshLeftWaterPercent();
                CheckNeedChangeStatus();
            }
        }
    }

    public void OnClickCupMiddle()
    {
        if (nowStatus == DrinkStatus.Together)
        {
            if (0 < middleWaterCurrentValue)
            {
                middleWaterCurrentValue -= ReduceNum;
                RefreshMiddleWaterPercent();
                CheckDrinkFinish();
            }
        }
    }

    public void RefreshLeftWaterPercent()
    {
        if (null != imgLeft)
        {
            // Clamps a negative count to 0, then sets fill as count over total; for example, 2 of
            // 5 gives 0.4. When imgLeft is null, neither the clamp nor the fill runs.
            leftWaterCurrentValue = (0 <= leftWaterCurrentValue) ? leftWaterCurrentValue : 0;
            imgLeft.fillAmount = (float)leftWaterCurrentValue / leftWaterTotalValue;
        }
    }

    public void RefreshRightWaterPercent()
    {
        if (null != imgRight)
        {
            // Same clamp and fill for the right bar.
            rightWaterCurrentValue = (0 <= rightWaterCurrentValue) ? rightWaterCurrentValue : 0;
            imgRight.fillAmount = (float)rightWaterCurrentValue / rightWaterTotalValue;
        }
    }
    public void RefreshMiddleWaterPercent()
    {
        if (null != imgMiddle)
        {
            // Same for the middle bar; CheckDrinkFinish then reads the clamped count.
            middleWaterCurrentValue = (0 <= middleWaterCurrentValue) ? middleWaterCurrentValue : 0;
            imgMiddle.fillAmount = (float)middleWaterCurrentValue / middleWaterTotalValue;
        }
    }
}
