/*
 * Three-choice card whose CommonBtnClick posts a ResetDay and a ResetHeartMax value from the pair
 * matching the chosen index, reports the choice with the current scene ID to SolvoRioManager and
 * UMengSDKManager, and then hands off to the base handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HrCard : WorkShowOnce
{
    /// <summary>
    /// Each numbered pair is posted together for one choice; these are serialized fields with no
    /// constructor default.
    /// </summary>
    public int resetDay1;
    public int resetHeartMax1;

    public int resetDay2;
    public int resetHeartMax2;


    public int resetDay3;
    public int resetHeartMax3;

    public HrCard() : base()
    {
    }

    public override void CommonBtnClick(int index)
    {
        // Index 1 and 2 pick their own pairs; any other value, 3 or not, falls through to the
        // third pair.
        if (index == 1)
        {
            var resetDayPara = new ModifyValuePara(Work_Value_Type.ResetDay, resetDay1);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, resetDayPara);
            var resetHeartPara = new ModifyValuePara(Work_Value_Type.ResetHeartMax, resetHeartMax1);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, resetHeartPara);

        }
        else if (index == 2)
        {
            var resetDayPara = new ModifyValuePara(Work_Value_Type.ResetDay, resetDay2);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, resetDayPara);
            var resetHeartPara = new ModifyValuePara(Work_Value_Type.ResetHeartMax, resetHeartMax2);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, resetHeartPara);
        }
        else
        {
            var resetDayPara = new ModifyValuePara(Work_Value_Type.ResetDay, resetDay3);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, resetDayPara);
            var resetHeartPara = new ModifyValuePara(Work_Value_Type.ResetHeartMax, resetHeartMax3);
            WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, resetHeartPara);
        }

        // Reporting runs after both value notifications and before base.CommonBtnClick.
        SolvoRioManager.AddLevelChooseDifficulty(SingletonForMono<GameScene>.Instance.sceneID, index);
        UMengSDKManager.AddLevelChooseDifficulty(SingletonForMono<GameScene>.Instance.sceneID, index);
        base.CommonBtnClick(index);
    }
}
