/*
 * Runs a short click-through phone panel. Pressing the ring button reveals the phone. The first
 * phone click swaps its text for its image. The second click hides the phone, shows the boy's
 * speech and starts a timed chain that ends in Close. nClickPhoneCount is the only state kept
 * between clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SendTxtToBoy : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    private Transform tranRoot;
    private Transform tranBtn;

    private Transform tranPhone;
    private Transform tranTxt;
    private Transform tranImg;

    private Transform tranBoyTalk;

    /// <summary>
    /// Counts phone clicks: 0 before any click, 1 after the image swap and 2 after the talk is
    /// shown. Clicks at 2 or above match neither branch.
    /// </summary>
    private int nClickPhoneCount;

    private void Start()
    {
        uiName = "SendTxtToBoyPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // When the panel is already marked closed, both base.Close and the delayed Destroy are
        // skipped.
        if (isClosed)
        {
            return;
        }
        base.Close();
        if (null != tranRoot)
        {
            // tranRoot is this component's own transform, so the whole panel object is destroyed
            // 0.1 seconds later.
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
                Debug.LogError("UI_SendTxtToBoy init fail, the root is not found!");
                return;
            }
            nClickPhoneCount = 0;
            // Find returns null for a missing child, and the GetComponent call on it then throws.
            // The catch below logs it, and any fields after that line stay unassigned.
            tranPhone = tranRoot.Find("phone");
            tranPhone.GetComponent<Button>().onClick.AddListener(OnClickBtnPhone);
            tranBtn = tranRoot.Find("ring");
            tranBtn.GetComponent<Button>().onClick.AddListener(OnClickBtnRing);
            tranTxt = tranPhone.Find("txt");
            tranImg = tranPhone.Find("img");
            tranBoyTalk = tranRoot.Find("boytalk");
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickBtnPhone()
    {
        if (nClickPhoneCount == 0)
        {
            nClickPhoneCount += 1;
            tranTxt.gameObject.SetActive(false);
            tranImg.gameObject.SetActive(true);
        }
        else if (nClickPhoneCount == 1)
        {
            nClickPhoneCount += 1;
            tranPhone.gameObject.SetActive(false);
            tranBoyTalk.gameObject.SetActive(true);
            // The player turn is called with false now and with true three seconds later. Close
            // follows after 3 + finishStayTime seconds in total, for example 5 s with a stay time
            // of 2.
            HorizontalGroupManager.instance.ShowPlayerTurnback(false);
            StartCoroutine(WaitForTurnback());
        }
    }

    private void OnClickBtnRing()
    {
        tranPhone.gameObject.SetActive(true);
        tranBtn.gameObject.SetActive(false);
    }

    IEnumerator WaitForTurnback()
    {
        yield return new WaitForSeconds(3f);
        HorizontalGroupManager.instance.ShowPlayerTurnback(true);
        StartCoroutine(WaitForCloseUI());
    }

    IEnumerator WaitForCloseUI()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }

}
