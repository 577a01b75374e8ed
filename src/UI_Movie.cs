/*
 * Shows btnCount buttons that each run a countdown once clicked, and tracks whether they were
 * clicked from left to right. Init builds a MovieButton for each child Button_1 to Button_N under
 * tranRoot, resets the shared static click counter and copies playingTime into the static field
 * all buttons read. Update ticks each button, and a button whose countdown ends adds one to
 * totalClickCount. When the count reaches btnCount while isFinishSeason1 is false, ResetToGrid2
 * rebuilds the buttons under tranGrid2 and swaps the shown groups. When it reaches btnCount again,
 * WaitForClose ends the show, reports the heart event from isPerfect, and either closes or hides
 * the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//看电影
public class UI_Movie : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime = 1f;
    [Header("按钮个数")]
    public int btnCount = 4;
    [Header("播放时间")]
    public float playingTime = 5f;

    /// <summary>
    /// One clickable slot: a click starts a countdown that OnUpdate advances, after which the slot
    /// shows its finished state and ignores further clicks.
    /// </summary>
    public class MovieButton
    {
        /// <summary>
        /// Static, so shared by every instance; Init sets it to 0 and each button adds one when its
        /// countdown ends.
        /// </summary>
        public static int totalClickCount = 0;
        /// <summary>
        /// Static and shared; Init copies the panel's playingTime into it after building the
        /// buttons.
        /// </summary>
        public static float playingTime = 0f;
        public int index = -1;
        public bool isPlaying = false;
        private bool isPlayed = false;
        private float fPlayTime = 0f;
        private Action<int> onClickCallback = null;

        public Transform root = null;
        public Button button = null;
        public Transform tranPlay = null;
        public Transform tranFinish = null;
        public Image imgCD = null;

        public MovieButton(int id, Transform tranRoot, Action<int> callback)
        {
            index = id;
            isPlaying = false;
            isPlayed = false;
            root = tranRoot;
            onClickCallback = callback;
            InitUI();
        }

        public void OnUpdate()
        {
            if (!isPlaying)
            {
                return;
            }

            fPlayTime += Time.deltaTime;
            // Example: with playingTime 5 and 2 s elapsed, fRemainTime is 3 and the countdown
            // image fill is 0.6.
            float fRemainTime = playingTime - fPlayTime;
            // Countdown done: isPlayed keeps OnClick from restarting it, and the counter the panel
            // watches grows by one.
            if (0 >= fRemainTime)
            {
                isPlaying = false;
                isPlayed = true;
                ++totalClickCount;
                fRemainTime = 0f;
                if (null != tranPlay)
                {
                    tranPlay.gameObject.SetActive(false);
                }
                if (null != tranFinish)
                {
                    tranFinish.gameObject.SetActive(true);
                }
                if (null != imgCD)
                {
                    imgCD.gameObject.SetActive(false);
                }
            }
            else
            {
                if (null != imgCD)
                {
                    // Reached only with fRemainTime above 0; with playingTime 0 the branch above
                    // is always taken, so this never divides by zero.
                    imgCD.fillAmount = fRemainTime / playingTime;
                }
            }
        }

        private void InitUI()
        {
            if (null == root)
            {
                return;
            }

            button = root.GetComponent<Button>();
            tranPlay = root.Find("play");
            tranFinish = root.Find("finish");
            // A missing "cd" child throws here, inside the panel's Init try block.
            imgCD = root.Find("cd").GetComponent<Image>();
            // A button set up again drops the listener of its earlier MovieButton.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            // The panel is told the index before the visuals switch, so it can check the click
            // order.
            if (!isPlaying && !isPlayed)
            {
                isPlaying = true;
                fPlayTime = 0f;
                if (null != onClickCallback)
                {
                    onClickCallback(index);
                }
                if (null != tranPlay)
                {
                    tranPlay.gameObject.SetActive(true);
                }
                if (null != tranFinish)
                {
                    tranFinish.gameObject.SetActive(false);
                }
                if (null != imgCD)
                {
                    imgCD.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Replaced by a new list on every Init; Close clears and nulls it, which Update checks for.
    /// </summary>
    public List<MovieButton> lstBtn = new List<MovieButton>();

    /// <summary>
    /// Set to tranGrid2 by ResetToGrid2; when null, Init falls back to this panel's own transform.
    /// </summary>
    public Transform tranRoot = null;

#region 第二季进来
    // 第2季的地址
    public Transform tranGrid2 = null;
    
    // 是否已经第一个效果了，true的话，按钮按下不是奖励，而是消失，然后直接关闭页面
    public bool isFinishSeason1 = false;
    public GameObject seasons1 = null;
    public GameObject others = null;

#endregion    

    /// <summary>
    /// Keeps WaitForClose from starting again on later frames while the count stays at btnCount.
    /// </summary>
    private bool isFinish = false;
    /// <summary>
    /// Index of the last clicked button; -1 after Init, so any first click counts as in order.
    /// </summary>
    private int nMinIndex = -1;

    /// <summary>
    /// Cleared by OnClickMovieButton when a click goes left of the previous one.
    /// </summary>
    private bool isPerfect = false;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "MoviePopup";
        Show();
    }

    // Update is called once per frame
    void Update()
    {
        if (null != lstBtn)
        {
            for (int i = 0; i < lstBtn.Count; ++i)
            {
                if (null != lstBtn[i])
                {
                    lstBtn[i].OnUpdate();
                }
            }
            // Equality test; the rebuild in ResetToGrid2 sets the count back to 0, so the first
            // round triggers this branch once.
            if (MovieButton.totalClickCount == btnCount)
            {
                if (isFinishSeason1) // 当下 第二关时显示
                {
                    if (!isFinish)
                    {
                        isFinish = true;
                        StartCoroutine(WaitForClose());
                    }
                }
                else
                {
                    // The rebuild sets isFinishSeason1, so the next full round takes the close
                    // branch.
                    ResetToGrid2();
                }
            }
        }
    }

    /// <summary>
    /// 关第一关中间，修改选项点击后，要重新进入到2号位置
    /// </summary>
    public void ResetToGrid2()
    {
        tranRoot = tranGrid2; // 4个按钮的位置
        Init();
        // seasons1 and others must be assigned; these calls are outside Init's try block.
        seasons1.SetActive(false);
        others.SetActive(true);
        isFinishSeason1 = true;
    }

    IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        EndShow();
        // A fixed 2.2 s wait after EndShow before the heart and events are handled.
        yield return new WaitForSeconds(2.2f); // 按钮时间同步的问题
        if (!isPerfect)
        {
            // The heart is refreshed only when the order was broken.
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
        }
        
        // Sends "True" when the order was broken, "False" for a left-to-right run.
        SolvoRioManager.ReduceRedHeartEvent("Movie", (!isPerfect).ToString());
        UMengSDKManager.ReduceRedHeartEvent("Movie", (!isPerfect).ToString());
        if (HorizontalSceneManager.instance.CheckRedHeartNumber()) // 检测没有小红心
        {
            // On true the panel is closed and destroyed; otherwise it is only deactivated.
            Close();
        }
        else
        {
            this.transform.gameObject.SetActive(false);
        }
        
    }

    public override void Show()
    {
        base.Show();
        // Order is only judged from here on, so a Show starts a fresh perfect run, not yet finished.
        isPerfect = true;
        isFinish = false;

        Init();
    }

    public override void Close()
    {
        base.Close();
        if (null != lstBtn)
        {
            // Update checks lstBtn for null, so the buttons stop ticking once closed.
            lstBtn.Clear();
            lstBtn = null;
        }
        if (null != tranRoot)
        {
            // Destroys the panel's own GameObject after 0.1 s, whichever transform tranRoot points
            // to.
            Destroy(gameObject, 0.1f);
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

            // Order tracking restarts with every build of the buttons.
            nMinIndex = -1;
            // A new list replaces the old buttons.
            lstBtn = new List<MovieButton>();
            for (int i = 0; i < btnCount; ++i)
            {
                // Index i maps to child Button_(i+1); with btnCount 4 this looks up Button_1 to
                // Button_4 as indices 0 to 3.
                Transform tran = tranRoot.Find("Button_" + (i + 1).ToString());
                lstBtn.Add(new MovieButton(i, tran, OnClickMovieButton));
            }

            // Reset after building the buttons; being static, it is shared with any other panel of
            // this type.
            MovieButton.totalClickCount = 0;
            MovieButton.playingTime = playingTime;
            

            tranRoot.gameObject.SetActive(true);
        }
        catch(Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickMovieButton(int id)
    {
        // Example: clicks on 0, 2, 1: 0 > -1 and 2 > 0 keep isPerfect, then 1 is not above 2, so
        // isPerfect turns false and nMinIndex becomes 1. A skipped index still counts as in order.
        if (nMinIndex < id)
        {
            nMinIndex = id;
        }
        else
        {
            //非左右顺序
            isPerfect = false;
            nMinIndex = id;
        }
    }

}
