/*
 * A card whose click passes one day, posts a Process change by the process field and calls
 * SubHeart, all without a CHECK round first.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 修改卡
/// </summary>
public class XiugaiCard : BaseCreateCard
{
    public int process;

    public override void Start()
    {
        base.Start();
    }

    public override void BtnClicked()
    {
        print("btn clicked");
        PassDay(1);
        CModifyValuePara para = new CModifyValuePara(Create_Value_Type.Process, process);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
        SubHeart();
    }

    public void Check()
    {
        // Sends 0 as the value and Use as the callback; BtnClicked does not go through this
        // method.
        CheckValuePara para = new CheckValuePara(Create_Value_Type.Process, 0, Use);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.CHECK, this, para);

    }

   
}
