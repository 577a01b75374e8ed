/*
 * Runs a scripted, click-driven dialogue between two characters, then a minigame, then a closing
 * agreement. Start calls Show, and Show calls Init, which caches the child transforms, routes
 * clicks on "bg" to OnClickBtn and registers OnGameOver with the minigame. Each accepted click
 * advances nClickCount and swaps which talk object is visible, and CalCanTalk locks input for 3
 * seconds after each step. Status goes from Talk to Minigame on the tenth click and to Agree when
 * the minigame reports game over. One click in Agree plays the black-screen tweens, and
 * WaitForHideBlack then chains into WaitForClose.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//劝说写小说
public class UI_PersuadeWriteFiction : UIPanelBase
{
    /// <summary>
    /// Parent of the hidden "sit": GameObject.Find only sees active objects, so "sit" is looked up
    /// under it; if either is missing, Init skips it.
    /// </summary>
    static readonly string strSitPath = "Group3/Horizontal/Middle/bgMiddle8";//sit:该对象隐藏显示

    /// <summary>
    /// Seconds WaitForClose waits before Close, counted after the 1 second black-screen wait in the
    /// Agree branch of WaitForHideBlack.
    /// </summary>
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("小游戏")]
    public MiniGameBase minigame;

    /// <summary>
    /// Set to this panel's own transform; Close destroys its GameObject 0.1 seconds after closing.
    /// </summary>
    private Transform tranRoot;
    private Transform tranGirlTalk1, tranBoyTalk1;
    private Transform tranGirlTalk2, tranBoyTalk2;
    private Transform tranGirlTalk3, tranBoyTalk3;
    private Transform tranGirlTalk4, tranBoyTalk4;
    private Transform tranGirlTalk5, tranBoyTalk5;
    private Transform tranGirlTalk6;
    private Transform tranBlack;
    /// <summary>
    /// Taken from "black"; its tweens with ids "1" and "2" run for both the mid-dialogue transition
    /// and the closing black screen.
    /// </summary>
    private DOTweenAnimation tweenAnim;

    public enum PersuadeStatus
    {
        Talk,
        Minigame,
        Agree
    }

    /// <summary>
    /// While this is Minigame, OnClickBtn matches neither branch, so clicks do nothing until
    /// OnGameOver sets Agree.
    /// </summary>
    private PersuadeStatus status;
    /// <summary>
    /// Counts accepted clicks during Talk; the value after the increment picks the step, and the
    /// tenth click leaves Talk, so it never goes past 10.
    /// </summary>
    private int nClickCount;
    /// <summary>
    /// Click gate: CalCanTalk and the transition branches set it false, and only a finished
    /// CalCanTalk sets it back to true.
    /// </summary>
    private bool isCanClick;

    void Start()
    {
        this.uiName = "PersuadeWriteFictionPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // The isClosed guard stops a second Close from changing the group again and scheduling a
        // second destroy.
        if (isClosed) { return; }

        base.Close();
        HorizontalGroupManager.instance.ChangeGroup(3);
        if (null != this.tranRoot) { GameObject.Destroy(this.tranRoot.gameObject, 0.1f); }
    }

    private void Init()
    {
        try
        {
            if (null == this.tranRoot) { tranRoot = this.transform; }
            if (null == tranRoot)
            {
                Debug.LogError("UI_PersuadeWriteFiction init fail, the root is not found!");
                return;
            }
            if (null != minigame)
            {
                minigame.OnInit();
                minigame.RegisterGameover(OnGameOver);
            }

            // Both players stay hidden while the panel runs.
            HorizontalGroupManager.instance.ShowPlayer(false);
            HorizontalGroupManager.instance.ShowOtherPlayer(false);

            GameObject goSitParent = GameObject.Find(strSitPath);
            Transform tranSit = null != goSitParent ? goSitParent.transform.Find("sit") : null;
            if (null != tranSit) { tranSit.gameObject.SetActive(true); }

            // Resets the dialogue state so that each Init begins at the first line, with clicks
            // locked.
            isCanClick = false;
            nClickCount = 0;
            status = PersuadeStatus.Talk;

            tranRoot.Find("bg").GetComponent<Button>().onClick.AddListener(OnClickBtn);
            tranGirlTalk1 = tranRoot.Find("girltalk1");
            tranBoyTalk1 = tranRoot.Find("boytalk1");
            tranGirlTalk2 = tranRoot.Find("girltalk2");
            tranBoyTalk2 = tranRoot.Find("boytalk2");
            tranGirlTalk3 = tranRoot.Find("girltalk3");
            tranBoyTalk3 = tranRoot.Find("boytalk3");
            tranGirlTalk4 = tranRoot.Find("girltalk4");
            tranBoyTalk4 = tranRoot.Find("boytalk4");
            tranGirlTalk5 = tranRoot.Find("girltalk5");
            tranBoyTalk5 = tranRoot.Find("boytalk5");
            tranGirlTalk6 = tranRoot.Find("girltalk6");
            tranBlack = tranRoot.Find("black");
            // A missing child makes one of these lookups throw; the catch logs it and skips the
            // rest, including the opening coroutine and the activation.
            tweenAnim = tranBlack.GetComponent<DOTweenAnimation>();

            // The first line shows 3 seconds after Init, and clicks unlock 3 seconds after that,
            // when the CalCanTalk it starts finishes.
            StartCoroutine(WaitForShowGirlBeginTalk());

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private IEnumerator WaitForShowGirlBeginTalk()
    {
        yield return new WaitForSeconds(3);
        tranGirlTalk1.gameObject.SetActive(true);
        StartCoroutine(ShowEllipsis(tranGirlTalk1.Find("Text").GetComponent<Text>()));
        // This cooldown guards the first click, which OnClickBtn treats as nClickCount 1.
        StartCoroutine(CalCanTalk());
    }

    private void OnGameOver(bool isSuccess)
    {
        // Game-over reports outside Minigame are dropped, so a repeated callback doesn't dispose
        // twice or re-show the line; isSuccess is not read, so both results lead to Agree.
        if (PersuadeStatus.Minigame != status) { return; }

        if (null != minigame) { minigame.OnDispose(); }
        status = PersuadeStatus.Agree;
        // Clicks left open by the tenth-click cooldown let the next click take the Agree branch.
        tranBoyTalk5.gameObject.SetActive(true);
    }

    private void OnClickBtn()
    {
        if (!isCanClick) { return; }

        //劝说
        if (PersuadeStatus.Talk == status)
        {
            // The increment comes before the checks, so the first accepted click is step 1.
            nClickCount++;
            if (nClickCount == 1)//男主第一句对白
            {
                //隐藏女主第一句对白,显示男主第一句对白
                tranGirlTalk1.gameObject.SetActive(false);
                tranBoyTalk1.gameObject.SetActive(true);
                StartCoroutine(ShowEllipsis(tranBoyTalk1.Find("Text").GetComponent<Text>()));
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 2)//女主第二句对白
            {
                //隐藏男主第一句对白,显示女主第二句对白
                tranBoyTalk1.gameObject.SetActive(false);
                tranGirlTalk2.gameObject.SetActive(true);
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 3)//男主第二句对白
            {
                //隐藏女主第二句对白,显示男主第二句对白
                tranGirlTalk2.gameObject.SetActive(false);
                tranBoyTalk2.gameObject.SetActive(true);
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 4)//女主第三句对白
            {
                //隐藏男主第二句对白,显示女主第三句对白
                tranBoyTalk2.gameObject.SetActive(false);
                tranGirlTalk3.gameObject.SetActive(true);
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 5)//男主第三句对白
            {
                //隐藏女主第三句对白,显示男主第三句对白
                tranGirlTalk3.gameObject.SetActive(false);
                tranBoyTalk3.gameObject.SetActive(true);
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 6)//女主第四句对白
            {
                //隐藏男主第三句对白,显示女主第四句对白
                tranBoyTalk3.gameObject.SetActive(false);
                tranGirlTalk4.gameObject.SetActive(true);
                StartCoroutine(ShowEllipsis(tranGirlTalk4.Find("Text").GetComponent<Text>()));
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 7)//背景转场
            {
                //隐藏女主第四句对白,显示转场黑屏,背景位移
                tranGirlTalk4.gameObject.SetActive(false);
                // Clicks stay locked through the black screen; WaitForHideBlack starts the next
                // cooldown after its 3 second wait.
                isCanClick = false;
                tranBlack.gameObject.SetActive(true);
                // Step 7 is the first time these tweens run, so plain play is enough here.
                tweenAnim.DOPlayById("1");
                tweenAnim.DOPlayById("2");
                // WaitForHideBlack reads status when it starts; it is still Talk here, so it takes
                // the 3 second branch that reveals girltalk5.
                StartCoroutine(WaitForHideBlack());
            }
            else if (nClickCount == 8)//男主第四句对白
            {
                //隐藏女主第五句对白,显示男主第四句对白
                tranGirlTalk5.gameObject.SetActive(false);
                tranBoyTalk4.gameObject.SetActive(true);
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 9)//女主第六句对白
            {
                //隐藏男主第四句对白,显示女主第六句对白
                tranBoyTalk4.gameObject.SetActive(false);
                tranGirlTalk6.gameObject.SetActive(true);
                StartCoroutine(CalCanTalk());
            }
            else if (nClickCount == 10)//小游戏
            {
                // The cooldown starts before the status change; clicks that unlock during the
                // minigame are ignored because status is then Minigame.
                StartCoroutine(CalCanTalk());

                //隐藏女主第六句对白
                tranGirlTalk6.gameObject.SetActive(false);

                //进入小游戏
                status = PersuadeStatus.Minigame;
                // Status is set before OnStart, so a game-over callback raised during OnStart
                // still passes the status check in OnGameOver.
                if (null != minigame) { minigame.OnStart(); }
            }
        }
        else if (PersuadeStatus.Agree == status) //同意
        {
            //隐藏同意的对白，显示黑屏
            // One click ends the panel; later clicks are locked out until it closes.
            isCanClick = false;
            tranBoyTalk5.gameObject.SetActive(false);
            tranBlack.gameObject.SetActive(true);
            // Restart rewinds the tweens already played at step 7 and plays them again from the
            // start.
            tweenAnim.DORestartById("1");
            tweenAnim.DORestartById("2");
            StartCoroutine(WaitForHideBlack());
        }
    }

    private IEnumerator WaitForHideBlack()
    {
        // The branch is chosen by status at the moment the coroutine starts, not after its wait.
        if (PersuadeStatus.Talk == status)
        {
            yield return new WaitForSeconds(3);
            // The cooldown starts as the black screen hides, so the next click unlocks 6 seconds
            // after click 7.
            StartCoroutine(CalCanTalk());
            //隐藏黑色背景,女主第五句对白
            tranBlack.gameObject.SetActive(false);
            tranGirlTalk5.gameObject.SetActive(true);
        }
        else if (PersuadeStatus.Agree == status)
        {
            yield return new WaitForSeconds(1);
            // After the Agree click, the panel closes 1 + finishStayTime seconds later.
            StartCoroutine(WaitForClose());
        }
    }

    /// <summary>
    /// 省略号动画
    /// </summary>
    private IEnumerator ShowEllipsis(Text text)
    {
        // Two cycles of one to three dots take 1.66 seconds (0.33+0.33+0.34+0.33+0.33), and the
        // text then stays at three dots.
        text.text = "。";
        yield return new WaitForSeconds(0.33f);
        text.text = "。。";
        yield return new WaitForSeconds(0.33f);
        text.text = "。。。";
        yield return new WaitForSeconds(0.34f);
        text.text = "。";
        yield return new WaitForSeconds(0.33f);
        text.text = "。。";
        yield return new WaitForSeconds(0.33f);
        text.text = "。。。";
    }

    /// <summary>
    /// 计算CD时间
    /// </summary>
    private IEnumerator CalCanTalk()
    {
        // The click is locked at once and reopens 3 seconds later.
        isCanClick = false;
        yield return new WaitForSeconds(3);
        isCanClick = true;
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        // Close does nothing if the panel is already closed.
        this.Close();
    }
}
