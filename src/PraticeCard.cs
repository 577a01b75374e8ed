/*
 * A card whose button passes one day, posts a MODIFY_VALUE event that adds addWrite to the Write
 * value, and then calls SubHeart.
 */
using UnityEngine;

public class PraticeCard : BaseCreateCard
{
    public int addWrite;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void BtnClicked()
    {
        print("btn clicked");
        PassDay(1);
        CModifyValuePara para = new CModifyValuePara(Create_Value_Type.Write, addWrite);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
        SubHeart();
    }

}
