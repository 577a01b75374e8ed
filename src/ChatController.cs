/*
 * Keeps every NPC's chat history and turns the player's answers into delayed NPC replies. Start
 * builds one history per distinct name from the Board's talk stack. UserClickAnswer logs a choice,
 * and ProcessAnswer queues an AnswerMessage when the answer names a next card. Each ONE_DAY_PASS
 * counts the queue down, loads due cards into their NPC, appends the text and posts NPC_REPLY.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChatController : MonoBehaviour,IListener {
    //管理所有聊天记录

    public List<OnePersonTalkHistory> myAllTalkerList;
    private Board myBoard;

    /// <summary>
    /// Replies still waiting on day passes; OneDayPass counts them down and removes delivered ones.
    /// </summary>
    [SerializeField] public List<AnswerMessage> myAnswerMessageList;

    
    void Awake()
    {
        this.myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
    }


	// Use this for initialization
	void Start () {
        myAllTalkerList = new List<OnePersonTalkHistory>();
        myAnswerMessageList = new List<AnswerMessage>();
        LoadInitPerson();
        EventManager.Instance.AddListener(EVENT_TYPE.ONE_DAY_PASS,this);
    }
    

    public void LoadInitPerson()
    {
        List<string> tmp = new List<string>();
        List<CardDataStruct> chatStack = myBoard.currentTalkStack;

        print(string.Format("@@@@ the value talk stack count is : {0} ", chatStack.Count));

        foreach (CardDataStruct one in chatStack)
        {
            // Only the first card for each shortName creates a history, e.g. stack A1, B1, A2
            // yields talkers A and B with A1 and B1 as current cards.
            if (!tmp.Contains(one.shortName))
            {
                tmp.Add(one.shortName);
                //给每个家伙分一个文件夹，用来保存曾经说过的话
                OnePersonTalkHistory newPerson = new OnePersonTalkHistory(one.shortName,one.is_once);
                newPerson.CurrentCard = one;
                AddInitContent(ref newPerson);
                myAllTalkerList.Add(newPerson);
            }

        }
    }

    private void AddInitContent(ref OnePersonTalkHistory inOnePerson)
    {
        //初始化当前牌的内容
        if (inOnePerson.CurrentCard.content != string.Empty)
        {
            OneTalkStruct newOne = new OneTalkStruct(TalkCharacterStruct.OTHER, inOnePerson.CurrentCard.content);
            inOnePerson.history.Add(newOne);
        }

    }

    public int CalcTotalUnread()
    {
        //计算派上用场的角色的所有unread 总和
        int result = 0;
        foreach (OnePersonTalkHistory one in myAllTalkerList)
        {
            result += one.unreadNum;
        }

        return result;
    }

    /// <summary>
    /// Looks the talker up by index, which the CurrentCard setter copies from the card's lastTime;
    /// a matching talker is expected to exist.
    /// </summary>
    public void ActiveOnePerson(int _index)
    {
        //使显示聊天记录的人进入
        OnePersonTalkHistory target = myAllTalkerList.Find(x => x.index == _index);
        target.isShow = true;

        // A talker with no lines is shown without an unread mark or NPC_REPLY.
        if (target.history.Count > 0)
        {
            target.unreadNum ++;
            Event_NPC_REPLY_Struct _param = new Event_NPC_REPLY_Struct(target);
            EventManager.Instance.PostNotification(EVENT_TYPE.NPC_REPLY, this, _param);
        }
    }

    public List<OnePersonTalkHistory> GetAllExistContant()
    {
        //获取当前已经解锁的 talker
        List<OnePersonTalkHistory> all = myAllTalkerList.FindAll(x => x.isShow == true);
        print(string.Format("@@@@ the value all exists contant is : {0} ", all.Count));
        return all;
    }


    public OnePersonTalkHistory GetPersonHistory(string _name)
    {
        OnePersonTalkHistory target = myAllTalkerList.Find(x => x.name == _name);
        return target;
    }

    public void UserClickAnswer(string _name, int _index)
    {
        // isUserTalk stays false until OneDayPass delivers the next card and sets it back to true.
        OnePersonTalkHistory target = myAllTalkerList.Find(x => x.name == _name);
        target.isUserTalk = false;
        
        // _index is a position in the current card's answerList; an answer named "auto" is not
        // logged as the player's line.
        CardAnswerStruct tmpAnswer = target.CurrentCard.answerList[_index];
        if (tmpAnswer.answerName != "auto" )
        {
            OneTalkStruct newOne = new OneTalkStruct(TalkCharacterStruct.MY, tmpAnswer.answerName);
            target.history.Add(newOne);
        }

        ProcessAnswer(tmpAnswer.effect, target.CurrentCard.index ,target);
        
    }


    private void ProcessAnswer(List<CardAnswerEffectStruct> _effectList,int _index ,OnePersonTalkHistory targetPerson)
    {
        bool isLove = true;
        bool isCheckLove = _effectList.Exists(x => x.proprety == "checkLove");
        int nextIndex = _index;


        if (isLove)
        {

            int tmp = this.ProcessSingleEffect(_effectList, "next");
            // A "next" of 0 or none means no follow-up; otherwise it is an offset, e.g. card 10
            // with next 2 gives card 12.
            nextIndex = tmp == 0 ? 0 : nextIndex + tmp;
        }
        else
        {
            int tmp = ProcessSingleEffect(_effectList, "final");
            nextIndex = tmp == 0 ? 0 : nextIndex + tmp;
        }

        
        print(string.Format("@@@@ the fuck value nextIndex is : {0} ", nextIndex));

        // A missing or zero "wait" becomes 1 day, so the reply arrives on the next day pass at the
        // earliest.
        int waitDays = ProcessSingleEffect(_effectList, "wait") == 0 ? 1 : ProcessSingleEffect(_effectList, "wait");

        int moneyNum = ProcessSingleEffect(_effectList, "money");

        if (moneyNum != 0)
        {
            string unit = Config.AddOrReduce(moneyNum);
            string content = unit + moneyNum.ToString() + "金钱";
            myBoard.myUIFather.MoneyInfoPopup(content);
        }

        if (nextIndex != 0)
        {
            //然后需要一个消息派发器，将现在的时间和目标时间丢进去，
            //需要有一个消息派发器，监听时间流逝


            //只要有nextIndex就会产生
            //结果产生以后，需要开启一个额外的等待（根据不同的情况去变化）
            AnswerMessage newMessage = new AnswerMessage(nextIndex, waitDays, targetPerson);

            // The message holds the NPC reference, so delivery later updates this same history
            // object.
            myAnswerMessageList.Add(newMessage);
        }
    }

    private int ProcessSingleEffect(List<CardAnswerEffectStruct> _effectList, string _p)
    {
        //用于传值
        CardAnswerEffectStruct targetProperty = _effectList.Find(x => x.proprety == _p);
        
        if (targetProperty.value!=null)
        {
            print(targetProperty.value);
            // int.Parse throws on text that is not a whole number, so effect values must be
            // numeric strings.
            return int.Parse(targetProperty.value);
        }
        else
        {
            return 0;
        }
    }

    #region 响应天数流逝的事件
    public void OnEvent(EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        switch(eventType)
        {
            case EVENT_TYPE.ONE_DAY_PASS:
                this.OneDayPass();
                break;
        }
    }

    private void OneDayPass()
    {
        print("chat controller one day passed ");

        //每天过后的第一件事情，检查一遍myAnswerList
        //做的事情是给每个决策选项 里头的waitDays -1 

        for (int i = 0; i < this.myAnswerMessageList.Count; i++)
        {
            AnswerMessage tmpOne = myAnswerMessageList[i];
            tmpOne.waitDays--;
            // AnswerMessage is a struct, so the changed copy must be written back into the list.
            myAnswerMessageList[i] = tmpOne;
        }


        for (int i = 0; i < this.myAnswerMessageList.Count; i++)
        {
            AnswerMessage tmpOne = myAnswerMessageList[i];
            print(string.Format("@@@@ the value waitDays is : {0} ", tmpOne.waitDays));

            if (tmpOne.waitDays <= 0)
            {
                CardDataStruct tmpCard = myBoard.totalCard.FindTargetIndexCard(tmpOne.cardIndex);
                tmpOne.npc.CurrentCard = tmpCard;
                tmpOne.npc.isUserTalk = true;

                //处理多自动回复
                ProcessMultiAutoReply(ref tmpOne.npc);
                
                OneTalkStruct newOne = new OneTalkStruct(TalkCharacterStruct.OTHER, tmpCard.content);
                
                print(string.Format("@@@@ the value is tmpCard.content : {0} ", tmpCard.content) );

                // Empty content is not logged, yet NPC_REPLY is still posted below.
                if (tmpCard.content != string.Empty)
                {
                    tmpOne.npc.history.Add(newOne);
                }

                //下一步是提示用户 该货人有新聊天
                //这里用的是参数传递的方法
                tmpOne.markDelete = true;
                

                Event_NPC_REPLY_Struct _param = new Event_NPC_REPLY_Struct(tmpOne.npc);
                EventManager.Instance.PostNotification(EVENT_TYPE.NPC_REPLY, this, _param);
            }

            this.myAnswerMessageList[i] = tmpOne;

        }

        List<AnswerMessage>  tobeDeleteList =  this.myAnswerMessageList.FindAll(x => x.markDelete == true);

        tobeDeleteList.ForEach(x =>
        {
            this.myAnswerMessageList.Remove(x);
        }) ;

    }

    #endregion




    private void ProcessMultiAutoReply(ref OnePersonTalkHistory npc)
    {
        bool hasMulti = npc.CurrentCard.answerList.Exists(x => x.answerName == "auto");
        if (hasMulti)
        {
            this.UserClickAnswer(npc.name, 0);
            npc.isUserTalk = false;
        }
    }

   
}
