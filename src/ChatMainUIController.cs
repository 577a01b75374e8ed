/*
 * Renders one contact's conversation as stacked right (user) and left (other) bubbles inside a
 * scrolling content area, and offers reply buttons when it is the user's turn. Init destroys
 * earlier bubbles, replays the stored history, then builds the answers. A clicked answer is echoed
 * as a bubble and reported to the board's chat controller by contact name and index. NPC reply
 * events for the open contact rebuild the view from the event's history and clear unread, and the
 * back button re-inits the parent contact list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatMainUIController : MonoBehaviour, IListener
{
    public GameObject dialogueGo;
    public GameObject contentGo;
    /// <summary>
    /// Most recent bubble placed; null means the next bubble starts the column at y -30.
    /// </summary>
    private RectTransform lastRt;
    private ChatChoosePersonUI father;
    private OnePersonTalkHistory myHistory;
    Board myBoard;
    [Header("阶段")]
    public TALK_STATE talkState;

    [Header("回答")]
    public List<Button> answerBtnList;
    public GameObject answerGo;

    [Header("返回Btn")]
    public Button backBtn;
    void Awake()
    {
        father = GetComponentInParent<ChatChoosePersonUI>();
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
    }

    // Use this for initialization
    void Start()
    {
        // Copying i into tmpInt gives each listener its own index; capturing i itself would make
        // every button report answerBtnList.Count.
        for (int i = 0; i < answerBtnList.Count; i++)
        {
            int tmpInt = i;
            answerBtnList[i].onClick.AddListener(() => { ClickAnswerIndex(tmpInt); });
        }

        backBtn.onClick.AddListener(ClickBack);

        EventManager.Instance.AddListener(EVENT_TYPE.NPC_REPLY, this);
    }

    public void Init(OnePersonTalkHistory _inTalk)  // 加载 OnePersonTalkHistory  谈话列表
    {
        ClearAll();

        myHistory = _inTalk;

        List<OneTalkStruct> tmpList = _inTalk.history;

        for (int j = 0; j < tmpList.Count; j++)
        {
            if (tmpList[j].who == TalkCharacterStruct.MY)
            {
                BuildTalk(tmpList[j].content);
            }
            else
            {
                BuildTalk(tmpList[j].content, false);
            }
        }

        BuildAnswer();

    }

    public void ClearUnread()
    {
        // Matches the talker entry by index rather than by name and zeroes its unread count.
        myBoard.myChatController.myAllTalkerList.Find(x => x.index == myHistory.index).unreadNum = 0;
    }

    void ClearAll()
    {
        // Child count is read once; Destroy takes effect at frame end, so GetChild(j) stays valid
        // through the loop.
        for (int i = dialogueGo.transform.childCount, j = 0; j < i; j++)
        {
            Destroy(dialogueGo.transform.GetChild(j).gameObject);
        }
        lastRt = null;
    }

    void ClickBack()
    {
        father.Init();
    }

    void BuildTalk(string inStr, bool isMine = true)
    {
        GameObject tmpTalk;

        if (isMine)
        {
            tmpTalk = Instantiate(Resources.Load(Config.RightTalk())) as GameObject;
        }
        else
        {
            tmpTalk = Instantiate(Resources.Load(Config.LeftTalk())) as GameObject;
        }

        tmpTalk.GetComponent<OneTalkUIController>().Init(inStr);        
        tmpTalk.transform.SetParent(dialogueGo.transform, false);
        RectTransform tmpContent = contentGo.GetComponent<RectTransform>();
        RectTransform tmpTransForm = tmpTalk.GetComponent<RectTransform>();

        // Bubbles step down 70 units each, for example -30, -100, -170.
        if (lastRt == null)
        {
            tmpTransForm.anchoredPosition = new Vector2(tmpTransForm.anchoredPosition.x, -30);
        }
        else
        {
            tmpTransForm.anchoredPosition = new Vector2(tmpTransForm.anchoredPosition.x, lastRt.anchoredPosition.y - 70);
        }
        lastRt = tmpTransForm;

        print("@@@@ the value is : "+ tmpTalk.transform.position.y + " ~~~ "+ tmpContent.sizeDelta + " ");
        // Once a bubble's depth comes within 50 of the content height, the content grows by 300 to
        // make room.
        if (Mathf.Abs(tmpTransForm.anchoredPosition.y) > tmpContent.sizeDelta.y - 50)
        {
            tmpContent.sizeDelta = new Vector2(tmpContent.sizeDelta.x, tmpContent.sizeDelta.y + 300);
        }

        // Past depth 300, the content is shifted up by depth minus 260 so the newest bubble stays
        // in view. For example, at y -310 the content moves to y 50.
        if (Mathf.Abs(tmpTransForm.anchoredPosition.y) > 300)
        {
            float tmpInt = Mathf.Abs(tmpTransForm.anchoredPosition.y) - 300 + 40;
            tmpContent.localPosition = new Vector3(tmpContent.localPosition.x, tmpInt, tmpContent.localPosition.z);
        }

    }

    public void BuildAnswer() // 构建谈话选项
    {
        // Answers are built only on the user's turn; otherwise the answer buttons keep whatever
        // state they had.
        if (!myHistory.isUserTalk)
        {
            return;
        }

        List<CardAnswerStruct> tmpAnswerList = myHistory.CurrentCard.answerList;

        // All buttons are hidden first, so a card with fewer answers leaves no stale options. The
        // button list must be at least as long as the card's answer list.
        answerBtnList.ForEach(x => x.gameObject.SetActive(false));

        for (int i = 0; i < tmpAnswerList.Count; i++)
        {
            answerBtnList[i].GetComponentInChildren<Text>().text = tmpAnswerList[i].answerName.ToString();
            answerBtnList[i].gameObject.SetActive(true);
        }
        answerGo.SetActive(true);

    }
     
        
    public void ClickAnswerIndex(int _index)
    {
        answerGo.SetActive(false);
        // The chosen answer's text is shown as the user's own bubble before the controller is told
        // about the choice.
        BuildTalk(myHistory.CurrentCard.answerList[_index].answerName, true);
        talkState = TALK_STATE.WAIT_OTHER_TALK;
        myBoard.myChatController.UserClickAnswer(myHistory.name, _index);
    }
    

    #region --EVENT--

    public void OnEvent(EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.NPC_REPLY:
                ReceiveMessage((Event_NPC_REPLY_Struct)param);
                break;

            default:
                break;
        }
    }

    public void ReceiveMessage(Event_NPC_REPLY_Struct param)
    {
        // Replies for other contacts are ignored. A matching reply replaces the whole view with
        // the reply's history rather than appending one bubble.
        if (param.npc.name == myHistory.name )
        {
            Init(param.npc);
            ClearUnread();
            talkState = TALK_STATE.ANSWER;
        }
    }
    #endregion
}
