/*
 * Phone interaction: the ring button hides itself and shows the mobile, and the close button
 * slides the whole panel root to world y -40 over 1.2 s. After the slide and a further
 * finishStayTime seconds, Close destroys the root. Start calls Show, which calls Init to find the
 * mobile and hook up both buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//开启手机 1号交互
public class UI_OpenPhoneOne : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime = 1f;
    [Header("UI")]
    public Button btnRing = null;
    public Button btnClsoe = null;
    /// <summary>
    /// Set by the first close click so the slide and the close run only once per Init.
    /// </summary>
    private bool isFinish = false;

    private Transform tranRoot = null;
    private Transform tranMobile = null;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "OpenPhoneOnePopup";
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
                Debug.LogError("UI_OpenPhoneOne init fail, the root is not found!");
                return;
            }
            // Cleared on each Show, so a shown-again panel accepts a close click.
            isFinish = false;
            tranMobile = tranRoot.Find("mobile");
            btnRing.onClick.AddListener(OnClickBtnRing);
            btnClsoe.onClick.AddListener(OnClickBtnClose);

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
        tranMobile.gameObject.SetActive(true);
    }

    private void OnClickBtnClose()
    {
        if (isFinish)
        {
            return;
        }
        isFinish = true;
        // Moves the root, so the whole panel slides away, not just the mobile.
        tranRoot.DOMoveY(-40f, 1.2f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
    }

    private void OnTweenComplete()
    {
        // The close waits for the slide to end, then finishStayTime more.
        StartCoroutine(WaitForClose());
    }

    IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
