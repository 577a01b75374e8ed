/*
 * Runs a two-lane rhythm mini game: Update spawns copies of each lane's item template at random
 * intervals and moves them down by a fixed step, while the two buttons test whether any item sits
 * inside that lane's hit band. OnInit must run first, since it finds every child node, measures
 * the lanes and bands, and creates the item lists that Update and both click handlers check for
 * null. All scoring goes into the single nCurValue: hits add to it, misses and escaped items
 * subtract from it with a floor of zero, and the slider mirrors it. Reaching successValue on a hit
 * sets isEnd and reports success after delayFinishTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RhythmArea : MiniGameBase
{
    [Header("通关所需点分数")]
    public int successValue;
    [Header("左边点击成功得分")]
    public int leftClickSuccessValue;
    [Header("左边点击失败减分")]
    public int leftClickFailValue;
    [Header("左边落下消失减分")]
    public int leftDownFailValue;
    [Header("左边下落速度")]
    public float leftSpeed;
    [Header("左边下落时间间隔最小值")]
    public float leftMinTime;
    [Header("左边下落时间间隔最大值")]
    public float leftMaxTime;

    [Header("右边点击成功得分")]
    public int rightClickSuccessValue;
    [Header("右边点击失败减分")]
    public int rightClickFailValue;
    [Header("右边落下消失减分")]
    public int rightDownFailValue;
    [Header("右边下落速度")]
    public float rightSpeed;
    [Header("右边下落时间间隔最小值")]
    public float rightMinTime;
    [Header("右边下落时间间隔最大值")]
    public float rightMaxTime;

    /// <summary>
    /// Shared score for both lanes; it never stays below zero after a penalty, and it is compared
    /// against successValue only after a successful click.
    /// </summary>
    private int nCurValue;
    /// <summary>
    /// Lane heights come from sizeDelta.y; an item is removed once its anchored y falls to minus
    /// this value.
    /// </summary>
    private float fLeftAreaHeight;
    /// <summary>
    /// Upper and lower anchored-y limits of the left hit band, computed in OnInit; the right-side
    /// fields mirror them.
    /// </summary>
    private float fLeftPerfectTop;
    private float fLeftPerfectBottom;
    private float fRightAreaHeight;
    private float fRightPerfectTop;
    private float fRightPerfectBottom;
    /// <summary>
    /// Countdown to the next spawn in each lane; since OnInit leaves it at zero, the first Update
    /// spawns one item in each lane at once.
    /// </summary>
    private float fLeftCloneItemTimer;
    private float fRightCloneItemTimer;
    private Transform tranRoot;
    private Transform tranItemGroupLeft;
    private Transform tranItemLeft;
    private Transform tranItemGroupRight;
    private Transform tranItemRight;
    /// <summary>
    /// Live spawned items per lane, in spawn order; the template itself is never added.
    /// </summary>
    private List<RectTransform> lstLeftItem;
    private List<RectTransform> lstRightItem;
    private Slider sliderScore;
    private GameObject goEffectLeft;
    private GameObject goEffectRight;

    private void Update()
    {
        // Once ended, spawning and falling stop, so any remaining items stay where they are.
        if (isEnd)
        {
            return;
        }

        // The lists are created in OnInit, so nothing runs before that.
        if (null == lstLeftItem || null == lstRightItem)
        {
            return;
        }

        // 左边克隆item计时
        fLeftCloneItemTimer -= Time.deltaTime;
        if (0f >= fLeftCloneItemTimer)
        {
            // The next interval is drawn between the min and max; with 0.5 and 1.5, a new item
            // appears every 0.5 to 1.5 seconds.
            fLeftCloneItemTimer = Random.Range(leftMinTime, leftMaxTime);

            // The clone is parented to the lane group and switched on; its starting anchored
            // position is whatever the template has.
            GameObject go = Instantiate(tranItemLeft.gameObject, tranItemGroupLeft);
            go.SetActive(true);
            lstLeftItem.Add(go.GetComponent<RectTransform>());
        }

        // 右边克隆item计时
        fRightCloneItemTimer -= Time.deltaTime;
        if (0f >= fRightCloneItemTimer)
        {
            fRightCloneItemTimer = Random.Range(rightMinTime, rightMaxTime);

            GameObject go = Instantiate(tranItemRight.gameObject, tranItemGroupRight);
            go.SetActive(true);
            lstRightItem.Add(go.GetComponent<RectTransform>());
        }

        // 左边下落
        for (int i = 0; i < lstLeftItem.Count; ++i)
        {
            float x = lstLeftItem[i].anchoredPosition.x;
            float y = lstLeftItem[i].anchoredPosition.y;
            // Moves by leftSpeed units each Update call rather than per second, so the fall rate
            // follows the frame rate.
            y -= leftSpeed;
            lstLeftItem[i].anchoredPosition = new Vector2(x, y);

            // With a lane 800 high, the item is destroyed once y <= -800 and costs
            // leftDownFailValue.
            if (-fLeftAreaHeight >= y)
            {
                Destroy(lstLeftItem[i].gameObject);
                // The post-decrement keeps i on the slot that the next item has just moved into,
                // so no item is skipped.
                lstLeftItem.RemoveAt(i--);

                nCurValue -= leftDownFailValue;
                // Clamps to zero so a penalty cannot leave the score negative.
                nCurValue = 0 > nCurValue ? 0 : nCurValue;
                if (null != sliderScore)
                {
                    sliderScore.value = nCurValue;
                }
            }
        }

        // 右边下落
        for (int i = 0; i < lstRightItem.Count; ++i)
        {
            float x = lstRightItem[i].anchoredPosition.x;
            float y = lstRightItem[i].anchoredPosition.y;
            y -= rightSpeed;
            lstRightItem[i].anchoredPosition = new Vector2(x, y);

            if (-fRightAreaHeight >= y)
            {
                Destroy(lstRightItem[i].gameObject);
                lstRightItem.RemoveAt(i--);

                nCurValue -= rightDownFailValue;
                nCurValue = 0 > nCurValue ? 0 : nCurValue;
                if (null != sliderScore)
                {
                    sliderScore.value = nCurValue;
                }
            }
        }
    }

    public override void OnInit()
    {
        base.OnInit();

        nCurValue = 0;
        lstLeftItem = new List<RectTransform>();
        lstRightItem = new List<RectTransform>();

        tranRoot = transform;
        RectTransform tranAreaLeft = tranRoot.Find("area1").GetComponent<RectTransform>();
        RectTransform tranAreaRight = tranRoot.Find("area2").GetComponent<RectTransform>();
        fLeftAreaHeight = tranAreaLeft.sizeDelta.y;
        fRightAreaHeight = tranAreaRight.sizeDelta.y;

        RectTransform tranPerfectLeft = tranRoot.Find("area1/perfect").GetComponent<RectTransform>();
        RectTransform tranPerfectRight = tranRoot.Find("area2/perfect").GetComponent<RectTransform>();

        tranItemGroupLeft = tranRoot.Find("area1/group");
        tranItemLeft = tranItemGroupLeft.Find("item");

        tranItemGroupRight = tranRoot.Find("area2/group");
        tranItemRight = tranItemGroupRight.Find("item");

        goEffectLeft = tranPerfectLeft.Find("effect").gameObject;
        goEffectRight = tranPerfectRight.Find("effect").gameObject;

        fLeftPerfectTop = tranPerfectLeft.anchoredPosition.y;
        // Bottom = top - band height + item height. For example, a top of -300, a band of 100 and
        // an item of 40 give a bottom of -360, so any y from -360 to -300 counts as a hit.
        fLeftPerfectBottom = fLeftPerfectTop - tranPerfectLeft.sizeDelta.y + tranItemLeft.GetComponent<RectTransform>().sizeDelta.y;

        fRightPerfectTop = tranPerfectRight.anchoredPosition.y;
        fRightPerfectBottom = fRightPerfectTop - tranPerfectRight.sizeDelta.y + tranItemRight.GetComponent<RectTransform>().sizeDelta.y;

        sliderScore = tranRoot.Find("Slider").GetComponent<Slider>();
        sliderScore.minValue = 0;
        // The slider runs from 0 to successValue, so a full bar means the win threshold.
        sliderScore.maxValue = successValue;

        tranRoot.Find("Button1").GetComponent<Button>().onClick.AddListener(OnClickLeftButton);
        tranRoot.Find("Button2").GetComponent<Button>().onClick.AddListener(OnClickRightButton);
    }

    public override void OnStart()
    {
        base.OnStart();

        // tranRoot is set only in OnInit, so starting before init changes nothing here.
        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(true);
        }
    }

    public override void OnDispose()
    {
        base.OnDispose();

        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击左按钮
    /// </summary>
    private void OnClickLeftButton()
    {
        if (isEnd)
        {
            return;
        }

        if (null == lstLeftItem)
        {
            return;
        }

        bool isClickSuccess = false;
        
        // One press clears every item inside the band, but the score below is added only once,
        // however many items were hit.
        for (int i = 0; i < lstLeftItem.Count; ++i)
        {
            float fCurY = lstLeftItem[i].anchoredPosition.y;

            if (fLeftPerfectBottom <= fCurY && fCurY <= fLeftPerfectTop)
            {
                isClickSuccess = true;
                // Starts one effect coroutine per hit item; overlapping coroutines each hide the
                // shared effect 0.6 s after their own start.
                StartCoroutine(ShowHitEffect(true));
                Destroy(lstLeftItem[i].gameObject);
                lstLeftItem.RemoveAt(i--);
            }
        }

        if (isClickSuccess)
        {
            nCurValue += leftClickSuccessValue;
            if (null != sliderScore)
            {
                sliderScore.value = nCurValue;
            }

            // Winning is checked only on a hit, since misses and escapes can only lower the score.
            if (successValue <= nCurValue)
            {
                isEnd = true;
                StartCoroutine(GameFinish());
            }
        }
        else
        {
            // A press with no item in the band costs leftClickFailValue, again with a floor of
            // zero.
            nCurValue -= leftClickFailValue;
            nCurValue = 0 > nCurValue ? 0 : nCurValue;
            if (null != sliderScore)
            {
                sliderScore.value = nCurValue;
            }
        }
    }

    /// <summary>
    /// 点击右按钮
    /// </summary>
    private void OnClickRightButton()
    {
        if (isEnd)
        {
            return;
        }

        if (null == lstRightItem)
        {
            return;
        }

        bool isClickSuccess = false;

        // Same logic as the left button, using the right lane's band, values and effect.
        for (int i = 0; i < lstRightItem.Count; ++i)
        {
            float fCurY = lstRightItem[i].anchoredPosition.y;

            if (fRightPerfectBottom <= fCurY && fCurY <= fRightPerfectTop)
            {
                isClickSuccess = true;
                StartCoroutine(ShowHitEffect(false));
                Destroy(lstRightItem[i].gameObject);
                lstRightItem.RemoveAt(i--);
            }
        }

        if (isClickSuccess)
        {
            nCurValue += rightClickSuccessValue;
            if (null != sliderScore)
            {
                sliderScore.value = nCurValue;
            }

            if (successValue <= nCurValue)
            {
                isEnd = true;
                StartCoroutine(GameFinish());
            }
        }
        else
        {
            nCurValue -= rightClickFailValue;
            nCurValue = 0 > nCurValue ? 0 : nCurValue;
            if (null != sliderScore)
            {
                sliderScore.value = nCurValue;
            }
        }
    }

    /// <summary>
    /// Shows the lane's hit effect for 0.6 seconds, then hides it.
    /// </summary>
    private IEnumerator ShowHitEffect(bool isLeft)
    {
        if (isLeft)
        {
            goEffectLeft.gameObject.SetActive(true);
        }
        else
        {
            goEffectRight.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.6f);

        if (isLeft)
        {
            goEffectLeft.gameObject.SetActive(false);
        }
        else
        {
            goEffectRight.gameObject.SetActive(false);
        }
    }
    private IEnumerator GameFinish()
    {
        // isEnd was already set by the caller, so input and falling stay stopped during this delay
        // before success is reported.
        yield return new WaitForSeconds(delayFinishTime);

        if (null != onGameover)
        {
            onGameover(true);
        }
    }
}
