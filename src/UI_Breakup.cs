/*
 * Shows a breakup chat popup. On Start it names itself and shows; Init mutes background sound,
 * finds the ChatToGirl child and hands its component the finish callback. When the chat reports
 * completion, menu background music is restored and the player is put into single state. A
 * coroutine then waits finishStayTime, calls EndShow, waits 4.2 more seconds and closes.
 */
using System.Collections;
using UnityEngine;

public class UI_Breakup : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("对话数量")]
    public int chatNumber;
    [Header("回复选择数量")]
    public int optionNumber;

    private Transform tranRoot;

    //对话
    private Transform tranChat;
    private ChatToGirl chatGroup;

    void Start()
    {
        uiName = "BreakupPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // Returns at once when isClosed is already set, so the base close, chat shutdown and
        // delayed destroy are skipped on a repeated call.
        if (isClosed) return;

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
            if (null == tranRoot) { Debug.LogError("UI_Breakup init fail, the root is not found!"); return; }

            //关闭声音
            SingletonForMono<AudioManager>.Instance.EnableBackgroundSound(false);

            //对话
            tranChat = tranRoot.Find("ChatToGirl");
            chatGroup = tranChat.GetComponent<ChatToGirl>();
            // OnChatFinish is the only route to closing; if anything above throws, the catch only
            // logs it, and background sound may already be muted.
            chatGroup.Init(OnChatFinish);

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    //聊天结束
    private void OnChatFinish()
    {
        //开启声音
        SingletonForMono<AudioManager>.Instance.EnableBackgroundSound(true);
        SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(AudioBackgroundConfig.menu);

        ChangePlayerSingleState();
        StartCoroutine(WaitForClose());
    }

    //改变主角单人游戏状态
    private void ChangePlayerSingleState()
    {
        HorizontalSceneManager.instance.SetPlayerSingleState(true);
    }

    //等待关闭
    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);

        EndShow();

        // Fixed pause after EndShow, so Close runs finishStayTime + 4.2 seconds after the chat
        // finishes.
        yield return new WaitForSeconds(4.2f);

        Close();
    }
}
