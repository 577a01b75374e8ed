/*
 * Character card with a friendliness track held in star: chatting raises it by one up to maxStar,
 * and seeking help, allowed once star reaches seekHelpNeedStar, posts ADD_CARD_FROM_CEMETERY and
 * raises seekHelpNeedStar by one. Once seekHelpNeedStar passes maxStar, both descriptions switch
 * to fixed lines. The first two actions spend one day, the third only posts text, and all three
 * take the card away with RemoveCard.
 */
using UnityEngine;


public class LaoWei : WorkCard
{
    public LaoWei()
    {

    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 卡片第一个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public override string GetBtnOneDesc()
    {
        if (CheckUseComplete())
            return "准备下班回家吗？";
        if (CheckClickable(0))
            return "闲聊 \n消耗1天，增加1友好度。";
        else
            return "已升级至最大等级！";
    }

    /// <summary>
    /// 卡片第二个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public override string GetBtnTwoDesc()
    {
        if (CheckUseComplete())
            return "多谢你的援助，我工作效率提高了不少。";
        // The help text is the same at every level; only the suffix depends on CheckClickable(1).
        var str = "寻求帮助\n消耗1天，从预备卡池中选择1张卡。";
        if (!CheckClickable(1))
            str += "\n(当前好感度不够)";
        return str;
    }

    public override string GetBtnThreeDesc()
    {
        return "现在有事，回头聊。";
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        ++Star;
        var textPara = new ModifyValuePara("增加了些许好感。\n（只要每次都预约了，我都能安排好工作后跟你聊聊。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        RemoveCard();
    }

    /// <summary>
    /// 卡片第二个按钮点击回调方法
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();
        // The returned card is chosen by whoever handles this event.
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.ADD_CARD_FROM_CEMETERY, this, null);
        var textPara = new ModifyValuePara("从墓地中重新获得1张卡。\n（只要每次都预约了，我都能安排好工作后跟你聊聊。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        // Raised only after the notifications, so each further help needs one more friendliness;
        // once it exceeds maxStar the card reports use complete.
        ++seekHelpNeedStar;
        RemoveCard();
    }

    /// <summary>
    /// 卡片第三个按钮点击回调方法
    /// </summary>
    public override void ButtonThreeClicked()
    {
        // Replaces the base swap entirely: no mood cost and no CHANGE_CARD, only a click sound, a
        // text line and removal.
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        var textPara = new ModifyValuePara("现在有事，回头聊。\n（只要每次都预约了，我都能安排好工作后跟你聊聊。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        RemoveCard();
    }

    /// <summary>
    /// 检查按钮使用条件
    /// </summary>
    /// <param name="buttonIndex">按钮下标</param>
    /// <returns></returns>
    public override bool CheckClickable(int buttonIndex)
    {
        if (buttonIndex == 0)//按钮1
        {
            if (maxStar <= star)
                return false;
        }
        else if (buttonIndex == 1)//按钮2
        {
            // Help stays off while star is below seekHelpNeedStar.
            if (seekHelpNeedStar > star)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 检查是否用尽
    /// </summary>
    /// <returns></returns>
    bool CheckUseComplete()
    {
        return maxStar < seekHelpNeedStar;
    }
}
