/*
 * Card whose first action posts a star-scaled KPI gain, a fixed mood loss and one spent day, then
 * drops to the cemetery; the second upgrades the star for one day. Effects go out as MODIFY_VALUE
 * notifications through WorkEventManager, and the descriptions are built from the same fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightWork : WorkCard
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
    public NightWork()
    {
        addKpi = 3;
        subHeart = -4;
        // KPI per use is 3, 4.2, 5.1 and 5.7 for stars 0 to 3, displayed truncated as 3, 4, 5 and
        // 5; the preview reads star+1, so four entries cover a maxStar of 3.
        mulRatio = new List<float> { 1, 1.4f, 1.7f, 1.9f };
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
        // Negating subHeart -4 shows 4; the KPI text truncates while ButtonOneClicked posts the
        // unrounded product.
        return "加班工作\n消耗1天，降低" + (int)(-subHeart) + "心情。\n产生" + (int)(addKpi * mulRatio[star]) + " KPI。";
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        var addKpiPara = new ModifyValuePara(Work_Value_Type.Kpi, addKpi * mulRatio[star]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, addKpiPara);
        // 文字飘花
        var textPara = new ModifyValuePara("加班工作了。");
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
        starGo[star].SetActive(true);
        // Increments the field, not Star, so the setter's maxStar check and icon loop are skipped;
        // the new level's icon is lit on the line above.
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
        if (buttonIndex == 1)//按钮2
        {
            // Only the upgrade button is gated, turning off once star reaches maxStar.
            if (maxStar <= star)
                return false;
            return true;
        }
        return true;
    }
}
