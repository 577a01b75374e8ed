/*
 * Runs a scene in four stages held in status: moving cars aside, a minigame, then a chat screen
 * that closes the panel when clicked. Each child of the car node becomes a DragCarItem, and only
 * one is clickable at a time. Each finished slide calls OnDragFinish, which enables the next
 * unfinished item or, once all are done, shows a notice and starts the minigame two seconds later.
 * The minigame's game-over callback moves to Chat and starts the boy's animator plus two timed
 * coroutines that reveal the girl and then the chat screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class UI_DragCar : UIPanelBase
{
    // Content
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("小游戏")]
    public MiniGameBase minigame;

    public enum MeetingGirlStatus
    {
        DragCar = 0,
        MiniGame = 1,
        Chat = 2,
        Finish = 3
    }
    private MeetingGirlStatus status;

    // Component
    private Transform tranRoot;
    private Transform tranCarBg;
    private Transform tranChat;
    private Transform tranGirl;
    private Animator animBoy;
    private Transform tranCar;
    private Transform tranNotice;
    private Transform tranGirlTalk;
    /// <summary>
    /// Wraps one car: a click, accepted only when enabled and not yet finished, slides it
    /// horizontally over 1 s, and on completion marks it clicked and runs the callback.
    /// </summary>
    public class DragCarItem
    {
        private int id;
        private bool isMoveLeft;
        private Action onClickCallBack;
        private Transform root;
        private bool isEnableClick;

        public DragCarItem(Transform tranRoot, int nID, bool isLeft, Action callback)
        {
            this.root = tranRoot;
            this.id = nID;
            this.isMoveLeft = isLeft;
            this.onClickCallBack = callback;
            this.isClicked = false;
            this.isEnableClick = false;
            UIEventListener.GetListener(this.root.gameObject).onPointerClick += OnPointerClick;
        }

        /// <summary>
        /// Becomes true when the slide finishes, not when the click happens.
        /// </summary>
        public bool isClicked { get; private set; }
        public void EnableClick(bool isEnable)
        {
            this.isEnableClick = isEnable;
        }

        void OnPointerClick(GameObject go)
        {
            if (!this.isEnableClick)
            {
                return;
            }
            if (this.isClicked)
            {
                return;
            }

            // DOLocalMoveX moves to an absolute local x, so isMoveLeft true sends the car to x 800
            // and false sends it to x -800, linearly over one second.
            if (this.isMoveLeft)
            {
                this.root.DOLocalMoveX(800, 1).SetEase(Ease.Linear).OnComplete(OnMoveComplete);
            }
            else
            {
                this.root.DOLocalMoveX(-800, 1).SetEase(Ease.Linear).OnComplete(OnMoveComplete);
            }
        }
        void OnMoveComplete()
        {
            this.isClicked = true;
            if(null != this.onClickCallBack)
            {
                this.onClickCallBack();
            }
        }
    }

    private List<DragCarItem> lstItem;

    #region MonoBehaviour Functions

    void Start()
    {
        uiName = "DragCarPopup";
        Show();
    }
    #endregion

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        if (isClosed) {
            return;
        }

        base.Close();

        if (null != lstItem)
        {
            lstItem.Clear();
            lstItem = null;
        }

        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    #region Init

    void Init()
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
                Debug.LogError("UI_DragCar init fail, the root is not found!");
                return;
            }

            status = MeetingGirlStatus.DragCar;
            tranCarBg = tranRoot.Find("bgcar");
            tranChat = tranRoot.Find("chat");
            tranChat.GetComponent<Button>().onClick.AddListener(OnClickChatBg);
            tranGirl = tranCarBg.Find("girl");
            animBoy = tranCarBg.Find("boy").GetComponent<Animator>();
            tranNotice = tranCarBg.Find("notice");
            tranGirlTalk = tranCarBg.Find("girltalk");
            lstItem = new List<DragCarItem>();
            tranCar = tranCarBg.Find("car");
            // Children must be named 1 through childCount. Item 1 gets isLeft false and slides to
            // x -800, while the rest slide to x 800. With no children, lstItem[0] throws and the
            // catch ends Init.
            int n = tranCar.childCount;
            for(int i = 1;i <= n;i++)
            {
                Transform root = tranCar.Find(i.ToString()).GetComponent<Transform>();
                DragCarItem item = new DragCarItem(root, i - 1, (i == 1 ? false : true), OnDragFinish);
                lstItem.Add(item);
            }
            // Only the first car starts clickable; OnDragFinish enables the others one by one.
            lstItem[0].EnableClick(true);

            if (null != minigame)
            {
                minigame.OnInit();
                minigame.RegisterGameover(OnGameOver);
            }

            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }

    }

    #endregion
    void OnGameOver(bool isSuccess)
    {
        // The status check ignores calls outside the MiniGame stage, so only the first game-over
        // report after the cars acts.
        if(MeetingGirlStatus.MiniGame != status)
        {
            return;
        }

        status = MeetingGirlStatus.Chat;
        if (null != minigame)
        {
            minigame.OnDispose();
        }
        //宝宝走路
        animBoy.enabled = true;
        // Both coroutines start now, so the girl appears 1.5 s and the chat 4 s after game over.
        StartCoroutine(WaitForShowGirl());
        StartCoroutine(WaitForShowChat());
        //开启微信女孩自动位移
        HorizontalGroupManager.instance.ShowOtherPlayer(true);
        HorizontalGroupManager.instance.SetOtherPlayerWalk(false);
    }

    void OnDragFinish()
    {
        if(MeetingGirlStatus.DragCar != this.status)
        {
            return;
        }

        // Finds the first car whose slide has not finished. Example with three cars after the
        // first slide: index 1 is enabled next; after the third, none is left and the minigame
        // step begins.
        bool isFinish = true;
        int index = 0;
        for (int i = 0;i < lstItem.Count;i++)
        {
            if(!lstItem[i].isClicked)
            {
                index = i;
                isFinish = false;
                break;
            }
        }

        if (isFinish)
        {
            tranNotice.gameObject.SetActive(true);
            status = MeetingGirlStatus.MiniGame;
            // Status changes at once, so further OnDragFinish calls are ignored while the notice
            // shows for 2 s.
            StartCoroutine(WaitForMiniGame());
        }
        else
        {
            lstItem[index].EnableClick(true);
        }
    }

    /// <summary>
    /// The chat background's button sets Finish and closes after finishStayTime; the chat node is
    /// only shown by WaitForShowChat.
    /// </summary>
    void OnClickChatBg()
    {
        this.status = MeetingGirlStatus.Finish;
        StartCoroutine(WaitForClose());
    }


    private IEnumerator WaitForMiniGame()
    {
        yield return new WaitForSeconds(2.0f);
        tranNotice.gameObject.SetActive(false);
        if (null != minigame)
        {
            minigame.OnStart();
        }
    }

    private System.Collections.IEnumerator WaitForShowGirl()
    {
        yield return new WaitForSeconds(1.5f);
        tranGirl.gameObject.SetActive(true);
        tranGirlTalk.gameObject.SetActive(true);
    }
    private System.Collections.IEnumerator WaitForShowChat()
    {
        yield return new WaitForSeconds(4f);
        // The car scene is hidden as the chat screen is shown.
        tranCarBg.gameObject.SetActive(false);
        tranChat.gameObject.SetActive(true);
    }

    private System.Collections.IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);

        Close();
    }
}
