using System;
using UnityEngine;

/// <summary>
/// Registers for time-pass events; dismissTime is never read by the code shown.
/// </summary>
public class ExcitedCard : WorkCard {

    int dismissTime = 5;

    public ExcitedCard() {}

	// Use this for initialization
	void Start ()
    { 
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.UPDATE_TIME_PASS, this);
   }

    // Update is called once per frame
    void Update ()
	{	
    }

    //事件
    public virtual void OnEvent( WORK_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        if(eventType == WORK_EVENT_TYPE.UPDATE_TIME_PASS)
        {
          
        }
    }
}
