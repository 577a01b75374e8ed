/*
 * Reply waiting for day passes: ChatController counts waitDays down, then loads card cardIndex
 * into npc and sets markDelete so the entry is removed.
 */
using UnityEngine;

[SerializeField]
public struct AnswerMessage 
{
    //选择一个选项之后，发出一条消息到未来
    //waitDays 用来提示 这些联系人需要在 当前时间+等待时间后响应
    //这些由 chatController 处理
    public int cardIndex;
    public int waitDays;
    public OnePersonTalkHistory npc;
    public bool markDelete;
    

    public AnswerMessage( int _i , int _time,OnePersonTalkHistory _npc)
    {
        cardIndex = _i;
        waitDays = _time;
        this.npc = _npc;
        this.markDelete = false;
    }

}
