/*
 * Steps through a sequence of hand images. Each tap on the background hides the current image and
 * shows the next one. The button is disabled for 4 s after Init and after every accepted tap.
 * After the last image the panel waits finishStayTime, calls EndShow, waits 3.2 s more and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_HandInHand : UIPanelBase {
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("图片数量")]
    public int totalNumber;

    /// <summary>
    /// Index of the visible hand; equals totalNumber once the last image has been hidden.
    /// </summary>
    private int curIndex;

    private Transform tranRoot;
    private Button btn;
    private List<Transform> lstHand;

    private void Start()
    {
        uiName = "HandInHandPopup";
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
                Debug.LogError("UI_HandInHand init fail, the root is not found!");
                return;
            }

            curIndex = 0;

            btn = tranRoot.Find("bg").GetComponent<Button>();
            btn.onClick.AddListener(OnClick);

            lstHand = new List<Transform>();
            for (int i = 0; i < totalNumber; i++)
            {
                Transform child = tranRoot.Find("mask/hand" + (i + 1).ToString());
                lstHand.Add(child);
                child.gameObject.SetActive(0 == i);
            }

            tranRoot.gameObject.SetActive(true);
        }
        catch(Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
        // Disables the button for the first 4 s after Init.
        StartCoroutine(ClickReset());
    }

    /// <summary>
    /// Example with totalNumber 3: the first two taps show hand2 and hand3. The third hides hand3,
    /// sets curIndex to 3 and starts closing, and later taps return at the guard.
    /// </summary>
    private void OnClick()
    {
        if (totalNumber <= curIndex)
        {
            return;
        }

        StartCoroutine(ClickReset());
        lstHand[curIndex].gameObject.SetActive(false);
        curIndex++;
        if (curIndex < totalNumber)
        {
            lstHand[curIndex].gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(WaitForClose());
        }
    }
    /// <summary>
    /// Turns the button off for 4 s. A tap restarts this coroutine, and the earlier one re-enables
    /// the button when its own 4 s run out.
    /// </summary>
    IEnumerator ClickReset()
    {
        btn.interactable = false;
        yield return new WaitForSeconds(4f);
        btn.interactable = true;
    }
    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        EndShow();
        yield return new WaitForSeconds(3.2f);
        Close();
    }
}
