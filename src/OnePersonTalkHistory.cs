/*
 * Chat record for one talker, shared by reference between ChatController's list and queued
 * messages: its lines, visibility, unread count and the card it is currently on.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnePersonTalkHistory  {

    //数据结构，用来存储聊天记录

    public int index;
    public string name;
    public List<OneTalkStruct> history;
    public bool isShow;
    public CardDataStruct _currentCard;
    public bool isUserTalk;
    public int unreadNum;

    public OnePersonTalkHistory(string _n)
    {
        this.name = _n;
        this.history = new List<OneTalkStruct>();
        this.isShow = false;
        this.isUserTalk = true;
        this.unreadNum = 0;
    }

    public OnePersonTalkHistory(string _n,bool _s)
    {
        this.name = _n;
        this.history = new List<OneTalkStruct>();
        // Unlike the one-argument constructor, visibility comes from the caller.
        this.isShow = _s;
        this.isUserTalk = true;
        this.unreadNum = 0;
    }


    public CardDataStruct CurrentCard
    {
        get
        {
            return _currentCard;
        }

        set
        {
            _currentCard = value;
            // The setter also copies the card's lastTime into index, the key ActiveOnePerson
            // searches by.
            index = _currentCard.lastTime;
        }
    }

    


}
