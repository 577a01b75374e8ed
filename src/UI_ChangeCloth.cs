/*
 * A dress-up popup with two paged views, one for clothes and one for pants. Pressing the button
 * hides it and reveals the change panel. Each page change stores its index and calls CheckResult,
 * which shows one emo face; dragging either view hides the faces. When clothes match clothIndex
 * and pants match pantsIndex, both views are disabled and the player's single state is cleared on
 * HorizontalGroupManager. The popup then closes after finishStayTime, and isFinish makes any later
 * page change ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChangeCloth : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("衣服通关索引")]
    public int clothIndex;
    [Header("裤子通关索引")]
    public int pantsIndex;

    private Transform tranRoot;

    private Transform tranChange;
    private Transform tranEmo;
    private Button btnChange;
    private PageView clothView;
    private PageView pantsView;
    /// <summary>
    /// Emo faces in order, where list index 0 is the child named "1".
    /// </summary>
    private List<GameObject> lstEmo;

    private int nCurClothIndex;
    private int nCurPantsIndex;
    private bool isFinish;

    void Start()
    {
        uiName = "ChangeClothPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        if (isClosed) return;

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
            if (null == tranRoot) { Debug.LogError("UI_ChangeCloth init fail, the root is not found!"); return; }

            nCurClothIndex = 0;
            nCurPantsIndex = 0;
            isFinish = false;

            tranRoot = this.transform;

            tranChange = tranRoot.Find("change");
            btnChange = tranRoot.Find("btn").GetComponent<Button>();
            btnChange.onClick.AddListener(OnClickBtn);

            clothView = tranChange.Find("ScrollView1").GetComponent<PageView>();
            pantsView = tranChange.Find("ScrollView2").GetComponent<PageView>();
            clothView.onPageChanged = OnChangeCloth;
            pantsView.onPageChanged = OnChangePants;
            clothView.onDragBegin = OnBeginChange;
            pantsView.onDragBegin = OnBeginChange;

            tranEmo = tranRoot.Find("change/emo");
            lstEmo = new List<GameObject>();
            // Children are looked up by the names "1" to childCount. If a name is missing, Find
            // returns null and .gameObject throws, which Init's catch only logs.
            for (int i = 1; i <= tranEmo.childCount; ++i)
            {
                lstEmo.Add(tranEmo.Find(i.ToString()).gameObject);
            }

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnClickBtn()
    {
        btnChange.gameObject.SetActive(false);
        tranChange.gameObject.SetActive(true);
    }

    private void OnChangeCloth(int nIndex)
    {
        if (isFinish) return;
        nCurClothIndex = nIndex;
        CheckResult();
    }

    private void OnBeginChange()
    {
        tranEmo.gameObject.SetActive(false);
    }

    private void OnChangePants(int nIndex)
    {
        if (isFinish) return;
        nCurPantsIndex = nIndex;
        CheckResult();
    }

    private void CheckResult()
    {
        // The winning pair is tested first, so it takes precedence even when clothIndex equals
        // pantsIndex. Otherwise, for example, pages 1 and 1 show face 3, pages 2 and 3 show face
        // 1, and pages 0 and 2 show face 2.
        if(nCurClothIndex == clothIndex && nCurPantsIndex == pantsIndex)
        {
            ShowEmo(0);
            isFinish = true;

            clothView.SetDisable();
            pantsView.SetDisable();

            // Passes false here, clearing the single state once the outfit is solved.
            HorizontalGroupManager.instance.SetPlayerSingleState(false);

            StartCoroutine(WaitForCloseUI());
        }
        else if(nCurClothIndex == nCurPantsIndex)
        {
            ShowEmo(3);
        }
        else if(nCurClothIndex == 2 && nCurPantsIndex == 3)
        {
            ShowEmo(1);
        }
        else
        {
            ShowEmo(2);
        }
    }

    /// <summary>
    /// Activates only the child at nIndex and deactivates the rest. An out-of-range index leaves
    /// every face hidden but still shows the parent.
    /// </summary>
    private void ShowEmo(int nIndex)
    {
        for (int i = 0; i < lstEmo.Count; ++i)
        {
            lstEmo[i].SetActive(i == nIndex);
        }
        tranEmo.gameObject.SetActive(true);
    }

    private IEnumerator WaitForCloseUI()
    {
        yield return new WaitForSeconds(finishStayTime);

        Close();
    }
}
