/*
 * Card whose first action posts a star-scaled KPI gain, a fixed mood loss and one spent day, then
 * drops the card to the cemetery, and whose second action raises the star level for one day. Every
 * effect is a ModifyValuePara sent as a MODIFY_VALUE notification through WorkEventManager, and
 * the description methods read the same fields so the text matches what is posted.
 */
using System.Collections.Generic;
using UnityEngine;

public class HardWordCard : WorkCard
{
    /// <summary>
    /// 增加(KPI)
    /// </summary>
    public float addKpi;
    /// <summary>
    /// 扣除(心情)
    /// </summary>
    public float subHeart;

    /// <summary>
    /// 星级倍率
    /// </summary>
    private readonly List<float> mulRatio;

    /// <summary>
    /// 构造方法
    /// </summary>
    public HardWordCard()
    {
        addKpi = 4;
        subHeart = -2;
        // Read at star and, in the upgrade preview, at star+1, so it needs maxStar+1 entries; KPI
        // per use is 4, 5, 6, 8, 10 for stars 0 to 4.
        mulRatio = new List<float> { 1, 1.25f, 1.5f, 2, 2.5f };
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
        // subHeart -2 is cast and made positive, so the text shows 2; the KPI figure is truncated
        // here, while ButtonOneClicked posts the unrounded product.
        return "努力工作\n消耗1天，降低" + Mathf.Abs((int)subHeart) + "心情。\n增加" + (int)(addKpi * mulRatio[star]) + " KPI。";
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        var addKpiPara = new ModifyValuePara(Work_Value_Type.Kpi, addKpi * mulRatio[star]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, addKpiPara);
        var textPara = new ModifyValuePara("努力工作了。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subHeartPara = new ModifyValuePara(Work_Value_Type.Heart, subHeart);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subHeartPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        DropToCemetery();
    }

    /// <summary>
    /// 卡片第二个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public override string GetBtnTwoDesc()
    {
        if (CheckClickable(1))
            return "升级 \n消耗1天。\n下一级，增加" + (int)(addKpi * mulRatio[star + 1]) + " KPI。";
        else
            return "已升级至最大等级！";
    }

    /// <summary>
    /// 卡片第二个按钮点击回调方法
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();
        // The Star setter lights the starGo icons up to the new level, so no separate icon call is
        // made here.
        ++Star;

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
    public override bool CheckClickable(int buttonIndex)
    {
        if (buttonIndex == 1)//按钮2
        {
            // Only the upgrade button is limited: it turns off once star reaches maxStar.
            if (maxStar <= star)
                return false;
            return true;
        }
        return true;
    }
}
