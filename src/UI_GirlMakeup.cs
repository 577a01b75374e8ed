/*
 * Runs a makeup level. A start button reveals the face. Clicks on the face area raise the alpha of
 * one image, and clicks on any of three hair areas raise the alpha of another. Each image becomes
 * fully opaque after maxClickCount accepted clicks. When both the face and the hair are finished,
 * the panel closes after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GirlMakeup : UIPanelBase {
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("最多点击次数")]
    public int maxClickCount;

    private Transform tranRoot;
    private Transform tranFace;

    private Button btnMakup;
    private Image imgFace;
    private Image imgHair;

    /// <summary>
    /// Accepted clicks per part; they stop counting once the matching finish flag is set.
    /// </summary>
    private int nFaceClickCount;
    private int nHairClickCount;

    /// <summary>
    /// Set once each, when their counter reaches maxClickCount; CheckFinish needs both.
    /// </summary>
    private bool isFaceFinish;
    private bool isHairFinish;

    void Start()
    {
        uiName = "GirlMakeupPopup";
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

    /// <summary>
    /// Resets the progress, then wires the start button, the face image "1" and three hair areas
    /// that all drive image "2".
    /// </summary>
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
                Debug.LogError("UI_GirlMakeup init fail, the root is not found!");
                return;
            }

            isFaceFinish = false;
            isHairFinish = false;
            nFaceClickCount = 0;
            nHairClickCount = 0;

            btnMakup = tranRoot.Find("btn").GetComponent<Button>();
            btnMakup.onClick.AddListener(OnClickBtnMakeup);

            tranFace = tranRoot.Find("face");

            tranFace.Find("1").GetComponent<Button>().onClick.AddListener(OnClickFace);
            tranFace.Find("hairarea1").GetComponent<Button>().onClick.AddListener(OnClickHair);
            tranFace.Find("hairarea2").GetComponent<Button>().onClick.AddListener(OnClickHair);
            tranFace.Find("hairarea3").GetComponent<Button>().onClick.AddListener(OnClickHair);

            imgFace = tranFace.Find("1").GetComponent<Image>();
            imgHair = tranFace.Find("2").GetComponent<Image>();

            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickBtnMakeup()
    {
        btnMakup.gameObject.SetActive(false);
        tranFace.gameObject.SetActive(true);
    }

    /// <summary>
    /// maxClickCount must be positive, since the integer division below throws on 0. Alpha is set
    /// from the count before the increment, so the k-th click gives k/max. With max 4 the alphas
    /// are 0.25, 0.5, 0.75 and 1, and the fourth click finishes the face.
    /// </summary>
    private void OnClickFace()
    {
        if (isFaceFinish)
        {
            return;
        }

        int n = nFaceClickCount / maxClickCount;
        float value = (1 + nFaceClickCount) / (float)maxClickCount;
        Color curColor = imgFace.color;
        imgFace.color = new Color(curColor.r, curColor.g, curColor.b, value);

        nFaceClickCount++;
        if (maxClickCount <= nFaceClickCount)
        {
            isFaceFinish = true;
            CheckFinish();
        }
    }

    /// <summary>
    /// Works like OnClickFace. The three hair areas share one counter, so clicks on any of them add
    /// up.
    /// </summary>
    private void OnClickHair()
    {
        if (isHairFinish)
        {
            return;
        }

        int n = nHairClickCount / maxClickCount;
        float value = (1 + nHairClickCount) / (float)maxClickCount;
        Color curColor = imgHair.color;
        imgHair.color = new Color(curColor.r, curColor.g, curColor.b, value);

        nHairClickCount++;
        if (maxClickCount <= nHairClickCount)
        {
            isHairFinish = true;
            CheckFinish();
        }
    }

    /// <summary>
    /// Called whenever one part finishes. The close coroutine starts only when both flags are set,
    /// and since each flag is set once, that happens a single time.
    /// </summary>
    private void CheckFinish()
    {
        if (false == isFaceFinish || false == isHairFinish)
        {
            return;
        }

        StartCoroutine(WaitForClose());
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
