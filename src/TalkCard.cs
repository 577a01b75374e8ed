/*
 * Card offering two different people picked at random from peopleGoList; each button shows its
 * person's description, posts a text line naming them, sends their GameObject with
 * ADD_CARD_TO_STACK and drops the card to the cemetery. nameList, btnDescList and peopleGoList are
 * read with the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TalkCard : WorkCard
{
    /// <summary>
    /// 卡片按钮提示文本
    /// </summary>
    public List<string> btnDescList;

    public List<string> nameList;
    public List<GameObject> peopleGoList;
    public int indexOne;
    public int indexTwo;
    public string descAttr;
    public TalkCard()
    {
        // Holds two empty entries by default; the buttons read it at any index of peopleGoList, so
        // it needs as many entries.
        btnDescList = new List<string>() { string.Empty, string.Empty };
        nameList = new List<string>();
        indexOne = -1;
        indexTwo = -1;
        descAttr = " \n 消耗1天, 加入该人物卡到卡组";
    }

    public void OnEnable()
    {
        // indexOne is redrawn every time; indexTwo is redrawn until it differs from indexOne,
        // which needs at least two people to finish. indexTwo is not reset, so an earlier value
        // that still differs is kept.
        indexOne = UnityEngine.Random.Range(0, peopleGoList.Count);
        while (indexTwo == indexOne || indexTwo == -1)
            indexTwo = UnityEngine.Random.Range(0, peopleGoList.Count);
    }

    /// <summary>
    /// 启动方法
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Runs the pick during Awake; Unity also calls OnEnable after Awake on an active object.
        OnEnable();
    }

    /// <summary>
    /// 卡片第一个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public override string GetBtnOneDesc()
    {
        return btnDescList[indexOne];
    }

    /// <summary>
    /// 卡片第二个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public override string GetBtnTwoDesc()
    {
        return btnDescList[indexTwo];
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        CommonBtnClicked(indexOne);
    }

    /// <summary>
    /// 卡片第二个按钮点击回调方法
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();
        CommonBtnClicked(indexTwo);
    }

    private void CommonBtnClicked(int index)
    {
        var textPara = new ModifyValuePara("这次我去找" + nameList[index] + "聊聊。\n（下次聊还得重新预约，真麻烦。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.ADD_CARD_TO_STACK, this, peopleGoList[index]);
        DropToCemetery();
    }
}

public class TalkChooseStruct
{
    public int undefinded;
    public TalkChooseStruct()
    {
    }
}
