/*
 * A character card whose help action adds days to the schedule. Chat increments star and costs a
 * day. Help adds a day count from addLeftDay, less the day spent, and raises seekHelpNeedStar. The
 * third button only posts a message. Every click removes the card, and both action texts switch to
 * fixed lines after seekHelpNeedStar exceeds maxStar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小萧
/// </summary>
public class XiaoxiaoCard : WorkCard
{

    /// <summary>
    /// Indexed by seekHelpNeedStar minus one, so the two entries cover help at levels 1 and 2.
    /// </summary>
    public List<int> addLeftDay = new List<int>() { 5, 8 };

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
            return "看到你，我就想到了我们共同奋斗的日子。";
        }
        else
        {
            bool isCanUse = CheckClickable(0);
            if (isCanUse)
            {
                return "闲聊 \n消耗1天， 增加1友好度";
            }
            else
            {
                return "已升级至最大等级！";
            }
        }
    }
    /// <summary>
    /// 寻求帮助
    /// </summary>
    /// <returns></returns>
    public override string GetBtnTwoDesc()
    {
        if (CheckUseComplete())
        {
            return "我已经不好意思再要更多时间了。";
        }
        else
        {
            // Example: seekHelpNeedStar 2 with maxStar 3 shows addLeftDay[1], which is 8 days.
            int need_star = maxStar < seekHelpNeedStar ? maxStar : seekHelpNeedStar;
            string str = "寻求帮助\n消耗1天，增加" + addLeftDay[need_star - 1].ToString() + "天数。";
            bool isCanUse = CheckClickable(1);
            if (!isCanUse)
            {
                str += "\n(当前好感度不够)";

            }
            return str;
        }
    }

    public override string GetBtnThreeDesc()
    {
        return "现在有事，回头聊。";
    }

    /// <summary>
    /// 闲聊按钮相应函数
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        // The field is incremented directly here.
        star++;

        ModifyValuePara _modifyValuePara1 = new ModifyValuePara("增加了些许好感。\n（下次聊天，也得先预约了。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, _modifyValuePara1);
        ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);

        RemoveCard();
    }
    /// <summary>
    /// 寻求帮助函数
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();

        // The posted change is the net result after the day spent; example: seekHelpNeedStar 1
        // gives 5 - 1 = 4 days, and 2 gives 8 - 1 = 7 days.
        ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.Day, addLeftDay[seekHelpNeedStar - 1] - 1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
        ModifyValuePara modifyValuePara1 = new ModifyValuePara("好吧好吧，再给你几天。\n（下次聊天，也得先预约了。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara1);
        // The next help needs one more star and reads the next addLeftDay entry.
        seekHelpNeedStar = seekHelpNeedStar + 1;
        RemoveCard();
    }

    public override void ButtonThreeClicked()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        ModifyValuePara modifyValuePara1 = new ModifyValuePara("现在有事，回头聊。\n（下次聊天，也得先预约了。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara1);

        RemoveCard();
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
        // True once help has been used at every level up to maxStar.
        return maxStar < seekHelpNeedStar;
    }
}
