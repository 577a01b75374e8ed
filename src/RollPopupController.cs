/*
 * Runs a dice event popup. Init draws the face to be rolled in advance, from 0 to 5, and fills one
 * description per card answer; the answer containing that face sets rollerEffectList. The roller
 * gets the face and starts on the first press of the roll button. When it finishes, it calls
 * EndRollReact, which applies the chosen effects and destroys the popup 0.6 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RollPopupController : UIPopupBase {

    public Text contentText;
    public Button rollBtn;
    public Button cancelBtn;

    public List<OneRollResultDesc> effectDescList;
    
    public int resultTarget;

    public List<CardAnswerEffectStruct> rollerEffectList;

    public RollerController myRoller;

    public bool isRooling = false;

    public void Awake()
    {
        base.Awake();
    }

    void Start ()
	{
        base.Start();
        rollBtn.onClick.AddListener(RollBtnClick);
        
	}
	
    public void Init(CardDataStruct inCardData,ItemController _father)
    {

        myCard = inCardData;
        fatherItem = _father;
        resultTarget = Random.Range(0, 6);
        Debug.print(string.Format("#### the result value is : {0} ", resultTarget));

        contentText.text = inCardData.content;

        List<CardAnswerStruct> tmpAnswerList= inCardData.answerList;

        effectDescList.ForEach(x => x.gameObject.SetActive(false));
        // effectDescList needs at least as many entries as the card has answers.
        for (int i = 0; i < tmpAnswerList.Count; i ++)
        {
            effectDescList[i].gameObject.SetActive(true);
            effectDescList[i].Init(tmpAnswerList[i],this);
        }

        Debug.print(string.Format("#### the result value is : {0} ", resultTarget));

        myRoller.Init(resultTarget,this);
    }

    public void RollBtnClick()
    {
        // isRooling stays set, so later presses are ignored.
        if(!isRooling)
        {
            isRooling = true;
            myRoller.BeginRoller();
        }
    }

    public void EndRollReact()
    {
        print("i am in end rool react");
        foreach(var item in rollerEffectList)
        {
            ProcessEffect(item, true);
        }



        StartCoroutine(WaitAndDestroy());
    }

    IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(0.6f);
        Destroy(this.gameObject);
    }

    public void CancelBtnClick()
    {
        if(isRooling)
        {
            return;
        }
    }
}
