/*
 * Switches a chat panel between a contact list and one open conversation. Each time the component
 * is enabled, it shows the list and fills pooled buttons from the board's chat controller. Each
 * button loads that contact's history into the conversation controller, swaps the views and clears
 * the contact's unread count.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatChoosePersonUI : MonoBehaviour 
{
    public GameObject choosePersonGo;
    public GameObject talkPersonGo;

    public List<Button> contantBtnList;  // contantButton list

    public List<OnePersonTalkHistory> mypersonsList;

    Board myBoard;
    ChatMainUIController dialogueController;

    // Use this for initialization
    void Awake () {
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
        dialogueController = talkPersonGo.GetComponent<ChatMainUIController>();        
    }

    private void OnEnable()
    {
        Init();

    }

    void Start () {
		
	}	

    public void Init()
    {
        choosePersonGo.SetActive(true);
        talkPersonGo.SetActive(false);

        LoadAllPerson();
    }

    void LoadAllPerson()
    {
        // Buttons come from a fixed pool, so all are hidden and their old listeners removed before
        // refilling. Without the removal, every re-enable would add another handler to each
        // button. The pool must hold at least as many buttons as there are contacts.
        contantBtnList.ForEach(x => x.gameObject.SetActive(false));
        contantBtnList.ForEach(x => x.onClick.RemoveAllListeners());

        mypersonsList = myBoard.myChatController.GetAllExistContant();                
                
        for (int i = 0; i < mypersonsList.Count; i++)  // 循环 旧数据列表
        {
            // let User Click
            string tmpName = mypersonsList[i].name;
  
            contantBtnList[i].GetComponentInChildren<Text>().text = tmpName.ToString();

            contantBtnList[i].gameObject.SetActive(true);
            contantBtnList[i].onClick.AddListener(() => { ClickOnePerson(tmpName); });
        }
    }

    void ClickOnePerson(string inName)
    {
        // LOAD personHistory

        OnePersonTalkHistory tmpHistory = myBoard.myChatController.GetPersonHistory(inName);

        // History must be loaded before ClearUnread, which finds the contact through the history
        // Init stores.
        dialogueController.Init(tmpHistory);

        choosePersonGo.SetActive(false);
        talkPersonGo.SetActive(true);
        dialogueController.ClearUnread();

    }

}
