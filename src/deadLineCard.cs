/*
 * Implements a deadline work card. The first button posts three MODIFY_VALUE notifications (a
 * heart loss, a KPI gain and a log line) and then drops the card to the cemetery. The second
 * button spends one day to raise star, which scales the heart loss through mulRatio. star indexes
 * mulRatio, and the upgrade text reads star + 1, so maxStar must not exceed 2 for the three
 * ratios.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeadLineCard : WorkCard {
    public float addKpi = 10;
    public float subHeart = -10;
    /// <summary>
    /// The heart loss is multiplied by the ratio at the current star: 1, then 0.8, then 0.7.
    /// </summary>
    readonly List<float> mulRatio = new List<float> {1, 0.8f, 0.7f};

    protected override void Start() {
        base.Start();
    }

    //button1
    public override string GetBtnOneDesc() {
        // Negating the negative subHeart gives a positive number to display; at star 0 it reads
        // 10.
        return ("死线到来的生产力\n不消耗天数，" + "降低" +(-subHeart * mulRatio[star]).ToString() + "心情。\n产生"  + addKpi + " KPI。");
    }

    public override void ButtonOneClicked() {
        base.ButtonOneClicked();

        // Example: at star 1 the heart changes by -10 × 0.8 = -8, while the KPI gain stays 10 at
        // every star.
        ModifyValuePara para2 = new ModifyValuePara(Work_Value_Type.Heart, subHeart * mulRatio[star]);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, para2);
        ModifyValuePara para = new ModifyValuePara(Work_Value_Type.Kpi, addKpi);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, para);
        ModifyValuePara para3 = new ModifyValuePara("拼命工作了。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, para3);

        DropToCemetery();    //退回
    }

    //button2
    public override string GetBtnTwoDesc() {
        if (CheckClickable(1))
            return ("升级 \n消耗1天。\n下一级，消耗心情降低至" + ((int)(-subHeart * mulRatio[star + 1])).ToString() + "。");
        else
            return ("已升级至最大等级！");
    }

    public override void ButtonTwoClicked() {
        base.ButtonTwoClicked();

        // The star icon is lit at the old index before incrementing, so the first upgrade lights
        // starGo[0].
        starGo[star].SetActive(true);
        star++;

        ModifyValuePara para = new ModifyValuePara("升级了卡片。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, para);
        ModifyValuePara para2 = new ModifyValuePara(Work_Value_Type.Day, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, para2);

        StartCoroutine(WaitDropToCemetery());
    }

    /// <summary>
    /// Only button index 1, the upgrade, is limited, and only by maxStar; every other button is
    /// always clickable.
    /// </summary>
    public override bool CheckClickable(int buttonIndex) {
        if (buttonIndex == 1) {
            if (star >= maxStar) {
                return (false);
            } else {
                return (true);
            }
        } else {
            return (true);
        }
    }
}
