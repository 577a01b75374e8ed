/*
 * Phone interaction: the ring button hides itself and shows the mobile, and the close button
 * slides the mobile to world y -40 over 1.2 s. When the slide ends, a smile is shown for 3 s and,
 * after 1 s, the group manager is notified with false. Start calls Show, which calls Init to find
 * the children and hook up both buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//开启手机 4号交互
public class UI_OpenPhoneFour : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime = 1f;
    [Header("UI")]
    public Button btnRing = null;
    public Button btnClsoe = null;
    /// <summary>
    /// Set by the first close click, so the slide starts once per Init.
    /// </summary>
    private bool isFinish = false;

    private Transform tranRoot = null;
    private Transform tranMobile = null;
    private Transform tranSmile = null;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "OpenPhoneFourPopup";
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
            // The root is destroyed 0.1 s after the base close.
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
                Debug.LogError("UI_OpenPhoneFour init fail, the root is not found!");
                return;
            }

            // Cleared on each Show, so a shown-again panel accepts a close click.
            isFinish = false;
            tranMobile = tranRoot.Find("mobile");
            tranSmile = tranRoot.Find("smile");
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
        // Moves only the mobile along world y at constant speed; the smile and notification wait
        // for the tween to complete.
        tranMobile.DOMoveY(-40f, 1.2f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
    }

    private void OnTweenComplete()
    {
        tranSmile.gameObject.SetActive(true);
        // Both coroutines start together: the notification fires at 1 s, the smile hides at 3 s.
        StartCoroutine(WaitForCloseSmile());
        StartCoroutine(WaitForPlayerWalk());
    }

    IEnumerator WaitForCloseSmile()
    {
        yield return new WaitForSeconds(3);
        tranSmile.gameObject.SetActive(false);
    }

    IEnumerator WaitForPlayerWalk()
    {
        yield return new WaitForSeconds(1);
        HorizontalGroupManager.instance.NotifyCloseUI(false);
    }

    IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
