/*
 * A card that, when clicked, posts a CHECK request for Process with the value 100 and hands over
 * Use as the callback. Use posts the Process and Quality changes, then passes one day and calls
 * SubHeart.
 */
using UnityEngine;

public class WriteCard :BaseCreateCard
{
    public int addProcess;
    public int addQuality;
    // Use this for initialization
    public override void Start()
    {
        base.Start();

    }

    public override void BtnClicked()
    {
        Check();
    }
    private void Check()
    {
        // Nothing changes here; the value edits happen when Use runs.
        CheckValuePara para = new CheckValuePara(Create_Value_Type.Process, 100, Use);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.CHECK, this, para);

    }

    public override void Use()
    {
        print("use");
        CModifyValuePara para = new CModifyValuePara(Create_Value_Type.Process, addProcess);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
        CModifyValuePara para2 = new CModifyValuePara(Create_Value_Type.Quality, addQuality);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, para2);

        PassDay(1);
        SubHeart();
    }
}
