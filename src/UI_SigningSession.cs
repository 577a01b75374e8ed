/*
 * Plays a timed signing conversation, then hands off to an optional mini game. ShowTalk reveals
 * the editor bubble, the boy bubble and the consider button one second apart. Clicking the button
 * hides it and starts the mini game. The game-over callback disposes the game, shows the end text
 * and closes the panel after finishStayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 签单对话UI
/// </summary>
public class UI_SigningSession : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("小游戏")]
    public MiniGameBase minigame;

    private Transform tranRoot;
    private Transform tranEditorTalk;
    private Transform tranBoyTalk;

    private Button btnConside;
    private Transform tranTxtEnd;

    void Start()
    {
        uiName = "SigningSessionPopup";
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

    private void Init()
    {
        try
        {
            //初始化相关变量
            if (null == tranRoot)
            {
                tranRoot = transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_SigningSession init fail, the root is not found!");
                return;
            }
            tranEditorTalk = tranRoot.Find("editor/talk1");
            tranBoyTalk = tranRoot.Find("boy/talk1");
            btnConside = tranRoot.Find("btn").GetComponent<Button>();
            btnConside.onClick.AddListener(OnClickBtn);
            tranTxtEnd = tranRoot.Find("txtend");
            // The bubbles appear 1 s and 2 s after Init, and the button appears at 3 s. So the
            // player can only start the mini game after the whole talk is shown.
            StartCoroutine(ShowTalk());

            //初始化小游戏
            if (null != minigame)
            {
                minigame.OnInit();
                // OnInit and RegisterGameover both run here, while OnStart runs only later from
                // OnClickBtn, so the callback is in place before play begins.
                minigame.RegisterGameover(OnMinigameOver);
            }
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickBtn()
    {
        btnConside.gameObject.SetActive(false);
        if (null != minigame)
        {
            minigame.OnStart();
        }
    }

    /// <summary>
    /// isSuccess is not read: success and failure both lead to the same end text and timed close.
    /// </summary>
    private void OnMinigameOver(bool isSuccess)
    {
        if (null != minigame)
        {
            minigame.OnDispose();
        }
        tranTxtEnd.gameObject.SetActive(true);
        StartCoroutine(WaitForClose());
    }

    private IEnumerator ShowTalk()
    {
        yield return new WaitForSeconds(1f);
        tranEditorTalk.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        tranBoyTalk.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        btnConside.gameObject.SetActive(true);
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
