/*
 * Shows a panel with no interaction and closes it by itself: Init starts a timer, and after
 * finishStayTime Close destroys the root 0.1 s later.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_Roadblock : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    private Transform tranRoot = null;

    private void Start()
    {
        uiName = "RoadblockPopup";
        Show();
    }

    #region Method

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        base.Close();

        if (null != tranRoot)
        {
            GameObject.Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    private void Init()
    {
        try
        {
            if (null == tranRoot)
            {
                tranRoot = transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_Roadblock init fail, the root is not found!");
                return;
            }

            // This countdown is the panel's only behaviour, so finishStayTime alone sets how long
            // the panel stays visible.
            StartCoroutine(WaitForClose());

            tranRoot.gameObject.SetActive(true);
        }
        catch (Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        // Close runs here with no check on whether the panel was already closed.
        Close();
    }

    #endregion
}
