/*
 * Keeps a capped to-do queue of card entries and a pool of candidate cards that can be moved into
 * it. Start fills the pool from the tagged Board and subscribes to the day-passing event, which
 * counts down timed pool entries and drops expired ones. Each change to the queue ends with
 * TellUIToUpdate, which posts a refresh notice and the remaining capacity.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class TodoController : MonoBehaviour,IListener
{
    //左边的列表
    public List<OneThingReadyTodoStruct> todoThingList=new List<OneThingReadyTodoStruct>();
    //右边的列表
    public List<CouldAddThingStruct> couldAddList;
    private Board myBoard;
    public int maxThing;
    // Start is called before the first frame update
    void Start()
    {
        // myBoard must be set before the AddToCouldList calls below, which read their cards from
        // it.
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
        EventManager.Instance.AddListener(EVENT_TYPE.ONE_DAY_PASS, this);
        couldAddList = new List<CouldAddThingStruct>();
        AddToCouldList(25);
        AddToCouldList(1005);
        AddToCouldList(3100);
        TellUIToUpdate();
    }
    public void AddCouldThingToTodoList(CouldAddThingStruct thing)
    {
        // At capacity the request is ignored and no UI update is posted.
        if (todoThingList.Count >= maxThing)
        {
            return;
        }
        print($"@@@@ the HASH CODE  value is : {thing.GetHashCode()} ");
        // The pool entry is matched by hash code; only once-only cards are then taken out of the
        // pool, so other cards stay available to be added again.
        CouldAddThingStruct lookingfor = couldAddList.Find(x => {
            return x.GetHashCode()==thing.GetHashCode();
        });
       
        if (lookingfor.card.is_once)
        {
            print(" ~~~@@@~~~  get hash code works cool ..... ");
            couldAddList.Remove(thing);
        }
        OneThingReadyTodoStruct newDone = new OneThingReadyTodoStruct(thing.card);
        todoThingList.Add(newDone);
        TellUIToUpdate();
    }
    public CardDataStruct? GetFirstTodo()
    {
        if (todoThingList.Count==0)
        {
            return null;
        }
        // The top entry is read before it is deleted so it can still be returned; an empty queue
        // yields null.
        OneThingReadyTodoStruct top = todoThingList[0];
        DeleteTodoList(0);
        return top.card;
    }
    //当完成一件事的时候
    //要把后面的com 单子能往前挪
    public void DeleteTodoList(int _index)
    {
        if (todoThingList.Count<=_index)
        {
            return;
        }
        todoThingList.RemoveAt(_index);
        TellUIToUpdate();
    }
    public void MoveTopTodoList(int _index)
    {
        if (todoThingList.Count <= _index)
        {
            return;
        }
        // Example: moving index 2 of [A, B, C] gives [C, A, B].
        OneThingReadyTodoStruct _thing = todoThingList[_index];
        todoThingList.RemoveAt(_index);
        todoThingList.Insert(0,_thing);
        TellUIToUpdate();
    }
    public CardDataStruct AddToCouldList(int _index)
    {
        CardDataStruct _card = myBoard.totalCard.FindTargetIndexCard(_index);
        myBoard.ChangeCardShortName(ref _card);
        // The card's lastTime becomes the entry's countdown, which OneDayPass lowers by one per
        // day-passing event.
        CouldAddThingStruct _addthing = new CouldAddThingStruct(_card,_card.lastTime);
        couldAddList.Add(_addthing);
        return _card;
    }
    public void OnEvent(EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.ONE_DAY_PASS:
                OneDayPass();
                break;
        }
    }
    //完成一件事也要tell 
    public void TellUIToUpdate()
    {
        print("tell others to update");

        EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MOBILE_TODO, this, null);
        // The remaining capacity: for example, maxThing 5 with 2 queued entries posts 3.
        Event_HINT_COUNT_CHANGE_Struct thiscount = new Event_HINT_COUNT_CHANGE_Struct(HintCategory.TODO, (maxThing - todoThingList.Count));
        EventManager.Instance.PostNotification(EVENT_TYPE.HINT_COUNT_CHANGE, this, thiscount);
    }
    private void OneDayPass()
    {
        //在couldDolist中 等待的时间减少1天
        for (int i = 0; i < couldAddList.Count;i++)
        {
            if (couldAddList[i].isHasTime)
            {
                // List elements are struct copies, so the copy is edited and written back;
                // assigning a field of couldAddList[i] directly would not compile.
                CouldAddThingStruct changing = couldAddList[i];
                changing.time--;
                // Example: time 1 drops to 0, and the entry is removed in this same call.
                if (changing.time <= 0)
                {
                    changing.readyToDelete = true;
                }
                couldAddList[i] = changing;
            }
        }
        // Removal happens after the loop so the indexed loop above never sees the list shrink.
        List<CouldAddThingStruct> _readyToDelete = couldAddList.FindAll(x => { return x.readyToDelete == true; });
        foreach (var t in _readyToDelete)
        {
            couldAddList.Remove(t);
        }
    }
}

[SerializeField]
public struct OneThingReadyTodoStruct
{
    public CardDataStruct card;
    public OneThingReadyTodoStruct(CardDataStruct _card)
    {
        card = _card;
    }
}

[SerializeField]
public struct CouldAddThingStruct
{
    public CardDataStruct card;
    public bool isHasTime;
    public int time;
    public bool readyToDelete;
    public CouldAddThingStruct(CardDataStruct _card, int _t = 60)
    {
        card = _card;
        time = _t;
        // A time of exactly 3600 marks the entry as untimed, so OneDayPass never counts it down.
        isHasTime = !(_t == 3600);
        readyToDelete = false;
    }
}
