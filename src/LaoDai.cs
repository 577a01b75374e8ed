/*
 * Character card with a friendliness track held in star: chatting raises it by one, and seeking
 * help, allowed once star reaches seekHelpNeedStar, raises max mood by addHeart and moves
 * seekHelpNeedStar up one step. Once seekHelpNeedStar passes maxStar, CheckUseComplete switches
 * both descriptions to fixed lines. Every action removes the card with RemoveCard instead of
 * dropping it to the cemetery, and the third button only posts text, replacing the base card swap
 * that costs mood.
 */
using System.Collections.Generic;
using UnityEngine;


public class LaoDai : WorkCard
{
    /// <summary>
    /// 星级关系
    /// </summary>
    public List<int> addHeart;
    public LaoDai()
    {
        // Indexed by seekHelpNeedStar-1, so entry 0 is the first help (4) and entry 1 the second
        // (6); seekHelpNeedStar must start at 1 or more.
        addHeart = new List<int> { 4, 6 };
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
            return "我们在工作中配合很默契呀~";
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
            return "我的内心越来越强大了。";
        // Clamped to maxStar so the preview index stays at most maxStar-1; e.g. maxStar 2 and
        // seekHelpNeedStar 2 give addHeart[1], which is 6.
        int curStar = maxStar < seekHelpNeedStar ? maxStar : seekHelpNeedStar;
        var str = "寻求帮助\n消耗1天，增加" + addHeart[curStar - 1] + "心情容量。";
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
        var textPara = new ModifyValuePara("增加了些许好感。\n（实在不好意思，最近有点忙，下次也先提前预约下吧。）");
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
        var addHeartModify = new ModifyValuePara(Work_Value_Type.HeartMax, addHeart[seekHelpNeedStar - 1]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, addHeartModify);
        var textPara = new ModifyValuePara("没事的，开心一点。\n（实在不好意思，最近有点忙，下次也先提前预约下吧。）");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        // Raised after posting, so the next help needs one more friendliness; passing maxStar ends
        // the card's use.
        ++seekHelpNeedStar;
        RemoveCard();
    }

    /// <summary>
    /// 卡片第三个按钮点击回调方法
    /// </summary>
    public override void ButtonThreeClicked()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        var textPara = new ModifyValuePara("现在有事，回头聊。\n（实在不好意思，最近有点忙，下次也先提前预约下吧。）");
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
            // Help needs star of at least seekHelpNeedStar; chatting stops once star reaches
            // maxStar.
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
        // True once seekHelpNeedStar exceeds maxStar, e.g. 3 with maxStar 2.
        return maxStar < seekHelpNeedStar;
    }
}
