/*
 * Card whose first action adds mood equal to addHeart times a star multiplier and spends one day
 * before dropping to the cemetery; the second upgrades the star for one day. Effects are
 * MODIFY_VALUE notifications through WorkEventManager, and CheckClickable stops upgrades at
 * maxStar.
 */
using System.Collections.Generic;
using UnityEngine;

public class Moyu : WorkCard
{
    /// <summary>
    /// 星级关系
    /// </summary>
    private readonly List<float> mulRatio;

    /// <summary>
    /// 增加的心情值
    /// </summary>
    public float addHeart;

    public Moyu()
    {
        // Multipliers are 3, 3.5 and 4 for stars 0 to 2; addHeart has no constructor default and
        // comes from serialization, e.g. addHeart 2 gives 6, 7 and 8 mood.
        mulRatio = new List<float>() { 3, 3.5f, 4 };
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
        // Shows the float product as is, while the upgrade preview casts to int: addHeart 1 at
        // star 1 shows 3.5 here but 3 in the preview.
        return "摸鱼 \n消耗1天，增加" + (addHeart * mulRatio[star]) + "心情。";
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        var addHeartPara = new ModifyValuePara(Work_Value_Type.Heart, addHeart * mulRatio[star]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, addHeartPara);
        // 文字飘花
        var textPara = new ModifyValuePara("摸鱼摸得很舒服。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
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
            return "升级 \n消耗1天。\n下一级，增加" + (int)(addHeart * mulRatio[star + 1]) + "心情。";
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
        // Direct field increment that bypasses the Star setter; the new level's icon is lit just
        // before.
        ++star;
        // 文字飘花
        var textPara = new ModifyValuePara("升级了卡片。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        // The drop happens 0.2 s later through the coroutine.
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
            if (maxStar <= star)
                return false;
            return true;
        }
        return true;
    }
}
