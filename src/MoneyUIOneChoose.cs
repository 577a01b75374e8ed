/*
 * One row of money choices that shows an event's name and labels each button with one of its
 * degrees. The button for the current degree is disabled, and that degree's value is shown per
 * day. A click re-enables all buttons, sets CurrentIndex on the board's event with the same
 * descName, and redraws the row. A RAN_OUT_OF_MONEY event selects degree 0 and then locks every
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoneyUIOneChoose : MonoBehaviour, IListener
{

    public Text nameText;
    public Text calcText;
    public List<Button> chooseBtnList;
    public int currentChooseBtn = 0;

    public MoneyDegreeEvnet myMoneyDegreeEvent;

    private Board myBoard;

    void Awake()
    {
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
    }

    // Use this for initialization
    void Start () {
        EventManager.Instance.AddListener(EVENT_TYPE.RAN_OUT_OF_MONEY, this);
    }

    public void Init(MoneyDegreeEvnet inDegreeEvent)
    {
        nameText.text = inDegreeEvent.descName;
        myMoneyDegreeEvent = inDegreeEvent;

        for(int i = 0; i < chooseBtnList.Count; i ++)
        {
            int tmp = i;
            // MoneyUI calls Init on each enable, so the old listener is removed before the new one
            // is added.
            chooseBtnList[tmp].onClick.RemoveAllListeners();
            chooseBtnList[tmp].onClick.AddListener(() => BtnClick(tmp));
        }

        ChangeBtnShow();
    }

    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
        if (eventType != EVENT_TYPE.RAN_OUT_OF_MONEY)
        {
            return;
        }

        // BtnClick must run first because it re-enables every button. The ForEach after it then
        // leaves the whole row non-interactable.
        BtnClick(0);
        chooseBtnList.ForEach(x => x.interactable = false);
    }

    private void BtnClick(int _i)
    {
        chooseBtnList.ForEach(x => x.interactable = true);
        myBoard.myMoneyController.myMoneyDegreeEventList.Find(x => x.descName == myMoneyDegreeEvent.descName).CurrentIndex = _i;
        ChangeBtnShow();

    }


    /// <summary>
    /// 按钮显示数值
    /// 使自身按钮关闭
    /// </summary>
    private void ChangeBtnShow()
    {
        List<MoneyDegree> tmpDegreeList = myMoneyDegreeEvent.degreeList;

        // The loop runs over the buttons, so degreeList needs at least as many entries as there
        // are buttons. For example, CurrentIndex 1 disables button 1 and shows degree 1's
        // degreeValue followed by " /day".
        for (int i = 0; i < chooseBtnList.Count; i ++)
        {
            chooseBtnList[i].gameObject.GetComponentInChildren<Text>().text = tmpDegreeList[i].degreeName;
            if(i == myMoneyDegreeEvent.CurrentIndex)
            {
                chooseBtnList[i].interactable = false;
                calcText.text = tmpDegreeList[myMoneyDegreeEvent.CurrentIndex].degreeValue +" /day";
            }
        }
    }
    


}
