/*
 * Card whose first action spends a star-dependent number of days, drops itself to the cemetery and
 * then asks for the hand to be refilled via FILL_ALL_CARD; the second action upgrades the star for
 * one day, lowering that cost. All effects go out as WorkEventManager notifications.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageCard : WorkCard
{
    /// <summary>
    /// 星级关系
    /// </summary>
    public List<float> dayCost;
    public ImageCard()
    {
        // Days per use by star are 3, 2 and 1; the upgrade preview reads star+1, so the list must
        // reach maxStar.
        dayCost = new List<float>() { 3, 2, 1 };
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
        return "填满手牌\n消耗" + dayCost[star] + "天。";
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        // 文字飘花
        var textPara = new ModifyValuePara("灵感爆发挡不住。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -dayCost[star]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        DropToCemetery();
        // Posted last, after this card's own DROP_CEMETERY notification, with no parameter.
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.FILL_ALL_CARD, this, null);
    }

    /// <summary>
    /// 卡片第二个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public override string GetBtnTwoDesc()
    {
        if (CheckClickable(1))
            return "升级 \n消耗1天。\n下一级，消耗" + dayCost[star + 1] + "天。";
        else
            return "已升级至最大等级！";
    }

    /// <summary>
    /// 卡片第二个按钮点击回调方法
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();
        starGo[star].SetActive(true);
        // Increments the field directly, skipping the Star setter's maxStar check; the icon for
        // the new level is lit on the line before.
        ++star;
        // 文字飘花

        var textPara = new ModifyValuePara("升级了卡片。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        StartCoroutine(WaitDropToCemetery());
    }

    /// <summary>
    /// 检查按钮使用条件
    /// </summary>
    /// <param name="buttonIndex">按钮下标</param>
    /// <returns></returns>
    public override bool CheckClickable(int buttonIndex)
    {
        // Only the upgrade button (index 1) is gated, by star being below maxStar.
        if (buttonIndex == 1)//按钮2
        {
            if (maxStar <= star)
                return false;
            return true;
        }
        return true;
    }
}
