/*
 * Defines parameter objects that derive from UnityEngine.Object, so they can ride in the param
 * argument of event notifications and hand their fields to listeners.
 */
using UnityEngine;

public class OpenPartPara : UnityEngine.Object {
    public float waitTime;
    public PART_CATEGORY category;

    /// <summary>
    /// Without an explicit category, the part defaults to PART_CATEGORY.PHONE.
    /// </summary>
    public OpenPartPara(float _waitTime) {
        waitTime = _waitTime;
        category = PART_CATEGORY.PHONE;
    }

    public OpenPartPara(PART_CATEGORY inPart, float _waitTime) {
        category = inPart;
        waitTime = _waitTime;
    }
}

[SerializeField]
public class Event_NPC_REPLY_Struct : UnityEngine.Object {
    public OnePersonTalkHistory npc;

    public Event_NPC_REPLY_Struct(OnePersonTalkHistory _n) {
        npc = _n;
    }
}

[SerializeField]
public class Event_HINT_COUNT_CHANGE_Struct : UnityEngine.Object {
    public HintCategory category;
    public int value;

    public Event_HINT_COUNT_CHANGE_Struct(HintCategory _c, int _v) {
        category = _c;
        value = _v;
    }
}
