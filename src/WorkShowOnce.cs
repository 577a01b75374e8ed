/*
 * A WorkCard whose three buttons show inspector-set texts and all run one shared effect sequence.
 * Every click posts events through WorkEventManager.Instance: cards to add, an optional
 * card-length change, a KPI change, a HeartMax change chosen by button, then optional scenario,
 * draw, plot-end and game-over notices. The card removes itself last. Subclasses override
 * CommonBtnClick to post their own effects and then call this base version.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkShowOnce : WorkCard
{
    public string btnOneDescString;
    public string btnTwoDescString;
    public string btnThreeDescString;
    /// <summary>
    /// A value of 0 means no CHANGE_OPERATE_CARD_LENGTH event is posted.
    /// </summary>
    public int setCardLength;
    //剧情完结
    public bool isFinallyPlotFlag;

    //是否抽牌
    public bool isAutoDraw = true;

    /// <summary>
    /// 需要添加的同卡
    /// </summary>
    public List<GameObject> addCardGoList;

    /// <summary>
    /// 是否推送游戏结束对话框
    /// </summary>
    public bool isNotifyGameOver;

    public float addKpi;
    public float addHeartMax1;
    public float addHeartMax2;
    public float addHeartMax3;

    ///剧情动画id
    public int scenarioIndex;

    protected override void Start()
    {
        base.Start();
    }

    public override string GetBtnOneDesc()
    {
        return btnOneDescString;
    }

    public override string GetBtnTwoDesc()
    {
        return btnTwoDescString;
    }

    public override string GetBtnThreeDesc()
    {
        return btnThreeDescString;
    }

    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();

        CommonBtnClick(1);
    }

    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();

        CommonBtnClick(2);
    }

    public override void ButtonThreeClicked()
    {   
        // Unlike buttons one and two, the base handler is not called; the click sound is played
        // here directly.
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);

        CommonBtnClick(3);
    }

    //添加同卡
    public void AddCard()
    {
        for (int i = 0; i < addCardGoList.Count; i++)
        {
            //当是剧情卡时，丢入墓地的剧情卡堆
            if (scenarioCard)
            {
                // For a scenario card, each prefab is instantiated and its WorkCard component is
                // sent to DROP_CEMETERY; otherwise the prefab itself goes to ADD_CARD_TO_STACK
                // without being instantiated.
                WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.DROP_CEMETERY, this, Instantiate(addCardGoList[i]).GetComponent<WorkCard>());

            }
            else
            {
                WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.ADD_CARD_TO_STACK, this, addCardGoList[i]);
            }
        }
    }
    /// <summary>
    /// 通用按钮触发效果
    /// </summary>
    /// <param name="index">按钮索引</param>
    /// 
    public virtual void CommonBtnClick(int index)
    {
        //通用
        #region Common
        AddCard();
        // These three run for every index, even one outside 1 to 3.
        ChangeCardLength();
        // The MODIFY_VALUE event is posted even when addKpi is 0.
        AddKPI();

        #endregion

        if (index == 1)
        {
            AddHeartMax(addHeartMax1);
        }
        else if (index == 2)
        {
            AddHeartMax(addHeartMax2);
        }
        else if (index == 3)
        {
            AddHeartMax(addHeartMax3);

            // Scenario animations follow only button three, and only when scenarioIndex is
            // positive.
            if (0 < scenarioIndex)
            {
                //剧情
                ScenarioObj scenarioObj = new ScenarioObj(scenarioIndex);
                WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.PLAY_SCENARIO_ANIMATION, this, scenarioObj);
            }
        }


        if (isAutoDraw)
        {
            AutoDraw();
        }
        //剧情完结
        if (isFinallyPlotFlag)
        {
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.FINALLY_PLOT, this);
        }
        
        if (isNotifyGameOver)
        {
            //游戏结束
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.GAME_OVER, this);
        }

        // Removal comes after every notification so that listeners still receive this card as
        // sender.
        RemoveCard();
    }

    public void ChangeCardLength()
    {
        if (0 != setCardLength)
        {
            ChangeLengthObj changeLengthObj = new ChangeLengthObj(setCardLength);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.CHANGE_OPERATE_CARD_LENGTH, this, changeLengthObj);
        }
    }

    public void AddKPI()
    {
        ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.Kpi, addKpi);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
    }

    public void AddHeartMax(float addHeartMax)
    {
        ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.HeartMax, addHeartMax);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
    }
}
