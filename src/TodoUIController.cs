using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TodoUIController : MonoBehaviour,IListener {

    public List<TodoUIOneThingController> onethingConrollerList;
    public List<Button> couldChooseBtnList;
    Board myBoard;
    List<CouldAddThingStruct> couldAddList;
    List<OneThingReadyTodoStruct> readyTodoList;

    public Text targetText;

    void Awake()
    {
        // A Board-tagged object must exist by Awake; OnEnable runs right after Awake and already
        // needs myBoard.
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
        for(int i = 0 ;i < onethingConrollerList.Count;i++)
        {
            int tmp = i;
            onethingConrollerList[i].Register(tmp , this);
        }
    }
    
    void Start () {
        EventManager.Instance.AddListener(EVENT_TYPE.UPDATE_MOBILE_TODO , this);
        EventManager.Instance.AddListener(EVENT_TYPE.ONE_DAY_PASS,this);
    }

    void OnEnable(){
        print("i am enabled ");
        Init();
    }
    void OnDisable(){
        print("i am disable");
    }

    void Init()
    {
       UpdateCouldAddThings();
       readyTodoList = myBoard.myTodoController.todoThingList;

       for(int i = 0;i < onethingConrollerList.Count;i++)
       {
           if( readyTodoList.Count > i)
           {
               onethingConrollerList[i].contentText.text = readyTodoList[i].card.shortName;
               onethingConrollerList[i].MakeContent();
           }
           else
           {
               onethingConrollerList[i].MakeEmpty();
           }
       }
    }

    public void UpdateCouldAddThings()
    { 
       couldAddList = myBoard.myTodoController.couldAddList;

       couldChooseBtnList.ForEach( x => x.gameObject.SetActive(false));
       // Old listeners are removed first so repeated rebuilds do not stack several handlers on one
       // button.
       couldChooseBtnList.ForEach( x => x.onClick.RemoveAllListeners());

       print(string.Format("@@@@ the count of couldAddList value is : {0} " , couldAddList.Count));

       // Only as many buttons as both counts allow are filled, e.g. 5 buttons and 3 things show 3
       // buttons.
       int compareCount = Mathf.Min(couldChooseBtnList.Count , couldAddList.Count); 
       for(int i = 0 ;i < compareCount;i++)
       {
           TodoUICouldThingController tmpController = couldChooseBtnList[i].GetComponent<TodoUICouldThingController>();
           CouldAddThingStruct tmpCouldStruct = couldAddList[i];

           tmpController.Init(tmpCouldStruct.card.shortName , GetTime(couldAddList[i]));
           couldChooseBtnList[i].gameObject.SetActive(true);

           // A per-iteration copy so each handler keeps its own index instead of sharing the loop
           // variable.
           int tmp = i;
           couldChooseBtnList[i].onClick.AddListener(() => 
           {
               ClickAddCouldThing(couldAddList[tmp]);
           });
       }
    }

    public void ClickAddCouldThing(CouldAddThingStruct _couldThing)
    {
        // Adding needs at least one empty row, as set by MakeEmpty in Init.
        if(!CheckCouldAdd()){
            print("no empty");
            return;
        }

        myBoard.myTodoController.AddCouldThingToTodoList(_couldThing);
    }
    
    public void ChildDelete(int childIndex)
    {
        myBoard.myTodoController.DeleteTodoList(childIndex);
    }
    public void ChildMoveTop(int childIndex)
    {
        myBoard.myTodoController.MoveTopTodoList(childIndex);
    }

    bool CheckCouldAdd(){
        return onethingConrollerList.Exists(x => !x.hasContent);
    }

    string GetTime(CouldAddThingStruct _addThingStruct)
    {
        // Things without a time limit get a fixed label; others get the day count followed by a
        // suffix.
        if(!_addThingStruct.isHasTime)
            return "永久";

        return _addThingStruct.time.ToString() + " 天后失效";
    }

    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
        switch(eventType){
            case EVENT_TYPE.UPDATE_MOBILE_TODO:
                Init();
                break;
            case EVENT_TYPE.ONE_DAY_PASS:
                UpdateCouldAddThings();
                break;
        }
    }
}
