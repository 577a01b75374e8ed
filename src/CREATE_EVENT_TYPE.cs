using UnityEngine;

public enum CREATE_EVENT_TYPE
{
    NONE,
    CHECK,
    MODIFY_VALUE,
    ADD_CARD_TO_TABLE,
    DELETE_CARD,
    //意识觉醒, 卡牌增加, other*2
    H,
}
