/*
 * Shows a card's text in a popup and turns each of the card's answers into a button. Clicking a
 * button runs that answer's effects through ProcessEffect and then closes the popup. Init with a
 * card fills the text, wires the buttons, and records whether the board should pick the next card
 * when the popup is destroyed. The two-string Init instead shows a single button that only closes
 * the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChoosePopup : UIPopupBase
{
    public Text contentText;
    public List<Button> chooseBtnList;
    public CardAnswerStruct myCardAnswer;
    /// <summary>
    /// When true, OnDestroy asks myBoard for a random next card. Init sets this from its last
    /// argument, which defaults to false.
    /// </summary>
    public bool isEndInfo = false;

	// Use this for initialization
	public void Awake ()
    {
        base.Awake();
	}

    private void Start()
    {
        base.Start();
    }

    public void OnDestroy()
    {
        base.OnDestroy();
        if (isEndInfo)
        {
            myBoard.RandomACardToNextEvent();
        }
    }

    /// <param name="_isEndInfo">用于需要立刻刷卡的情况，比如街上走着干嘛的，会话事件</param>
    public void Init(CardDataStruct inCardData, ItemController _fatherItem, bool _isEndInfo = false)
    {
        myCard = inCardData;
        FillContent(inCardData);
        fatherItem = _fatherItem;

        List<CardAnswerStruct> tmpAnswerList = inCardData.answerList;
        print(string.Format("@@@@ the value answerList is : {0} ", inCardData.answerList));

        ProcessOptionalAnswer(tmpAnswerList);

        isEndInfo = _isEndInfo;

    }

    public void FillContent(CardDataStruct inCard)
    {
        //变量替换数据
        string contentKey = inCard.content.ToString();
        // Only the {shortName} placeholder is replaced. For example, content "Hi {shortName}" with
        // shortName "Li" shows "Hi Li", and any other braces stay as written.
        if (contentKey.Contains("{shortName}"))
        {
            contentKey = contentKey.Replace("{shortName}", inCard.shortName);
        }

        contentText.text = contentKey.ToString();
    }

    public void Init(string _content, string _buttonInfo)
    {
        contentText.text = _content;
        // Hides every button, then shows only the first and sets its label to _buttonInfo.
        chooseBtnList.ForEach(x => x.gameObject.SetActive(false));
        chooseBtnList[0].gameObject.SetActive(true);
        chooseBtnList[0].onClick.AddListener(Close);

        chooseBtnList[0].gameObject.GetComponentInChildren<Text>().text = _buttonInfo;

    }

    /// <summary>
    /// 会话选择方式的答案
    /// </summary>
    /// <param name="cardAnswer"></param>
    public void ProcessOptionalAnswer(List<CardAnswerStruct> cardAnswer)
    {
        // Every button is hidden first, so buttons left over from a longer earlier answer list do
        // not stay visible. Button i is paired with answer i, so chooseBtnList needs at least as
        // many buttons as there are answers.
        chooseBtnList.ForEach(x => x.gameObject.SetActive(false));

        for (int i = 0; i < cardAnswer.Count; i++)
        {
            chooseBtnList[i].gameObject.SetActive(true);
            chooseBtnList[i].GetComponentInChildren<Text>().text = cardAnswer[i].answerName;

            // Each lambda needs its own copy of i. A for-loop variable is shared across
            // iterations, so without the copy every button would read the final value.
            int tmpInt = i;
            chooseBtnList[i].onClick.AddListener(() => BtnClick(cardAnswer[tmpInt].effect));

            bool isCanClick = CheckBtnClickable(cardAnswer[tmpInt].effect);
            chooseBtnList[i].interactable = isCanClick;
        }
    }

    /// <summary>
    /// Each effect's value is parsed as an int only for logging, and it logs 0 when parsing fails.
    /// The method returns true for any list, so every answer button stays interactable.
    /// </summary>
    public bool CheckBtnClickable(List<CardAnswerEffectStruct> inEffectList)
    {
        print(string.Format("i am check clickable "));

        foreach(var t in inEffectList)
        {
            int tmpValue = 0;
            int.TryParse(t.value, out tmpValue);

            print(string.Format("@@@@ the value check optional is : {0} ", tmpValue));

        }
        
        

        return true;
    }

    public void BtnClick(List<CardAnswerEffectStruct> answerEffect)
    {
        foreach(var t in answerEffect)
        {
            // Effects run in list order, and all of them run before Close.
            ProcessEffect(t);
        }

        Close();
    }

    public IEnumerator WaitAndDestroy()
    {
        // Hidden at once so the 0.2 second wait before Close is invisible; shrunk, not
        // deactivated, as an inactive popup runs neither this wait nor Close's.
        this.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        Close();
    }
}
