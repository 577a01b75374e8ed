/*
 * Declares the contract for objects that receive game events: a listener gets an EVENT_TYPE value,
 * the sending Unity component and an optional Unity object payload that defaults to null.
 */
using UnityEngine;
/// <summary>
/// 事件管理器  有一个统一事件管理器做转发  不需要消息类  spine特效吧
/// </summary>
public interface IListener
{
    void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null);
}

public enum EVENT_TYPE
{

    NOT_MONEY,
    OPEN_MOBILE,
    CLOSE_MOBILE,
    UI_POPUP_OPEN,
    UI_POPUP_CLOSE,

    ONE_DAY_PASS,
    RAN_OUT_OF_MONEY,
    UPDATE_MOBILE_TODO,
    NPC_REPLY,
    HINT_COUNT_CHANGE,
    TAG_CHANGE,
    LEARN_VALUE_CHANGE,
    PHOTO_CHANGE,

    OPEN_PART,
    FINISH_THIS_PART,
}

public enum PART_CATEGORY
{
    PHONE,
    PHONE_TALK,
    /// <summary>
    /// 上贴吧
    /// </summary>
    TEXT,
}
