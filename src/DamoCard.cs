/*
 * A card whose click posts a Process check of 100, so Use runs only while the current part's
 * progress is under 100. Use passes a day and posts a quality change of mul.
 */
using UnityEngine;
using UnityEngine.Events;

public class DamoCard : BaseCreateCard
{
    public int mul = 2;

    public override void Start()
    {
        base.Start();
    }
    void Update()
    {

    }
    void Check()
    {
        var tmpPara = new CheckValuePara(Create_Value_Type.Process, 100, Use);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.CHECK, this, tmpPara);
    }


    public override void  Use()
    {
        PassDay(1);
        var tmpPara = new CModifyValuePara(Create_Value_Type.Quality, mul);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, tmpPara);
        SubHeart();
    }

    public override void BtnClicked()
    {
        Check();
    }
}
