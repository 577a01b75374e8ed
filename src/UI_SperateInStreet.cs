/*
 * Scripts a street parting scene as a set of timers, all started at once in Init. Each speech
 * bubble, turn, walk, stop and the camera move runs in its own coroutine. Each waits its own
 * inspector delay, measured from Init and not from the previous step. So the order the scene plays
 * in depends only on the configured values, not on the order of the StartCoroutine calls. When the
 * camera tween toward the player finishes, both characters stop and the panel closes after
 * finishStayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SperateInStreet : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("显示男主第一段对话时间")]
    public float boyTalkStartShowTime1;
    /// <summary>
    /// Seconds the first boy bubble stays visible after it appears. Every ...Duration field works
    /// this way, while every other timing field is a delay from Init.
    /// </summary>
    public float boyTalkShowDuration1;

    [Header("显示女主第一段对话时间")]
    public float girlTalkStartShowTime1;
    public float girlTalkShowDuration1;

    [Header("男主第一次转身时间")]
    public float boyTurnbackTime1;
    [Header("男主第一次移动时间")]
    public float boyWalkTime1;

    [Header("男主第二次转身时间")]
    public float boyTurnbackTime2;

    [Header("男主第一次停住时间")]
    public float boyStopTime1;

    [Header("显示男主第二段对话时间")]
    public float boyTalkStartShowTime2;
    public float boyTalkShowDuration2;

    [Header("男主第三次转身时间")]
    public float boyTurnbackTime3;
    [Header("男主第二次移动时间")]
    public float boyWalkTime2;

    [Header("女主第一次转身时间")]
    public float girlTurnbackTime1;
    [Header("女主第一次移动时间")]
    public float girlWalkTime1;

    [Header("女主第二次转身时间")]
    public float girlTurnbackTime2;

    [Header("女主第一次停住时间")]
    public float girlStopTime1;

    [Header("显示女主第二段对话时间")]
    public float girlTalkStartShowTime2;
    public float girlTalkShowDuration2;

    [Header("女主第三次转身时间")]
    public float girlTurnbackTime3;
    [Header("女主第二次移动时间")]
    public float girlWalkTime2;

    [Header("显示男主第三段对话时间")]
    public float boyTalkStartShowTime3;
    public float boyTalkShowDuration3;

    [Header("男主第二次停住时间")]
    public float boyStopTime2;

    [Header("镜头移动至男主起始时间")]
    public float cameraMoveToStartTime;
    [Header("镜头移动时间")]
    public float cameraMoveToDuration;

    private Transform tranRoot;
    private Transform tranBoyTalk1;
    private Transform tranBoyTalk2;
    private Transform tranBoyTalk3;
    private Transform tranGirlTalk1;
    private Transform tranGirlTalk2;

    private float fMarkTime;

    private void Start()
    {
        uiName = "SperateInStreetPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        if (isClosed)
        {
            return;
        }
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
            //初始化相关变量
            if(null == tranRoot)
            {
                tranRoot = transform;
            }
            if(null == tranRoot)
            {
                Debug.LogError("UI_SperateInStreet init fail, the root is not found!");
                return;
            }

            // Both characters are set to not walking before any timer fires, so the scene starts
            // from a standstill whatever state the previous step left.
            HorizontalGroupManager.instance.SetPlayerWalk(false);
            HorizontalGroupManager.instance.SetOtherPlayerWalk(false);
            tranBoyTalk1 = tranRoot.Find("boytalk1");
            tranBoyTalk2 = tranRoot.Find("boytalk2");
            tranBoyTalk3 = tranRoot.Find("boytalk3");
            tranGirlTalk1 = tranRoot.Find("girltalk1");
            tranGirlTalk2 = tranRoot.Find("girltalk2");

            //对白 第一段
            StartCoroutine(WaitForShowTalk(tranBoyTalk1.gameObject, boyTalkStartShowTime1, boyTalkShowDuration1));
            // Each talk coroutine waits its start time, shows the bubble, then hides it after its
            // duration. With a start of 2 and a duration of 3, the bubble is visible from 2 s to 5
            // s after Init.
            StartCoroutine(WaitForShowTalk(tranGirlTalk1.gameObject, girlTalkStartShowTime1, girlTalkShowDuration1));

            //男主第一次转身
            StartCoroutine(ShowBoyTurnback(true, boyTurnbackTime1));
            //男主第一次移动
            StartCoroutine(ShowBoyWalk(true, boyWalkTime1));

            //女主第一次转身
            StartCoroutine(ShowGirlTurnback(false, girlTurnbackTime1));
            //女主第一次移动
            StartCoroutine(ShowGirlWalk(true, girlWalkTime1));

            //男主第二次转身
            StartCoroutine(ShowBoyTurnback(false, boyTurnbackTime2));
            //男主停住
            StartCoroutine(ShowBoyWalk(false, boyStopTime1));

            //对白 第二段
            StartCoroutine(WaitForShowTalk(tranBoyTalk2.gameObject, boyTalkStartShowTime2, boyTalkShowDuration2));

            //男主第三次转身
            StartCoroutine(ShowBoyTurnback(true, boyTurnbackTime3));
            //男主第二次移动
            StartCoroutine(ShowBoyWalk(true, boyWalkTime2));

            //女主第二次转身
            StartCoroutine(ShowGirlTurnback(true, girlTurnbackTime2));
            //女主停住
            StartCoroutine(ShowGirlWalk(false, girlStopTime1));

            //对白 第三段
            StartCoroutine(WaitForShowTalk(tranGirlTalk2.gameObject, girlTalkStartShowTime2, girlTalkShowDuration2));

            //女主第三次转身
            StartCoroutine(ShowGirlTurnback(false, girlTurnbackTime3));
            //女主第二次移动
            StartCoroutine(ShowGirlWalk(true, girlWalkTime2));

            //对白 第四段
            StartCoroutine(WaitForShowTalk(tranBoyTalk3.gameObject, boyTalkStartShowTime3, boyTalkShowDuration3));

            //男主停住
            StartCoroutine(ShowBoyWalk(false, boyStopTime2));

            //镜头移动，镜头跟随男主移动
            StartCoroutine(WaitForMoveCamera(cameraMoveToStartTime, cameraMoveToDuration));
            // realtimeSinceStartup ignores Time.timeScale, whereas the WaitForSeconds delays above
            // run on scaled time.
            fMarkTime = Time.realtimeSinceStartup;
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    IEnumerator WaitForShowTalk(GameObject go, float fWaitTime, float fDuration)
    {
        // A null object skips the show and the hide, but both waits still pass.
        yield return new WaitForSeconds(fWaitTime);
        if (null != go)
        {
            go.SetActive(true);
        }
        yield return new WaitForSeconds(fDuration);
        if (null != go)
        {
            go.SetActive(false);
        }
    }

    IEnumerator ShowBoyTurnback(bool isToLeft, float fWaitTime)
    {
        // isToLeft is passed straight through. Init uses true for the boy's first and third turns
        // and false for his second.
        yield return new WaitForSeconds(fWaitTime);
        HorizontalGroupManager.instance.ShowPlayerTurnback(isToLeft);
    }

    IEnumerator ShowBoyWalk(bool isWalk, float fWaitTime)
    {
        yield return new WaitForSeconds(fWaitTime);
        HorizontalGroupManager.instance.SetPlayerWalk(isWalk);
        // Walking runs the animator at half speed and stopping restores 1. So each walk followed
        // by a stop leaves the boy's speed back at 1.
        if (isWalk)
        {
            HorizontalGroupManager.instance.SetPlayerAnimatorSpeed(0.5f);
        }
        else
        {
            HorizontalGroupManager.instance.SetPlayerAnimatorSpeed(1f);
        }
    }

    IEnumerator ShowGirlTurnback(bool isToLeft, float fWaitTime)
    {
        yield return new WaitForSeconds(fWaitTime);
        // Init passes false, true and false for the girl's three turns. When each one fires still
        // depends on its delay value.
        HorizontalGroupManager.instance.ShowOtherPlayerTurnback(isToLeft);
    }

    IEnumerator ShowGirlWalk(bool isWalk, float fWaitTime)
    {
        yield return new WaitForSeconds(fWaitTime);
        HorizontalGroupManager.instance.SetOtherPlayerWalk(isWalk);
        if (isWalk)
        {
            HorizontalGroupManager.instance.SetOtherPlayerAnimatorSpeed(0.5f);
        }
        else
        {
            HorizontalGroupManager.instance.SetOtherPlayerAnimatorSpeed(1f);
        }
    }

    IEnumerator WaitForMoveCamera(float fWaitTime, float fDuration)
    {
        yield return new WaitForSeconds(fWaitTime);
        // Both positions are read only when the wait ends, so the camera heads for wherever the
        // player stands at that moment. DOMove keeps that target fixed for the whole tween.
        Vector3 v3Cam = Camera.main.transform.position;
        Vector3 v3Player = HorizontalGroupManager.instance.GetPlayerPosition();
        // Only x changes, eased in and out over fDuration. y and z keep the camera's current
        // values.
        Camera.main.transform.DOMove(new Vector3(v3Player.x, v3Cam.y, v3Cam.z), fDuration).SetEase(Ease.InOutSine).OnComplete(OnCameraMoveComplete);
    }

    private void OnCameraMoveComplete()
    {
        // The boy is stopped through SetPlayerTrueMove and the girl through SetOtherPlayerWalk.
        // This completion callback is this class's only path to Close.
        HorizontalGroupManager.instance.SetPlayerTrueMove(false);
        HorizontalGroupManager.instance.SetOtherPlayerWalk(false);
        StartCoroutine(WaitForCloseUI());
    }

    IEnumerator WaitForCloseUI()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
