/*
 * A character card with two actions. Chat raises Star by one and costs a day. Help adds KPI from
 * addKpiList for the current star and raises the star needed for the next help. Once
 * seekHelpNeedStar passes maxStar, both button texts switch to fixed closing lines. Each click
 * ends by sending the card to the cemetery.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Xiaojiejie : WorkCard
{
    /// <summary>
    /// Indexed by star level minus one, so the five entries cover levels 1 to 5.
    /// </summary>
    public List<float> addKpiList = new List<float>() { 4f, 5f, 6f, 7f, 8f };

    public Xiaojiejie()
    {
    }


    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 闲聊
    /// </summary>
    /// <returns></returns>
    public override string GetBtnOneDesc()
    {
        if (CheckUseComplete())
        {
            return "我们是……朋友……";
        }
        else
        {
            bool isCanUse = CheckClickable(0);
            if (isCanUse)
            {
                return "闲聊 \n消耗1天，增加1友好度。";
            }
            else
            {
                return "已升级至最大等级！";
            }
        }
    }

    public override string GetBtnTwoDesc()
    {
        if (CheckUseComplete())
        {
            return "这些事情需要我自己去做，谢谢你。";
        }
        else
        {
            // The smaller of maxStar and seekHelpNeedStar picks the shown reward; example:
            // seekHelpNeedStar 2 and maxStar 5 give addKpiList[1], shown as 5 KPI.
            int need_star = maxStar < seekHelpNeedStar ? maxStar : seekHelpNeedStar;
            string str = "寻求帮助\n增加" + addKpiList[need_star - 1].ToString() + " KPI。";
            bool isCanUse = CheckClickable(1);
            if (!isCanUse)
            {
                str += "\n(当前好感度不够)";

            }
            return str;
        }
    }


    //按钮响应函数
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        Star = Star + 1;

        ModifyValuePara modifyValuePara1 = new ModifyValuePara("增加了些许好感。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara1);
        // A day change of -1 spends one day.
        ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);

        DropToCemetery();
    }

    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();

        ModifyValuePara modifyValuePara1 = new ModifyValuePara("我来帮你一下。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara1);
        // The reward uses the current star; example: star 3 adds addKpiList[2], which is 6.
        ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.Kpi, addKpiList[star - 1]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
        seekHelpNeedStar = seekHelpNeedStar + 1;
        DropToCemetery();
    }


    /// <summary>
    /// 检查该按钮是否可点击
    /// </summary>
    /// <param name="buttonIndex"></param>
    /// <returns></returns>
    public override bool CheckClickable(int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            // Chat is disabled once star reaches maxStar.
            if (maxStar <= star)
            {
                return false;
            }
        }
        else if (buttonIndex == 1)
        {
            // Help requires star to be at least seekHelpNeedStar.
            if (seekHelpNeedStar > star)
            {
                return false;
            }
        }
        return true;
    }
    private bool CheckUseComplete()
    {
        // True after help has been used at every level up to maxStar.
        return maxStar < seekHelpNeedStar;
    }
}
