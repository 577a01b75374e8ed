/*
 * Runs a Wi-Fi repair level as a state machine held in status. Clicking the router starts the mini
 * game. The mini game's end shows the fixed router. After delayShowChatTime the chat view replaces
 * the room. The chat group's completion callback shows the mask and butterfly. Update times the
 * WifiGood, Mask and Butterfly phases with one shared timer, reset at each timed step. Callbacks
 * ignore calls that arrive in the wrong state. Once the butterfly clip has run, a coroutine waits
 * finishStayTime and closes the panel.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_FixWifi : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("对话数量")]
    public int chatNumber;

    [Header("女孩回复等待时间")]
    public List<float> girlResponse;

    [Header("聊天选项等待显示时间")]
    public List<float> boyResponse;

    [Header("回复选择数量")]
    public int optionNumber;

    [Header("聊天延迟显示时间")]
    public float delayShowChatTime;

    [Header("小游戏")]
    public MiniGameBase minigame;

    /// <summary>
    /// Advances WifiBad, MiniGame, WifiGood, Chat, ChatFinish, Mask, Butterfly, Finish in
    /// declaration order; ChatFinish is passed through within a single call.
    /// </summary>
    private FixStatus status;
    /// <summary>
    /// Shared by the three timed phases in Update and zeroed on each timed transition, so every
    /// phase starts counting from 0.
    /// </summary>
    private float fTempTime;
    /// <summary>
    /// Taken from the mask's DOTweenAnimation duration in Init, so the butterfly waits until the
    /// mask tween has had time to play.
    /// </summary>
    private float fMaskTime;
    /// <summary>
    /// Length of the first clip on the butterfly's controller, read in Init.
    /// </summary>
    private float fButterflyTime;

    private Transform tranRoot;
    private Transform tranRoom;
    private Transform tranRouter;
    private Transform tranBad;
    private Transform tranGood;
    private Transform tranChat;
    private Transform tranMask;
    private Transform tranButterfly;

    private Animator animButterfly;

    private ChatToGirlItem chatGroup;

    public enum FixStatus
    {
        WifiBad,
        MiniGame,
        WifiGood,
        Chat,
        ChatFinish,
        Mask,
        Butterfly,
        Finish
    }

    private void Start()
    {
        uiName = "FixWifiPopup";
        Show();
    }

    /// <summary>
    /// Only WifiGood, Mask and Butterfly advance on time; every other state waits for a callback.
    /// For example, with delayShowChatTime 1.5 at 60 fps, the chat opens after about 90 frames.
    /// </summary>
    private void Update()
    {
        if (FixStatus.WifiGood == status)
        {
            fTempTime += Time.deltaTime;
            // Because the test is <=, a delay of 0 switches to the chat on the first frame spent
            // in WifiGood.
            if (delayShowChatTime <= fTempTime)
            {
                fTempTime = 0;
                status = FixStatus.Chat;
                tranRoom.gameObject.SetActive(false);
                tranChat.gameObject.SetActive(true);
                chatGroup.OnStart();
            }
        }
        else if (FixStatus.Mask == status)
        {
            fTempTime += Time.deltaTime;
            if (fMaskTime <= fTempTime)
            {
                fTempTime = 0;
                status = FixStatus.Butterfly;
                if (null != animButterfly)
                {
                    animButterfly.enabled = true;
                }

                if (null != tranMask)
                {
                    tranMask.gameObject.SetActive(false);
                }
            }
        }
        else if (FixStatus.Butterfly == status)
        {
            fTempTime += Time.deltaTime;
            if (fButterflyTime <= fTempTime)
            {
                fTempTime = 0;
                status = FixStatus.Finish;
                // Finish has no branch in Update, so this coroutine starts only once.
                StartCoroutine(WaitForClose());
            }
        }
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    /// <summary>
    /// The isClosed guard makes repeated calls no-ops. The chat group is closed before the root is
    /// destroyed 0.1 s later.
    /// </summary>
    public override void Close()
    {
        if (isClosed)
        {
            return;
        }

        base.Close();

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
    /// Resolves children by name under the panel's transform. A missing child throws, which is
    /// caught and logged, leaving later fields unset.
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
                Debug.LogError("UI_FixWifi init fail, the root is not found!");
                return;
            }

            status = FixStatus.WifiBad;

            tranRoom = tranRoot.Find("room");
            tranRouter = tranRoom.Find("router");
            tranBad = tranRoom.Find("bad");
            tranGood = tranRoom.Find("good");

            UIEventListener.GetListener(tranRouter.gameObject).onPointerClick += OnClickRouter;

            tranChat = tranRoot.Find("ChatToGirl");
            chatGroup = tranChat.GetComponent<ChatToGirlItem>();
            // Hands the counts and wait-time lists to the chat group, with OnChatFinish as its
            // completion callback.
            chatGroup.Init(chatNumber, optionNumber, girlResponse, boyResponse, null, OnChatFinish);

            tranMask = tranRoot.Find("mask");
            tranButterfly = tranRoot.Find("butterfly");

            fMaskTime = tranMask.GetComponent<DOTweenAnimation>().duration;
            animButterfly = tranButterfly.GetComponent<Animator>();
            fButterflyTime = animButterfly.runtimeAnimatorController.animationClips[0].length;

            // When assigned, the mini game reports its end through OnMiniGameover, which moves the
            // level on.
            if (null != minigame)
            {
                minigame.OnInit();
                minigame.RegisterGameover(OnMiniGameover);
            }

            tranRoot.gameObject.SetActive(true);
        }
        catch(Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Acts only in MiniGame. Success and failure both advance to WifiGood and show the good
    /// router. Only success refreshes the menu heart, and both analytics calls receive the result
    /// as "True" or "False".
    /// </summary>
    private void OnMiniGameover(bool isSuccess)
    {
        if (FixStatus.MiniGame != status)
        {
            return;
        }

        if (null != minigame)
        {
            minigame.OnDispose();
        }

        status = FixStatus.WifiGood;
        if (null != tranBad)
        {
            tranBad.gameObject.SetActive(false);
        }

        if (null != tranGood)
        {
            tranGood.gameObject.SetActive(true);
        }

        if (isSuccess)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(true);
        }

        SolvoRioManager.AddRedHeartEvent("FixWifi", isSuccess.ToString());
        UMengSDKManager.AddRedHeartEvent("FixWifi", isSuccess.ToString());
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.wifiFixRight, 0.5f);
    }

    /// <summary>
    /// Only accepted in WifiBad, so repeated router clicks don't restart the mini game.
    /// </summary>
    private void OnClickRouter(GameObject go)
    {
        if (status != FixStatus.WifiBad)
        {
            return;
        }

        status = FixStatus.MiniGame;
        if (null != minigame)
        {
            minigame.OnStart();
        }
    }

    /// <summary>
    /// Moves the level to Mask and shows the mask and butterfly objects; Update then counts down
    /// fMaskTime before enabling the butterfly animator.
    /// </summary>
    private void OnChatFinish(bool isAnswerWrong)
    {
        if (status == FixStatus.ChatFinish)
        {
            return;
        }

        status = FixStatus.ChatFinish;
        status = FixStatus.Mask;

        if (null != tranMask)
        {
            tranMask.gameObject.SetActive(true);
        }

        if (null != tranButterfly)
        {
            tranButterfly.gameObject.SetActive(true);
        }
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }

}
