/*
 * Runs a scripted chat. Init passes the Inspector-set counts, per-step wait lists and wrong
 * answers to the ChatToGirlItem, then starts the chat after beginShowTime. The item reports back
 * through OnChatFinish whether a wrong answer was chosen. After finishStayTime, EndShow and 2.2
 * more seconds, an imperfect chat refreshes the menu heart and both analytics managers log a
 * "Chat" event. The panel closes if CheckRedHeartNumber returns true and otherwise only hides its
 * root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_ChatWithGirl : UIPanelBase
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
    [Header("错误回答")]
    public List<WrongAnswer> wrongAnswers;

    private Transform tranRoot;

    //对话
    private Transform tranChat;
    private ChatToGirlItem chatGroup;
    private bool isPerfect;

    void Start()
    {
        uiName = "ChatWithGirlPopup";
        Show();
    }
    
    public override void Show()
    {
        base.Show();
        Init();
    }
    
    public override void Close()
    {
        base.Close();

        if (null != chatGroup)
        {
            chatGroup.OnClose();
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
            if (null == tranRoot) tranRoot = transform;
            if (null == tranRoot) { Debug.LogError("UI_Drink init fail, the root is not found!"); return; }

            // Reset on every Init; it is replaced only by the flag from the finish callback.
            isPerfect = true;

            //对话
            tranChat = tranRoot.Find("ChatToGirl");
            chatGroup = tranChat.GetComponent<ChatToGirlItem>();
            chatGroup.Init(chatNumber, optionNumber, girlResponse, boyResponse, wrongAnswers, OnChatFinish);

            // Started after the chat item is initialised, so OnStart never reaches an item without
            // its settings.
            StartCoroutine(WaitForChatStart());

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    //聊天结束
    private void OnChatFinish(bool isAnswerWrong)
    {
        isPerfect = !isAnswerWrong;
        
        StartCoroutine(WaitForClose());
    }

    //等待开始聊天
    private IEnumerator WaitForChatStart()
    {
        yield return new WaitForSeconds(beginShowTime);
        chatGroup.OnStart();
    }

    //等待关闭
    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);

        EndShow();

        yield return new WaitForSeconds(2.2f);

        if(!isPerfect)
        {
            HorizontalSceneManager.instance.RefreshMenuHeart(false);
        }

        // The value is bool.ToString output, "True" when a wrong answer was chosen and "False"
        // otherwise.
        SolvoRioManager.ReduceRedHeartEvent("Chat", (!isPerfect).ToString());
        UMengSDKManager.ReduceRedHeartEvent("Chat", (!isPerfect).ToString());

        if (HorizontalSceneManager.instance.CheckRedHeartNumber())
        {
            Close();
        }
        else
        {
            // Hiding instead of closing leaves the object alive and skips Close, so
            // chatGroup.OnClose and the delayed destroy do not run.
            tranRoot.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Identifies one wrong reply by groupID and chooseID; it is serializable so the wrongAnswers list
/// can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class WrongAnswer
{
    public int groupID;
    public int chooseID;
}
