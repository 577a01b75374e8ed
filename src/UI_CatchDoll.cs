/*
 * A claw-machine popup where the start button plays the hook animation. A press counts only while
 * no catch is running and the hook's base layer is in the catchDoll_idle state. Presses before the
 * target trigger "run2". The press where caughtNumber equals catchIndex triggers "run", schedules
 * a UI sound after uiSoundTime, and starts the close sequence. Update times each catch in
 * fTempTime and clears isCatching once catchingTime has passed, which blocks presses during the
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_CatchDoll : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("抓娃娃时间")]
    public float catchingTime;
    [Header("第几次抓住")]
    public int catchIndex;
    [Header("播放音效时间")]
    public float uiSoundTime;

    /// <summary>
    /// Starts at 1 and grows by one per accepted press.
    /// </summary>
    private int caughtNumber;
    private bool isCatching;
    private float fTempTime;

    private Transform tranRoot;
    private Button btnStart;
    private Animator animatorHook;

    void Start()
    {
        uiName = "CatchDollPopup";
        Show();
    }

    void Update()
    {
        if (isCatching)
        {
            // Accumulates frame time only while a catch runs; it resets to zero on expiry, so each
            // catch is timed from its own press.
            fTempTime += Time.deltaTime;
            if(catchingTime <= fTempTime)
            {
                fTempTime = 0f;
                isCatching = false;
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
            GameObject.Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    private void Init()
    {
        try
        {
            if (null == tranRoot) tranRoot = transform;
            if (null == tranRoot) { Debug.LogError("UI_Drink init fail, the root is not found!"); return; }

            // Starting at 1 makes the catchIndex-th accepted press the final one.
            caughtNumber = 1;
            isCatching = false;

            btnStart = tranRoot.Find("btnstart").GetComponent<Button>();
            btnStart.onClick.AddListener(OnClick);

            animatorHook = tranRoot.Find("hook").GetComponent<Animator>();

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnClick()
    {
        if (isCatching) return;
        if (null == animatorHook) return;

        // Example with catchIndex 3: presses take caughtNumber 1→2 and 2→3 with "run2", the third
        // press goes 3→4 with "run". After that neither branch matches, so further clicks do
        // nothing.
        if (caughtNumber < catchIndex)
        {
            if (null != animatorHook)
            {
                if (animatorHook.GetCurrentAnimatorStateInfo(0).IsName("catchDoll_idle"))
                {
                    ++caughtNumber;
                    isCatching = true;
                    animatorHook.SetTrigger("run2");
                }
            }
        }
        else if(caughtNumber == catchIndex)
        {
            if (null != animatorHook)
            {
                if (animatorHook.GetCurrentAnimatorStateInfo(0).IsName("catchDoll_idle"))
                {
                    ++caughtNumber;
                    isCatching = true;
                    animatorHook.SetTrigger("run");
                    StartCoroutine(WaitForPlayMusic());
                    StartCoroutine(WaitForClose());
                }
            }
        }
    }

    private IEnumerator WaitForClose()
    {
        // Counted from the final press, so the wait covers the catch duration before
        // finishStayTime.
        yield return new WaitForSeconds(catchingTime + finishStayTime);

        EndShow();

        // Fixed pause between EndShow and Close.
        yield return new WaitForSeconds(2.9f);

        Close();
    }

    private IEnumerator WaitForPlayMusic()
    {
        yield return new WaitForSeconds(uiSoundTime);
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.catchDoll, 0.5f);
    }
}
