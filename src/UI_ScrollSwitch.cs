/*
 * Swaps a sequence of images as the player drags a slider. Each value change mirrors the value
 * onto a fill image and shows the image whose index counts the thresholds already reached. Update
 * times the attempt from Init until the value hits 1. WaitForClose then waits, calls EndShow,
 * compares the elapsed time with perfectTime to decide the heart refresh and the reported result,
 * and either closes the panel or only hides it, depending on CheckRedHeartNumber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ScrollSwitch : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("使用的图片数量")]
    public int imageCount;

    /// <summary>
    /// The index logic treats these as ascending, since it takes the position after the last
    /// threshold not above the value.
    /// </summary>
    [Header("切换图片进度条的阈值")]
    public List<float> thresholdValue;

    public float perfectTime;


    /// <summary>
    /// Index into lstImage of the active image; it starts at 0, matching the only image Init turns
    /// on.
    /// </summary>
    private int showIndex;

    private Transform tranRoot = null;
    private Slider sliderThreshold;
    private Image imgFill;

    private List<Transform> lstImage;

    private bool isClose = false;
    /// <summary>
    /// Seconds since Init; isClose stops it when the slider reaches 1.
    /// </summary>
    private float fTmpTime = 0f;

    private void Start()
    {
        uiName = "ScrollSwitchPopup";
        Show();
    }

    private void Update()
    {
        if (isClose)
        {
            return;
        }
        fTmpTime += Time.deltaTime;
    }

    #region Method

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        base.Close();

        if (null != lstImage)
        {
            lstImage.Clear();
            lstImage = null;
        }
        if (null != tranRoot)
        {
            GameObject.Destroy(tranRoot.gameObject, 0.1f);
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
                Debug.LogError("UI_Movie init fail, the root is not found!");
                return;
            }

            // More thresholds than images lets the computed index run past the list; SwitchImage
            // then ignores it.
            if (imageCount < thresholdValue.Count)
            {
                Debug.LogWarning("The number of threshold value greater than image count.");
            }

            fTmpTime = 0;
            isClose = false;

            lstImage = new List<Transform>();
            for (int i = 0; i < imageCount; i++)
            {
                Transform tranImage = tranRoot.Find("img" + (i + 1));
                lstImage.Add(tranImage);
                tranImage.gameObject.SetActive(0 == i);
            }

            sliderThreshold = tranRoot.Find("Slider").GetComponent<Slider>();
            sliderThreshold.onValueChanged.AddListener(OnValueChanged);
            imgFill = tranRoot.Find("Slider/TrueFill").GetComponent<Image>();

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void SwitchImage(int index)
    {
        // A repeated index, or one past the list, leaves the current image showing.
        if (showIndex != index && index < lstImage.Count)
        {
            lstImage[showIndex].gameObject.SetActive(false);
            lstImage[index].gameObject.SetActive(true);
            showIndex = index;
        }
    }

    private void OnValueChanged(float value)
    {
        if (null == thresholdValue)
        {
            return;
        }

        if (null != imgFill)
        {
            imgFill.fillAmount = value;
        }

        // Example: thresholds {0.3, 0.6, 0.9} and value 0.65. 0.3 and 0.6 pass, so curIndex is 2
        // and img3 shows; below 0.3 it stays 0.
        int curIndex = 0;
        for (int i = 0; i < thresholdValue.Count; i++)
        {
            if (thresholdValue[i] <= value)
            {
                curIndex = i + 1;
            }
        }

        SwitchImage(curIndex);

        // Setting isClose freezes fTmpTime at this frame, and locking the slider stops further
        // input during the closing wait.
        if (1f <= value)
        {
            isClose = true;
            sliderThreshold.interactable = false;
            StartCoroutine(WaitForClose());
        }
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        EndShow();
        yield return new WaitForSeconds(2.6f);
        // The attempt counts as fast when the frozen time is below perfectTime. The same bool, as
        // "True" or "False", goes to both event reporters.
        if (fTmpTime < perfectTime)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
        }

        SolvoRioManager.ReduceRedHeartEvent("LifeRatio", (fTmpTime < perfectTime).ToString());
        UMengSDKManager.ReduceRedHeartEvent("LifeRatio", (fTmpTime < perfectTime).ToString());

        // The panel is destroyed only when CheckRedHeartNumber returns true; otherwise it is just
        // deactivated.
        if (HorizontalSceneManager.instance.CheckRedHeartNumber())
        {
            Close();
        }
        else
        {
            tranRoot.gameObject.SetActive(false);
        }
    }

    #endregion
}
