/*
 * A transition popup between groups. Init shows the icon button for
 * HorizontalGroupManager.curIndex and, if a "Mobile" object exists under the UI manager root,
 * loads the phone with that index's message. Clicking the icon hides it and either opens the
 * phone, whose onFinish leads to OnMobileFinish, or goes straight to the fade when there is no
 * phone. The changeEffect image tweens to black over 1 s; on completion the manager switches to
 * group curIndex + 1 and the image fades back to clear. The popup then closes after
 * finishStayTime.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChangeGroup : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    /// <summary>
    /// Phone messages keyed by the group manager's curIndex; only indices 0 and 1 have entries.
    /// </summary>
    private static readonly Dictionary<int, string> dicMobileContent = new Dictionary<int, string>
    {
        {0, "我准备出门了，你出发了吗？"},
        {1, "我也出门了，待会儿见~" },
    };

    private Transform tranRoot;
    private Transform tranEffect;
    private Button btnIcon;

    private NewMobileController ctrlMobile;

    void Start()
    {
        uiName = "ChangeGroupPopup";
        Show();
    }

    void Update()
    {

    }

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
            if (null == tranRoot) tranRoot = transform;
            if (null == tranRoot) { Debug.LogError("UI_ChangeGroup init fail, the root is not found!"); return; }

            Transform tran = UIManager.instance.root.Find("Mobile");
            if(null != tran)
            {
                ctrlMobile = tran.GetComponent<NewMobileController>();
                ctrlMobile.onFinish = OnMobileFinish;

                string strContent = string.Empty;
                // On a missing key TryGetValue sets strContent to null, so the empty-string
                // default does not survive. Any index other than 0 and 1 passes null to
                // RefreshShowContent.
                dicMobileContent.TryGetValue(HorizontalGroupManager.instance.curIndex, out strContent);
                ctrlMobile.RefreshShowContent(strContent);
            }

            // The button name is one-based; for example curIndex 0 selects "icon1".
            btnIcon = tranRoot.Find("icon" + (HorizontalGroupManager.instance.curIndex + 1).ToString()).GetComponent<Button>();
            btnIcon.gameObject.SetActive(true);
            btnIcon.onClick.AddListener(OnClickIcon);

            tranEffect = tranRoot.Find("changeEffect");

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnMobileFinish()
    {
        if(null != ctrlMobile)
        {
            ctrlMobile.gameObject.SetActive(false);
        }

        tranEffect.gameObject.SetActive(true);
        if (null != tranEffect)
        {
            tranEffect.GetComponent<Image>().DOColor(Color.black, 1f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
        }
    }

    private void OnClickIcon()
    {
        if(null != btnIcon)
        {
            btnIcon.gameObject.SetActive(false);
        }

        if (null != ctrlMobile)
        {
            ctrlMobile.gameObject.SetActive(true);
        }
        else
        {
            tranEffect.gameObject.SetActive(true);
            if (null != tranEffect)
            {
                tranEffect.GetComponent<Image>().DOColor(Color.black, 1f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
            }
        }
    }

    private void OnTweenComplete()
    {
        if(null != HorizontalGroupManager.instance)
        {
            // Runs when the image has reached full black, before the fade back begins.
            HorizontalGroupManager.instance.ChangeGroup(HorizontalGroupManager.instance.curIndex + 1);
        }

        if (null != tranEffect)
        {
            // No completion callback: the close wait starts right away, so the 1 s fade overlaps
            // finishStayTime, and destroying the root also removes this child image.
            tranEffect.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1f).SetEase(Ease.Linear);
        }

        StartCoroutine(WaitForClose());
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);

        Close();
    }
}
