/*
 * Payload classes derived from UnityEngine.Object carry data in card event notifications: stat
 * changes, a state name with the card that sent it, or a single card to remove.
 */
using UnityEngine;

public class UpdateValueObject : Object
{
    public int depress;
    public int fear;
    public int angry;
    /// <summary>
    /// Fear and anger default to 0, so a call with one argument sets only the depression change.
    /// </summary>
    public UpdateValueObject(int _d,int _f = 0,int _a = 0)
    {
        depress = _d;
        fear = _f;
        angry = _a;
    }
}

public class DestoryOtherStateObject : Object
{
    public string stateName;
    public StateCard currentCard;
    public DestoryOtherStateObject(string _state,StateCard _card)
    {
        stateName = _state;
        currentCard = _card;
    }
}

public class DestoryCurrentCardObject : Object
{
    public StateCard card;
    public DestoryCurrentCardObject(StateCard _in)
    {
        card = _in;
    }
}

public class DestoryCurrentOperateCardObject : Object
{
    public Card card;
    public DestoryCurrentOperateCardObject(Card _in)
    {
        card = _in;
    }
}
