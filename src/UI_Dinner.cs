/*
 * Runs a three-step dinner scene: taking photos, dragging a page view, then playing a closing
 * animation. Camera button presses are accepted only while dinnerStatus is None. Each one advances
 * curCameraIndex and starts a flash-out tween whose completion starts the flash-in tween and shows
 * the photo for the new index. Once the index reaches cameraImageNumber, the camera is hidden and
 * the scroll view is shown in the Draging state. PageView's drag-completed callback then moves to
 * Animation, which shows the animation and starts WaitForClose to end and close the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class UI_Dinner : UIPanelBase {

    // Content
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("拍照次数")]
    public int cameraImageNumber;

    // Data
    float fAnimationTime;
    float fDragBegin;
    float fDragEnd;

    // State
    public enum EnumDinnerStatus
    {
        None = 0,
        Draging = 1,
        Animation = 2
    }
    private EnumDinnerStatus dinnerStatus;

    int curCameraIndex;
    /// <summary>
    /// Photo objects in index order, where index i holds img_(i+1).
    /// </summary>
    List<GameObject> lstCameraImg;

    // Component
    private Transform tranRoot;
    private Transform tranScrollRect;
    private Transform tranCamera;
    private Transform tranOneToZero;
    private Transform tranZeroToOne;
    private Transform tranAnim;
    private DOTweenAnimation animOneToZero;
    private DOTweenAnimation animZeroToOne;
    private Button btnCamera;
    private PageView pageView;
    #region MonoBehaviour Functions

    void Start ()
	{
        uiName = "DinnerPopup";
        Show();
    }
    #endregion

    public override void Show ()
	{
		base.Show ();
		Init ();
	}

	public override void Close ()
	{
		// The photo list is dropped before the root is destroyed after 0.1 s.
		base.Close ();
        if (null != lstCameraImg)
        {
            lstCameraImg.Clear();
            lstCameraImg = null;
        }

        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    #region Init

    void Init ()
	{
		try
		{
            // 添加空判断
            if (null == tranRoot)
            {
                tranRoot = this.transform;
            }

            if (null == tranRoot)
			{
				Debug.LogError("UI_Drink init fail, the root is not found!");
				return;
            }

            curCameraIndex = 0;
            dinnerStatus = EnumDinnerStatus.None;
            lstCameraImg = new List<GameObject>();

            tranScrollRect = tranRoot.Find("ScrollView");
            pageView = tranScrollRect.GetComponent<PageView>();
            // Assigning with = replaces any earlier drag-completed handler on the PageView.
            pageView.onDragCompleted = OnDragCompleted;
            tranCamera = tranRoot.Find("camera");
            tranOneToZero = tranRoot.Find("flash1to0");
            tranZeroToOne = tranRoot.Find("flash0to1");
            tranAnim = tranRoot.Find("anim");
            // This throws if the controller has no clips; the catch below logs it and leaves the
            // remaining setup undone.
            fAnimationTime = tranAnim.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length;
            animOneToZero = tranOneToZero.GetComponent<DOTweenAnimation>();
            animOneToZero.hasOnComplete = true;
            animOneToZero.onComplete.AddListener(OnCompleteOneToZero);
            animZeroToOne = tranZeroToOne.GetComponent<DOTweenAnimation>();
            animZeroToOne.hasOnComplete = true;
            animZeroToOne.onComplete.AddListener(OnCompleteZeroToOne);
            // A missing img_ child makes Find return null and throws, ending Init through the
            // catch.
            for (int i = 0; i < cameraImageNumber; i++)
            {
                lstCameraImg.Add(tranCamera.Find("img_" + (i + 1).ToString()).gameObject);
            }
            btnCamera = tranCamera.Find("btn").GetComponent<Button>();
            btnCamera.onClick.AddListener(OnClick);
            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception ex)
		{
			Debug.LogError("Init exception: " + ex.ToString());
		}

	}

    #endregion

    void OnClick()
    {
        if(EnumDinnerStatus.None == dinnerStatus)
        {
            // The index is raised before the flash so the completion handler sees the new value.
            curCameraIndex++;
            tranOneToZero.gameObject.SetActive(true);
            animOneToZero.DORestart();
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.takePictures, 0.5f);
        }
    }

    void OnCompleteOneToZero()
    {
        if(null != tranOneToZero)
        {
            tranOneToZero.gameObject.SetActive(false);
        }
        if (null != tranZeroToOne)
        {
            tranZeroToOne.gameObject.SetActive(true);
            animZeroToOne.DORestart();
        }
        // Example with cameraImageNumber 3: presses one and two show img_2 and img_3, and the
        // third press reaches 3 and takes the else branch.
        if(curCameraIndex < this.cameraImageNumber)
        {
            for(int i = 0;i < this.cameraImageNumber;i++)
            {
                // Only the photo at curCameraIndex stays active.
                lstCameraImg[i].SetActive(i == curCameraIndex);
            }
        }
        else
        {// 关闭相机
            if(null != tranCamera)
            {
                tranCamera.gameObject.SetActive(false);
            }
            // Leaving None makes OnClick ignore further presses.
            this.dinnerStatus = EnumDinnerStatus.Draging;
            RefreshDinnerShow();
        }
    }
    void OnCompleteZeroToOne()
    {
        if (null != tranZeroToOne)
        {
            tranZeroToOne.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// PageView calls this when a drag completes; it moves straight to Animation.
    /// </summary>
    void OnDragCompleted()
    {
        this.dinnerStatus = EnumDinnerStatus.Animation;
        RefreshDinnerShow();
    }
    

    void RefreshDinnerShow()
    {
        try
        {
            // None needs no work here; Draging reveals the scroll view, and Animation swaps it for
            // the animation and schedules the close.
            switch (this.dinnerStatus)
            {
                case EnumDinnerStatus.Draging:
                    if (null != this.tranScrollRect)
                    {
                        this.tranScrollRect.gameObject.SetActive(true);
                    }
                    
                    break;
                case EnumDinnerStatus.Animation:
                    if (null != this.tranScrollRect)
                    {
                        this.tranScrollRect.gameObject.SetActive(false);
                    }
                    if (null != this.tranAnim)
                    {
                        this.tranAnim.gameObject.SetActive(true);
                    }
                    StartCoroutine(WaitForClose());
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("RefreshDinnerShow exception: " + ex.ToString());
        }
    }

    private System.Collections.IEnumerator WaitForClose()
    {
        // Waits for the animation clip to play out plus the configured stay.
        yield return new WaitForSeconds(finishStayTime + fAnimationTime);

        //第三关成功 动画
        EndShow();

        // Fixed 2.8 s after EndShow before closing.
        yield return new WaitForSeconds(2f + 0.8f);
        Close();
    }
}
