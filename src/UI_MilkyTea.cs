/*
 * Runs a timed sequence: a chat exchange, then a minigame, then a chain of drink, thanks, happy,
 * mask and butterfly displays, then closes the panel. Start calls Show, which calls Init to look
 * up the child objects, read the mask tween and butterfly clip lengths, and start the chat
 * component with OnChatFinish as its callback. When the chat ends, a coroutine waits and then
 * starts the minigame, whose gameover callback moves status to Drink. From there Update advances
 * one stage each time its limit is reached, counting frame time in fTempTime and resetting it at
 * each switch. The Finish stage starts the coroutine that closes the panel after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//小游戏
public class UI_MilkyTea : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime = 1f;
    [Header("对话数量")]
    public int chatNumber = 3;
    [Header("女孩回复等待时间")]
    public List<float> girlResponse;
    [Header("聊天选项等待显示时间")]
    public List<float> boyResponse;
    [Header("回复选择数量")]
    public int optionNumber = 3;
    [Header("延迟显示喝奶茶时间")]
    public int delayShowMilkyTeaTime = 0;
    [Header("显示喝奶茶时间")]
    public int showMilkyTeaTime = 0;
    [Header("显示感谢时间时间")]
    public int showThanksTime = 0;
    [Header("显示开心时间时间")]
    public int showHappyTime = 0;
    [Header("小游戏")]
    public MiniGameBase minigame;

    public enum DrinkStatus
    {
        Chat,      //聊天中
        MiniGame,  //小游戏中
        Drink,     //喝奶茶
        Thanks,    //感谢
        Happy,     //开心
        Mask,      //遮罩态
        Butterfly, //蝴蝶飞舞
        Finish,    //收尾
    }
    /// <summary>
    /// Changed only in Update, Init, OnMiniGameover and WaitForStartMiniGame; both callbacks check
    /// it, so a report that arrives in another stage does nothing.
    /// </summary>
    private DrinkStatus status = DrinkStatus.Chat;
    /// <summary>
    /// Seconds spent in the current timed stage; each switch in Update sets it back to 0, so the
    /// next stage counts from zero.
    /// </summary>
    private float fTempTime = 0f; //临时使用
    /// <summary>
    /// Filled in Init from the mask's DOTweenAnimation duration, so the Mask stage lasts as long as
    /// that tween.
    /// </summary>
    private float fMaskTime = 0f;
    private float fButterflyTime = 0f;

    private Transform tranRoot = null;
    private Transform tranDrink = null;
    private Transform tranChat = null;
    private Transform tranThanks = null;
    private Transform tranHappy = null;
    private Transform tranMask = null;
    private Transform tranButterfly = null;
    private Animator animButterfly = null;

    ChatToGirlItem chatGroup = null;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "MilkyTeaPopup";
        Show();
    }

    // Update is called once per frame
    void Update()
    {
        // Stages run Drink, Thanks, Happy, Mask, Butterfly; each branch adds the frame time and,
        // at its limit, resets the timer, moves on and shows the next object. Example: with
        // showThanksTime 2 and 0.5 s frames, the fourth frame in Thanks reaches 2 and switches to
        // Happy. Chat, MiniGame and Finish have no branch, so Update does nothing in them.
        if (status == DrinkStatus.Drink)
        {
            fTempTime += Time.deltaTime;
            if (showMilkyTeaTime <= fTempTime)
            {
                fTempTime = 0f;
                //切换动画
                status = DrinkStatus.Thanks;
                if (null != tranThanks)
                {
                    tranThanks.gameObject.SetActive(true);
                }
            }
        }
        else if (status == DrinkStatus.Thanks)
        {
            fTempTime += Time.deltaTime;
            if (showThanksTime <= fTempTime)
            {
                fTempTime = 0f;
                status = DrinkStatus.Happy;
                if (null != tranHappy)
                {
                    tranHappy.gameObject.SetActive(true);
                }
            }
        }
        else if (status == DrinkStatus.Happy)
        {
            fTempTime += Time.deltaTime;
            if (showHappyTime <= fTempTime)
            {
                fTempTime = 0f;
                // The mask and the butterfly object appear together, but the butterfly Animator is
                // enabled only after the mask time has passed.
                status = DrinkStatus.Mask;
                if (null != tranMask)
                {
                    tranMask.gameObject.SetActive(true);
                }
                if (null != tranButterfly)
                {
                    tranButterfly.gameObject.SetActive(true);
                }
            }
        }
        else if (status == DrinkStatus.Mask)
        {
            fTempTime += Time.deltaTime;
            if (fMaskTime <= fTempTime)
            {
                fTempTime = 0f;
                status = DrinkStatus.Butterfly;
                if (null != tranMask)
                {
                    tranMask.gameObject.SetActive(false);
                }
                if (null != animButterfly)
                {
                    animButterfly.enabled = true;
                }
            }
        }
        else if (status == DrinkStatus.Butterfly)
        {
            fTempTime += Time.deltaTime;
            if (fButterflyTime <= fTempTime)
            {
                fTempTime = 0f;
                // Finish has no branch in Update, so the close coroutine is started once.
                status = DrinkStatus.Finish;
                StartCoroutine(WaitForClose());
            }
        }
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        base.Close();
        // The chat component is told to close before the root is destroyed 0.1 s later.
        if (null != chatGroup)
        {
            chatGroup.OnClose();
        }
        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    /// <summary>
    /// If any Find or GetComponent below returns null, the next call throws and the catch logs it,
    /// leaving the later lookups and the minigame setup undone.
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
                Debug.LogError("UI_MilkyTea init fail, the root is not found!");
                return;
            }

            // Show resets to Chat, so a panel shown again starts over with the chat.
            status = DrinkStatus.Chat;

            tranDrink = tranRoot.Find("drink");
            tranThanks = tranDrink.Find("thanks");
            tranHappy = tranDrink.Find("happy");

            tranChat = tranRoot.Find("ChatToGirl");
            chatGroup = tranChat.GetComponent<ChatToGirlItem>();
            // OnChatFinish is the callback that leads on to the minigame.
            chatGroup.Init(chatNumber, optionNumber, girlResponse, boyResponse, null, OnChatFinish);
            chatGroup.OnStart();

            tranMask = tranRoot.Find("mask");
            tranButterfly = tranRoot.Find("butterfly");
            fMaskTime = tranMask.GetComponent<DOTweenAnimation>().duration;
            animButterfly = tranButterfly.GetComponent<Animator>();
            // The Butterfly stage lasts as long as the first clip in the butterfly's controller.
            fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;
            
            if (null != minigame)
            {
                minigame.OnInit();
                minigame.RegisterGameover(OnMiniGameover);
            }

            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnMiniGameover(bool isSuccess)
    {
        // Ignores gameover reports outside the minigame stage, such as one arriving during the
        // chat or after Drink has begun.
        if (DrinkStatus.MiniGame != status)
        {
            return;
        }
        if (null != minigame)
        {
            minigame.OnDispose();
        }
        // Success and failure both lead to Drink; only the heart refresh below depends on
        // isSuccess.
        status = DrinkStatus.Drink;
        if (null != tranDrink)
        {
            tranDrink.gameObject.SetActive(true);
        }
        if (null != tranChat)
        {
            tranChat.gameObject.SetActive(false);
        }
        if (isSuccess)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(true);
        }
        //埋点
        SolvoRioManager.AddRedHeartEvent("review", isSuccess.ToString());
        UMengSDKManager.AddRedHeartEvent("review", isSuccess.ToString());
    }

    private void OnChatFinish(bool isAnswerWrong)
    {
        // Only a finish reported during Chat starts the wait for the minigame.
        if (status != DrinkStatus.Chat)
        {
            return;
        }
        StartCoroutine(WaitForStartMiniGame());
    }

    IEnumerator WaitForStartMiniGame()
    {
        yield return new WaitForSeconds(delayShowMilkyTeaTime);
        status = DrinkStatus.MiniGame;
        if (null != minigame)
        {
            minigame.OnStart();
        }
    }

    IEnumerator WaitForClose()
    {
        // Keeps the last stage on screen for finishStayTime seconds before Close.
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
