/*
 * A WorkShowOnce variant that, before the shared effects, raises both HeartMax and Heart by the
 * int amount tied to the pressed button. Any index other than 1 or 2 uses addHeart3.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小姐姐
/// </summary>
public class XiaojiejieInitCard : WorkShowOnce
{
    public int addHeart1;
    public int addHeart2;
    public int addHeart3;

    public override void CommonBtnClick(int index)
    {
        //添加耐心
        if (index == 1)
        {
            // HeartMax is posted before Heart for each button.
            ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.HeartMax, addHeart1);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
            ModifyValuePara modifyValuePara2 = new ModifyValuePara(Work_Value_Type.Heart, addHeart1);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara2);
        }
        else if (index == 2)
        {
            ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.HeartMax, addHeart2);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
            ModifyValuePara modifyValuePara2 = new ModifyValuePara(Work_Value_Type.Heart, addHeart2);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara2);
        }
        else
        {
            ModifyValuePara modifyValuePara = new ModifyValuePara(Work_Value_Type.HeartMax, addHeart3);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara);
            ModifyValuePara modifyValuePara2 = new ModifyValuePara(Work_Value_Type.Heart, addHeart3);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, modifyValuePara2);
        }

        // The base then posts its own HeartMax change from addHeartMax1 to addHeartMax3, so a
        // button with both fields set raises HeartMax twice; example: addHeart1 2 and addHeartMax1
        // 3 add 5 to HeartMax and 2 to Heart.
        base.CommonBtnClick(index);
    }

}
