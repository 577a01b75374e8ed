/*
 * On each enable, hides every choice row, then shows and initialises one row per money degree
 * event from the board's money controller. Row i is paired with event i, so myOutComeChooseList
 * needs at least as many rows as there are events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoneyUI : MonoBehaviour {

    private Board myBoard;
    private MoneyController myMoneyController;


    public List<MoneyUIOneChoose> myOutComeChooseList;

    #region Mono
    void Awake()
    {
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
        myMoneyController = myBoard.myMoneyController;
    }
    // Use this for initialization
    void Start () {
		
	}
    public void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        #region 选择按钮初始化
        myOutComeChooseList.ForEach(x => x.gameObject.SetActive(false));

        for (int i = 0; i < myMoneyController.myMoneyDegreeEventList.Count; i++)
        {
            myOutComeChooseList[i].gameObject.SetActive(true);
            myOutComeChooseList[i].Init(myMoneyController.myMoneyDegreeEventList[i]);
        }
        #endregion
    }

    #endregion
}
