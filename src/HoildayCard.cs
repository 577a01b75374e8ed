/*
 * Card whose first action adds addHeart mood and spends costDay days, scaled down by star level,
 * before dropping to the cemetery, and whose second action upgrades the star for one day. Effects
 * travel as MODIFY_VALUE notifications through WorkEventManager, and CheckClickable blocks
 * upgrading at maxStar.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoildayCard : WorkCard
{
    /// <summary>
    /// 星级关系
    /// </summary>
    public List<float> mulRatio;

    /// <summary>
    /// 增加的心情值
    /// </summary>
    public float addHeart;

    /// <summary>
    /// 调休需要的代价
    /// </summary>
    public int costDay;

    public HoildayCard()
    {
        // Days per use are 4, 3.2 and 2.4 for stars 0 to 2; the list is read at star+1 in the
        // upgrade preview, so it must cover every star up to maxStar.
        mulRatio = new List<float>() { 1, 0.8f, 0.6f };
        addHeart = 10f;
        costDay = 4;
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
        // The text truncates the day cost, so 3.2 shows as 3, while ButtonOneClicked posts the
        // unrounded -3.2.
        return "调休 \n消耗" + (int)(costDay * mulRatio[star]) + "天。\n填满所有心情。";
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public override void ButtonOneClicked()
    {
        base.ButtonOneClicked();
        var addHeartPara = new ModifyValuePara(Work_Value_Type.Heart, addHeart);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, addHeartPara);
        // 文字飘花
        var textPara = new ModifyValuePara("完全不用去想工作的事情，真好。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -costDay * mulRatio[star]);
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
            return "升级 \n消耗1天。\n下一级，消耗" + (int)(costDay * mulRatio[star + 1]) + "天。";
        else
            return "已升级至最大等级！";
    }

    /// <summary>
    /// 卡片第二个按钮点击回调方法
    /// </summary>
    public override void ButtonTwoClicked()
    {
        base.ButtonTwoClicked();
        // Lights the icon for the level being gained before the increment; the Star setter then
        // relights icons 0 to star-1.
        starGo[star].SetActive(true);
        ++Star;
        // 文字飘花
        var textPara = new ModifyValuePara("升级了卡片。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        var subDayPara = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subDayPara);
        // Dropping waits 0.2 s in a coroutine rather than happening at once as in
        // ButtonOneClicked.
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
