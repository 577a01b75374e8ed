/*
 * Runs a staged click-through scene. Opening the computer's bean button shows a bubble, and the
 * bubble's search button opens a novel page whose four upload slots must be filled one after
 * another before publishing plays a captioned black-mask transition. The second bean opening leads
 * to a tip, a second captioned transition and a sleeping scene with a phone. The third opening
 * steps a like counter through likeNumber with an icon tween, then the panel closes after
 * finishStayTime. nOpenBeanCount decides what a bubble click does, and nIconAnimCount is the like
 * index shared by the click handler and the tween callback.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_PublishFiction : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("点赞数")]
    public List<string> likeNumber;

    private Transform tranRoot = null;
    private Transform tranComputeBg = null;       // 电脑打开
    private Button btnBean = null;
    private Transform tranTips = null;

    private Transform tranBeanBg = null;          // 气泡
    private Button btnBeanBg = null;
    private Button btnSearch = null;
    private Transform tranIcon = null;
    private Text txtLikeNum = null;
    private DOTweenAnimation animIcon = null;
    /// <summary>
    /// Index into likeNumber of the count currently shown; it advances only when the icon tween
    /// completes.
    /// </summary>
    private int nIconAnimCount = 0;

    private Transform tranNovelBg = null;
    private Image imgChar = null;
    private Button btnPublish = null;
    private List<UploadItem> lstItem = null;
    /// <summary>
    /// Number of finished upload slots, from 0 to 4; it is also the index of the next slot to
    /// unlock.
    /// </summary>
    private int nUploadCount = 0;
    private bool isCanClickPublish = false;

    private Transform tranBlackMask = null;
    private Text txtMaskTips = null;
    private Transform tranLike = null;

    private Transform tranSleep = null;
    private Button btnRing = null;
    private Transform tranMobile = null;
    private Button btnCloseMobile = null;


    /// <summary>
    /// Set while an icon tween plays so another bubble click cannot restart it; after the final
    /// click nothing clears it.
    /// </summary>
    private bool isDisableClickBeanBg = false;
    /// <summary>
    /// Blocks the bean button from the stage-two bubble click until ShowTips has finished.
    /// </summary>
    private bool isDisableClickBean = false;
    /// <summary>
    /// How many times the bean button has opened the bubble; both bean handlers select their stage
    /// from it.
    /// </summary>
    private int nOpenBeanCount = 0;

    private void Start()
    {
        uiName = "PublishFictionPopup";
        Show();
    }

    /// <summary>
    /// Uploads advance by frame time here rather than in a coroutine, so slots fill only while this
    /// component is enabled.
    /// </summary>
    private void Update()
    {
        if (null != lstItem)
        {
            float fValue = Time.deltaTime;
            for (int i = 0; i < lstItem.Count; i++)
            {
                lstItem[i].OnUpdate(fValue);
            }
        }
    }

    #region Method

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // Later calls return here once isClosed is true, so the teardown below runs once.
        if (isClosed)
        {
            return;
        }

        base.Close();

        if (null != lstItem)
        {
            lstItem.Clear();
        }

        if (null != tranRoot)
        {
            GameObject.Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    private void Init()
    {
        // A missing child makes Find return null and the next member access throw; the catch logs
        // it and skips the rest of the setup, including the button listeners.
        try
        {
            if (null == tranRoot)
            {
                tranRoot = transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_PublishFiction init fail, the root is not found!");
                return;
            }

            // Reset so that a repeated Show starts the sequence from the beginning.
            nIconAnimCount = 0;
            nOpenBeanCount = 0;
            nUploadCount = 0;
            isCanClickPublish = false;
            isDisableClickBeanBg = false;
            isDisableClickBean = false;

            tranComputeBg = tranRoot.Find("pc");
            btnBean = tranComputeBg.Find("btnbean").GetComponent<Button>();
            tranTips = tranComputeBg.Find("tips");
            
            tranBeanBg = tranRoot.Find("bean");
            btnBeanBg = tranBeanBg.GetComponent<Button>();
            btnSearch = tranBeanBg.Find("btnsearch").GetComponent<Button>();
            tranIcon = tranBeanBg.Find("icon");
            animIcon = tranIcon.GetComponent<DOTweenAnimation>();

            txtLikeNum = tranIcon.Find("num").GetComponent<Text>();

            tranNovelBg = tranRoot.Find("novel");
            imgChar = tranNovelBg.Find("char").GetComponent<Image>();

            btnPublish = tranNovelBg.Find("btnpublish").GetComponent<Button>();
            // Publish stays disabled until OnUploadComplete has counted every slot.
            btnPublish.interactable = false;

            lstItem = new List<UploadItem>();
            // Slots img1 to img4 get ids 1 to 4; only the first is unlocked here, and each
            // completion unlocks the next in list order.
            for (int i = 1; i <= 4; i++)
            {
                Transform tranUpload = tranNovelBg.Find("img" + i);
                UploadItem item = new UploadItem(i, tranUpload, OnUploadComplete);
                lstItem.Add(item);
            }
            lstItem[0].isCanClick = true;

            tranBlackMask = tranRoot.Find("blackmask");
            txtMaskTips = tranBlackMask.Find("txt").GetComponent<Text>();
            tranLike = tranBlackMask.Find("like");

            tranSleep = tranRoot.Find("boysleep");
            btnRing = tranSleep.Find("ring").GetComponent<Button>();

            tranMobile = tranRoot.Find("mobile");
            btnCloseMobile = tranMobile.Find("btnclose").GetComponent<Button>();

            #region 按钮Click回调函数初始化

            btnBean.onClick.AddListener(OnClickBtnBean);
            btnBeanBg.onClick.AddListener(OnClickBtnBeanBg);
            btnSearch.onClick.AddListener(OnClickBtnSearch);
            btnPublish.onClick.AddListener(OnClickBtnPublish);
            btnRing.onClick.AddListener(OnClickBtnRing);
            btnCloseMobile.onClick.AddListener(OnClickCloseMobile);

            #endregion

            // DoTweenAnimation Isoncomplete == hasOnComplete 
            animIcon.hasOnComplete = true; 
            // With hasOnComplete set, the icon tween raises onComplete when it ends, which hands
            // control back to the bubble click.
            animIcon.onComplete.AddListener(OnIconTweenComplete);
            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnClickBtnBean()
    {
        if (isDisableClickBean)
        {
            return;
        }
        nOpenBeanCount++;
        tranBeanBg.gameObject.SetActive(true);
        // The first opening only shows the bubble with its search button, and the second adds the
        // icon. The third refreshes the like text from nIconAnimCount, which is 0 after Init.
        // Openings after the third only show the bubble again.
        if (2 == nOpenBeanCount)
        {
            tranIcon.gameObject.SetActive(true);
        }
        else if (3 == nOpenBeanCount)
        {
            txtLikeNum.text = likeNumber[nIconAnimCount];
            tranIcon.gameObject.SetActive(true);
        }
    }

    private void OnClickBtnBeanBg()
    {
        if (isDisableClickBeanBg)
        {
            return;
        }
        // Stage two locks the bean button so the count cannot reach three while the tip and
        // transition run.
        if (2 == nOpenBeanCount)
        {
            StartCoroutine(ShowTips());
            tranBeanBg.gameObject.SetActive(false);
            isDisableClickBean = true;
        }
        else if (3 == nOpenBeanCount)
        {
            // The lock is set before either branch, so clicks are ignored until
            // OnIconTweenComplete clears it.
            isDisableClickBeanBg = true;
            // Example with likeNumber = {"10","200","3k"}: clicks at index 0 and 1 restart the
            // tween with id "1", and each completion advances the text. The click at index 2 plays
            // the like mask and starts the closing countdown.
            if (nIconAnimCount < likeNumber.Count - 1)
            {
                animIcon.DORestartById("1");
            }
            else
            {
                StartCoroutine(ShowBlackMask(string.Empty));
                StartCoroutine(WaitForClose());
            }
        }
    }

    private void OnClickBtnSearch()
    {
        // The search button is hidden for good, so later openings of the bubble no longer offer
        // the novel page.
        tranBeanBg.gameObject.SetActive(false);
        tranNovelBg.gameObject.SetActive(true);
        btnSearch.gameObject.SetActive(false);
    }

    private void OnClickBtnPublish()
    {
        // Ignored until the last upload finishes; interactable is switched at the same moment.
        if (!isCanClickPublish)
        {
            return;
        }
        StartCoroutine(ShowBlackMask("当天晚上"));
        tranNovelBg.gameObject.SetActive(false);
    }

    private void OnClickBtnRing()
    {
        tranMobile.gameObject.SetActive(true);
        btnRing.gameObject.SetActive(false);
    }

    private void OnClickCloseMobile()
    {
        // Slides the phone to world Y = -40 over 1.2 s at constant speed, and only then hides the
        // sleep scene.
        tranMobile.DOMoveY(-40, 1.2f).SetEase(Ease.Linear).OnComplete(OnMobileTweenComplete);
    }

    private void OnMobileTweenComplete()
    {
        tranSleep.gameObject.SetActive(false);
    }

    /// <summary>
    /// Character fill steps: count 1 → 0.25, 2 → 0.55, 3 → 0.75, any higher → 1. The slot at index
    /// nUploadCount is then unlocked (after the first completion that is lstItem[1]). Once the
    /// count reaches lstItem.Count (4), publishing is enabled instead.
    /// </summary>
    private void OnUploadComplete()
    {
        nUploadCount++;
        if (1 == nUploadCount)
        {
            imgChar.fillAmount = 0.25f;
        }
        else if (2 == nUploadCount)
        {
            imgChar.fillAmount = 0.55f;
        }
        else if (3 == nUploadCount)
        {
            imgChar.fillAmount = 0.75f;
        }
        else
        {
            imgChar.fillAmount = 1;
        }
        if (lstItem.Count <= nUploadCount)
        {
            isCanClickPublish = true;
            btnPublish.interactable = true;
        }
        else
        {
            lstItem[nUploadCount].isCanClick = true;
        }
    }

    private void OnIconTweenComplete()
    {
        isDisableClickBeanBg = false;
        // The bounds check keeps the text update from reading past the end of likeNumber.
        nIconAnimCount++;
        if (nIconAnimCount < likeNumber.Count)
        {
            txtLikeNum.text = likeNumber[nIconAnimCount];
        }
    }

    /// <summary>
    /// With null or empty text, the like image appears 0.8 s into the mask and the mask hides 2 s
    /// later. Any other text is shown as a caption for 2 s with the like image hidden.
    /// </summary>
    private IEnumerator ShowBlackMask(string strContent)
    {
        if (string.IsNullOrEmpty(strContent))
        {
            txtMaskTips.gameObject.SetActive(false);
            tranBlackMask.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.8f);
            tranLike.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            tranBlackMask.gameObject.SetActive(false);
        }
        else
        {
            txtMaskTips.text = strContent;
            txtMaskTips.gameObject.SetActive(true);
            tranLike.gameObject.SetActive(false);
            tranBlackMask.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            tranBlackMask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The tip shows for 2 s, then the captioned transition and the sleep scene start together, and
    /// the bean button is unlocked for the third opening.
    /// </summary>
    private IEnumerator ShowTips()
    {
        tranTips.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        tranTips.gameObject.SetActive(false);
        StartCoroutine(ShowBlackMask("第二天早上"));
        tranSleep.gameObject.SetActive(true);
        isDisableClickBean = false;
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }

    #endregion

    /// <summary>
    /// One upload slot: a click starts filling its "fill" image, and the owning panel's Update
    /// advances the fill each frame.
    /// </summary>
    public class UploadItem
    {
        private int id;
        private Transform root;
        private Button btn;
        private Image img;
        private Action uploadback;
        private bool isUploading;
        public bool isCanClick;

        /// <summary>
        /// The callback is stored here and invoked when the fill reaches 1; until the panel unlocks
        /// it, the slot ignores clicks.
        /// </summary>
        public UploadItem(int nID, Transform tranRoot, Action callback)
        {
            id = nID;
            root = tranRoot;
            uploadback = callback;
            isCanClick = false;
            btn = root.GetComponent<Button>();
            img = root.Find("fill").GetComponent<Image>();
            isUploading = false;
            btn.onClick.AddListener(OnClickBtn);
        }

        private void OnClickBtn()
        {
            if (!isCanClick)
            {
                return;
            }
            // Clicking again mid-upload only sets the flag again, so the fill does not restart.
            isUploading = true;
        }

        public void OnUpdate(float fValue)
        {
            if (!isUploading)
            {
                return;
            }
            // The fill grows by elapsed seconds, so a slot starting at 0 fills in about one
            // second. Image.fillAmount is clamped to 0..1, which is why the test is 1 <= rather
            // than an exact match.
            img.fillAmount += fValue;
            if (1 <= img.fillAmount)
            {
                // Both flags are cleared before the callback, so a finished slot cannot be
                // clicked again and the callback runs only once per slot.
                isUploading = false;
                isCanClick = false;
                if (null != uploadback)
                {
                    uploadback();
                }
            }
        }
    }
}
