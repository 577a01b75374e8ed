/*
 * Runs a multi-stage picture story as a state machine held in status. Leftward drags on the
 * background slide the next picture in. After the second swipe the minigame runs, its end places
 * the fourth picture, and two more swipes reach the chat picture, where Update times two bubbles
 * before tap-through pictures begin. The last picture's tween shows a third bubble, ShowMask
 * reveals the mask and butterfly, the mask tween starts the butterfly animation, and Update closes
 * the panel after the first clip's length. curIndex and fTempTime are shared by the drag, tap and
 * timing code.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_SelfStudy : UIPanelBase
{
    /// <summary>
    /// Stages in play order; the input and tween handlers check status first, so events that arrive
    /// during another stage do nothing.
    /// </summary>
    public enum StudyStatus
    {
        PictureDrag = 0,
        MiniGame,
        PictureChat,
        PictureClick,
        PictureTween,
        Mask,
        Butterfly,
        Finally
    }


    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("图片数量")]
    public int totalNumber;     

    [Header("拖拽灵敏度")]
    public float dragSensitivity;

    [Header("拖拽起效阈值")]
    public float dragThreshold;

    [Header("对话间隔时间")]
    public float chatInterval;

    [Header("女主笑等待时间")]
    public float smileDelayTime;

    [Header("男主回应等待时间")]
    public float responseDelayTime;

    [Header("滑动提示间隔时间")]
    public float tipsAnimInterval;

    [Header("滑动提示时间")]
    public float tipsAnimTime;

    [Header("小游戏")]
    public MiniGameBase minigame;


    /// <summary>
    /// Swipe limit: the swipe that brings curIndex to 5 starts the chat stage, and no swipe goes
    /// past it.
    /// </summary>
    private readonly int dragPicNum = 5;
    /// <summary>
    /// The swipe tween that leaves curIndex at minigameNum − 1 (2) starts the minigame.
    /// </summary>
    private readonly int minigameNum = 3;

    private int curIndex;
    /// <summary>
    /// Shared timer. It times the tip interval in the drag stage, the bubble delays in the chat
    /// stage and the clip length in the butterfly stage, and is reset whenever one of those waits
    /// ends.
    /// </summary>
    private float fTempTime;
    private StudyStatus status = StudyStatus.PictureDrag;
    private float fButterflyTime;
    private float fTempClick;
    /// <summary>
    /// Pointer x at drag start, used for the total swipe distance; fDragPosX holds the last x for
    /// per-event movement.
    /// </summary>
    private float fDragStartPosX;
    private float fDragPosX;
    private int curChatNum = 0;

    /// <summary>
    /// True while a swipe's tween plays; all drag input is ignored until it completes.
    /// </summary>
    private bool isDragTweenPlaying = false;

    private Transform tranRoot = null;
    private Transform tranChat1 = null;
    private Transform tranChat2 = null;
    private Transform tranChat3 = null;

    private Transform tranButterfly = null;
    private Animator animButterfly = null;
    private Transform tranMask = null;

    private GameObject goTips = null;

    private System.Collections.Generic.List<RectTransform> lstImg;


    private void Start()
    {
        uiName = "SelfStudyPopup";
        Show();
    }

    private void Update()
    {
        if (StudyStatus.PictureDrag == status)
        {
            // The tip appears only before the first swipe, for tipsAnimTime seconds, once every
            // tipsAnimInterval.
            if (0 == curIndex)
            {
                fTempTime += Time.deltaTime;
                if (tipsAnimInterval <= fTempTime)
                {
                    fTempTime = 0;
                    StartCoroutine(PlayTipsAnimation());
                }
            }
        }
        else if (StudyStatus.PictureChat == status)
        {
            fTempTime += Time.deltaTime;
            // Bubble one appears after smileDelayTime and bubble two responseDelayTime after it.
            // chatInterval later, tapping begins; curChatNum counts these steps.
            if (0 == curChatNum)
            {
                if (smileDelayTime <= fTempTime)
                {
                    fTempTime = 0;
                    curChatNum++;
                    if (null != tranChat1)
                    {
                        tranChat1.gameObject.SetActive(true);
                    }
                    SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.showBubble, 0.5f);
                }
            }
            else if (1 == curChatNum)
            {
                if (responseDelayTime <= fTempTime)
                {
                    fTempTime = 0;
                    curChatNum++;
                    if (null != tranChat2)
                    {
                        tranChat2.gameObject.SetActive(true);
                    }
                    SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.showBubble, 0.5f);
                }
            }
            else if (chatInterval <= fTempTime)
            {
                fTempTime = 0;
                curChatNum++;
                status = StudyStatus.PictureClick;
            }
        }
        else if (StudyStatus.Butterfly == status)
        {
            fTempTime += Time.deltaTime;
            // No stage between the chat end and here advances fTempTime, so it is 0 on entry and
            // this waits one clip length after the animator is enabled.
            if (fButterflyTime <= fTempTime)
            {
                fTempTime = 0;
                status = StudyStatus.Finally;
                StartCoroutine(WaitForClose());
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
        base.Close();
        if (null != minigame)
        {
            minigame.OnDispose();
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
                Debug.LogError("UI_SelfStudy init fail, the root is not found!");
                return;
            }

            // Reset so a repeated Show restarts from the first picture in the drag stage.
            curIndex = 0;
            curChatNum = 0;
            status = StudyStatus.PictureDrag;

            lstImg = new System.Collections.Generic.List<RectTransform>();
            goTips = tranRoot.Find("tips").gameObject;

            //点击背景
            GameObject goBackground = tranRoot.Find("bg").gameObject;
            // The background receives all drag and tap input; each handler decides by status
            // whether to act.
            UIEventListener.GetListener(goBackground).onBeginDragEx += OnBeginDragBackground;
            UIEventListener.GetListener(goBackground).onDragEx += OnDragBackground;
            UIEventListener.GetListener(goBackground).onEndDragEx += OnEndDragBackground;
            UIEventListener.GetListener(goBackground).onPointerClick += OnClickBackground;

            // Pictures mask2d/img1..imgN map to indices 0..N−1; the chat bubbles hang off img6
            // (index 5) and img8 (index 7).
            for (int i = 0; i < totalNumber; i++)
            {
                Transform tranImage = tranRoot.Find("mask2d/img" + (i + 1));
                lstImg.Add (tranImage.GetComponent<RectTransform>());
            }

            tranChat1 = tranRoot.Find("mask2d/img6/chat1");
            tranChat2 = tranRoot.Find("mask2d/img6/chat2");

            tranChat3 = tranRoot.Find("mask2d/img8/chat");
            DOTweenAnimation imgAnim = tranRoot.Find("mask2d/img8/Image").GetComponent<DOTweenAnimation>();
            // With hasOnComplete set, the component raises onComplete, which is how the last
            // picture's tween and the mask tween advance the stages.
            imgAnim.hasOnComplete =true;
            imgAnim.onComplete.AddListener(OnImgTweenComplete);

            tranMask = tranRoot.Find("mask");
            DOTweenAnimation maskAnim = tranMask.GetComponent<DOTweenAnimation>();
            maskAnim.hasOnComplete = true;
            maskAnim.onComplete.AddListener(OnMaskTweenComplete);

            tranButterfly = tranRoot.Find("butterfly");
            animButterfly = tranButterfly.GetComponent<Animator>();
            // Only the first clip's length sets how long the butterfly stage lasts.
            fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;

            if (null != minigame)
            {
                minigame.OnInit();
                minigame.RegisterGameover(OnMiniGameover);
            }
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnMiniGameover(bool isSuccess)
    {
        if (StudyStatus.MiniGame != status)
        {
            return;
        }

        if (null != minigame)
        {
            minigame.OnDispose();
        }
        status = StudyStatus.PictureDrag;

        // curIndex goes from 2 to 3, and img4 is set to anchored position (0, 0) with no tween, so
        // the next swipe drags img5.
        curIndex++;
        lstImg[curIndex].anchoredPosition = new Vector2(0f, 0f);
    }

    private void OnBeginDragBackground(Vector2 position)
    {
        if (StudyStatus.PictureDrag != status)
        {
            return;
        }
        if (isDragTweenPlaying)
        {
            return;
        }
        fDragStartPosX = position.x;
        fDragPosX = fDragStartPosX;
        if (null != goTips)
        {
            goTips.SetActive(false);
        }
    }

    private void OnDragBackground(Vector2 position)
    {
        if (StudyStatus.PictureDrag != status)
        {
            return;
        }
        if (isDragTweenPlaying)
        {
            return;
        }
        // dis is positive when the pointer moved left since the last event, and the next picture
        // moves the same way by dis × dragSensitivity. Example: 10 px left with sensitivity 1.5
        // moves it 15 units left.
        float dis = fDragPosX - position.x;
        fDragPosX = position.x;

        // In the drag stage curIndex stays below 5, so at least six pictures keep this index
        // valid.
        Vector2 vPos = lstImg[curIndex + 1].anchoredPosition;
        lstImg[curIndex + 1].anchoredPosition = new Vector2(vPos.x - dis * dragSensitivity, vPos.y);
    }

    private void OnEndDragBackground(Vector2 position)
    {
        if (StudyStatus.PictureDrag != status)
        {
            return;
        }
        if (isDragTweenPlaying)
        {
            return;
        }

        // A swipe counts when the pointer ends more than dragThreshold left of where it began.
        // Example: start 500, end 320, threshold 150 gives 180 > 150, so it advances.
        if (dragThreshold < fDragStartPosX - position.x)
        {
            if (dragPicNum <= curIndex)
            {
                return;
            }

            curIndex++;
            isDragTweenPlaying = true;
            DOTweenAnimation pic = lstImg[curIndex].GetComponent<DOTweenAnimation>();
            pic.hasOnComplete = true;
            pic.onComplete.AddListener(OnDragImageTweenComplete);
            pic.DOPlay();

            // The swipe reaching index 5 starts the chat stage at once, while its tween is still
            // playing.
            if (curIndex < totalNumber && dragPicNum == curIndex)
            {
                fTempTime = 0f;
                status = StudyStatus.PictureChat;
            }
        }
        else
        {
            // A short or rightward drag sends the next picture back to an x equal to its own
            // width.
            lstImg[curIndex + 1].anchoredPosition = new Vector2(lstImg[curIndex + 1].sizeDelta.x, lstImg[curIndex + 1].anchoredPosition.y);
        }
    }

    private void OnClickBackground(GameObject go)
    {
        if (StudyStatus.PictureClick != status)
        {
            return;
        }

        if (totalNumber < curIndex)
        {
            return;
        }

        // Each tap hides the current picture and shows the next. With totalNumber 8, taps move 5 →
        // 6 → 7, and reaching 7 (totalNumber − 1) ends tapping and waits for the last picture's
        // tween.
        lstImg[curIndex].gameObject.SetActive(false);
        curIndex++;
        if(curIndex < totalNumber)
        {
            lstImg[curIndex].gameObject.SetActive(true);
        }
        if (curIndex == totalNumber-1)
        {
            status = StudyStatus.PictureTween;
        }
    }

    private void OnDragImageTweenComplete()
    {
        isDragTweenPlaying = false;
        // Runs after every swipe tween; only the one ending at curIndex 2 opens the minigame,
        // which then blocks drags until OnMiniGameover.
        if (curIndex + 1 == minigameNum)
        {
            status = StudyStatus.MiniGame;
            if (null != minigame)
            {
                minigame.OnStart();
            }
        }
    }

    private void OnImgTweenComplete()
    {
        if (StudyStatus.PictureTween != status)
        {
            return;
        }
        status = StudyStatus.Mask;
        if (null != tranChat3)
        {
            tranChat3.gameObject.SetActive(true);
        }
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.showBubble, 0.5f);
        StartCoroutine(ShowMask());
    }

    /// <summary>
    /// After chatInterval the mask and butterfly appear; OnMaskTweenComplete advances the stage
    /// once the mask's tween finishes.
    /// </summary>
    IEnumerator ShowMask()
    {
        yield return new WaitForSeconds(chatInterval);
        if (null !=tranMask)
        {
            tranMask.gameObject.SetActive(true);
        }
        if (null != tranButterfly)
        {
            tranButterfly.gameObject.SetActive(true);
        }
    }

    private IEnumerator PlayTipsAnimation()
    {
        goTips.SetActive(true);
        yield return new WaitForSeconds(tipsAnimTime);
        goTips.SetActive(false);
    }

    private void OnMaskTweenComplete()
    {
        if (StudyStatus.Mask != status)
        {
            return;
        }
        status = StudyStatus.Butterfly;
        if (null !=tranMask)
        {
            tranMask.gameObject.SetActive(false);
        }
        if (null != animButterfly)
        {
            // Enabling the animator starts the butterfly clip, which Update times against
            // fButterflyTime.
            animButterfly.enabled = true;
        }
    }

    /// <summary>
    /// Closes finishStayTime after the butterfly stage ends.
    /// </summary>
    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }

    #endregion
}
