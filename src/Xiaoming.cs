/*
 * A character card with three buttons. Chat raises Star by one and costs a day. Help asks
 * listeners to delete a card, costs a day and raises the star needed for the next help. The third
 * button only posts a message. Every click removes the card, and both action texts switch to fixed
 * lines once seekHelpNeedStar exceeds maxStar.
 */
using UnityEngine;
using UnityEngine.UI;

public class Xiaoming : WorkCard
{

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
            return "走一起吃饭去~";
        }
        else
        {
            // Chat stays available until star reaches maxStar.
            bool isCanUse = CheckClickable(0);
            if (isCanUse)
            {
                return "闲聊\n消耗1天，增加1友好度。";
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
            return "比较棘手的东西已经清理完了，谢谢。";
        }
        else
        {
            string str = "寻求帮助\n消耗1天，删除卡堆中的1张卡（剧情卡不可删除）。";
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

        Star = Star + 1;

        ModifyValuePara _modifyValuePara1 = new ModifyValuePara("增加了些许好感。\n（每次都必须走流程预约，知道吧？）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, _modifyValuePara1);
        ModifyValuePara _modifyValuePara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, _modifyValuePara);

        RemoveCard();
    }
    /// <summary>
    /// 寻求帮助函数
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();

        // DEL_CARD carries no parameter; which card is deleted is left to its listeners.
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.DEL_CARD, this);
        ModifyValuePara modifyValuePara1 = new ModifyValuePara("放弃1张卡牌。\n（每次都必须走流程预约，知道吧？）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara1);
        ModifyValuePara _modifyValuePara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, _modifyValuePara);
        // Example: with star 2 and seekHelpNeedStar 2, help is allowed, and the next help then
        // needs star 3.
        seekHelpNeedStar = seekHelpNeedStar + 1;

        RemoveCard();
    }
    public override void ButtonThreeClicked()
    {
        // The base ButtonThreeClicked is not called; the click sound is played here directly.
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);

        ModifyValuePara modifyValuePara1 = new ModifyValuePara("现在有事，回头聊。\n（每次都必须走流程预约，知道吧？）");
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
            // At maxStar, chat is disabled and its text reports the maximum level.
            if (maxStar <= star)
            {
                return false;
            }
        }
        else if (buttonIndex == 1)
        {
            // Help needs star of at least seekHelpNeedStar.
            if (seekHelpNeedStar > star)
            {
                return false;
            }
        }
        return true;
    }
    private bool CheckUseComplete()
    {
        // Becomes true once help has been used at every level up to maxStar.
        return maxStar < seekHelpNeedStar;
    }
}
