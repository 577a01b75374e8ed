/*
 * Phone interaction with a swipe to finish: the ring button shows mobile1, the close button swaps
 * mobile1 for mobile2. Dragging rectTranClose moves it sideways along a track from its start x to
 * the mirrored x; releasing within dragThreshold of the far end slides the panel root down and
 * closes it after finishStayTime, otherwise the slider snaps back. Init records the slider's start
 * position and attaches the drag handlers through UIEventListener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//开启手机 3号交互
public class UI_OpenPhoneThree : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime = 1f;
    [Header("UI")]
    public float dragThreshold = 10f; //拖拽判定阈值
    public Button btnRing = null;
    public Button btnClose = null;
    public RectTransform rectTranClose = null;
    private bool isFinish = false;

    private Transform tranRoot = null;
    private Transform tranMobile1 = null;
    private Transform tranMobile2 = null;

    /// <summary>
    /// Start of the track, recorded in Init; the clamps treat its x as the left end and its
    /// negation as the right end, so it needs a negative x, e.g. -300 gives a track from -300 to
    /// 300.
    /// </summary>
    private Vector2 v2OriPos; //原始坐标

    // Start is called before the first frame update
    void Start()
    {
        uiName = "OpenPhoneThreePopup";
        Show();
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
                Debug.LogError("UI_OpenPhoneThree init fail, the root is not found!");
                return;
            }

            isFinish = false;
            tranMobile1 = tranRoot.Find("mobile1");
            tranMobile2 = tranRoot.Find("mobile2");
            btnRing.onClick.AddListener(OnClickBtnRing);
            btnClose.onClick.AddListener(OnClickBtnClose);

            v2OriPos = rectTranClose.anchoredPosition;
            // Drag events come from the slider object itself.
            UIEventListener.GetListener(rectTranClose.gameObject).onBeginDragEx += OnBeginDrag;
            UIEventListener.GetListener(rectTranClose.gameObject).onDragEx += OnDrag;
            UIEventListener.GetListener(rectTranClose.gameObject).onEndDragEx += OnEndDrag;

            tranRoot.gameObject.SetActive(true);
        }
        catch(Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickBtnRing()
    {
        btnRing.gameObject.SetActive(false);
        tranMobile1.gameObject.SetActive(true);
    }

    private void OnClickBtnClose()
    {
        tranMobile1.gameObject.SetActive(false);
        // The button only swaps the phones; finishing needs the drag.
        tranMobile2.gameObject.SetActive(true);
    }

    private void OnBeginDrag(Vector2 v2Pos)
    {
        if (isFinish)
        {
            return;
        }
        // Each new drag starts from the slider's recorded start.
        rectTranClose.anchoredPosition = v2OriPos;
    }

    private void OnDrag(Vector2 v2Pos)
    {
        if (isFinish)
        {
            return;
        }

        // Pointer x is taken relative to the screen centre and used as the anchored x. Example:
        // width 1080 and pointer at 900 give 360, clamped to 300 when the start x is -300.
        float fX = v2Pos.x - Screen.width * 0.5f;
        fX = fX < v2OriPos.x ? v2OriPos.x : fX;
        fX = -v2OriPos.x < fX ? -v2OriPos.x : fX;
        rectTranClose.anchoredPosition = new Vector2(fX, v2OriPos.y);
    }

    private void OnEndDrag(Vector2 v2Pos)
    {
        if (isFinish)
        {
            return;
        }

        float fX = v2Pos.x - Screen.width * 0.5f;
        fX = fX < v2OriPos.x ? v2OriPos.x : fX;
        fX = -v2OriPos.x < fX ? -v2OriPos.x : fX;
        rectTranClose.anchoredPosition = new Vector2(fX, v2OriPos.y);

        // fX + v2OriPos.x is the distance to the far end. Example: start x -300, threshold 10: a
        // release at 295 gives 5 and finishes, at 250 it gives 50 and snaps back.
        if (Mathf.Abs(fX + v2OriPos.x) <= dragThreshold)
        {
            // Once set, all three drag handlers return early.
            isFinish = true;
            tranRoot.DOMoveY(-40f, 1.2f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
        }
        else
        {
            rectTranClose.anchoredPosition = v2OriPos; //归位
        }
    }

    private void OnTweenComplete()
    {
        StartCoroutine(WaitForClose());
    }

    IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
