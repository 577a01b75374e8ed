/*
 * Hosts a WeChatToGirl child and hands it OnChatFinish in Init. When the chat reports it is done,
 * the panel waits finishStayTime, calls EndShow, waits 2.2 more seconds and closes. Close tells
 * the chat through OnClose before the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_FictionChat : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    private Transform tranRoot;
    private Transform tranChat;
    private WeChatToGirl chatGroup;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "FictionChatPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // Returns early once closed, so chatGroup.OnClose and the destroy run only once.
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
                Debug.LogError("UI_FictionChat init fail, the root is not found!");
                return;
            }
            tranChat = tranRoot.Find("WeChatToGirl");
            chatGroup = tranChat.GetComponent<WeChatToGirl>();
            chatGroup.Init(OnChatFinish);
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnChatFinish()
    {
        StartCoroutine(WaitForClose());
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        EndShow();
        yield return new WaitForSeconds(2.2f);
        Close();
    }

}
