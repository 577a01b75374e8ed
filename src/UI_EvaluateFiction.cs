/*
 * Walks the player through a search in four groups. Tapping the bar in group1 opens group2, where
 * each key tap types one more character of searchText. Once the text is complete, the search
 * button opens the results in group3. Scrolling the results to the bottom slides the list and the
 * image up. Tapping the book opens group4 and closes the panel after finishStayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 评价虚构UI
/// </summary>
public class UI_EvaluateFiction : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    /// <summary>
    /// Typed one character per key tap; its length sets how many taps are needed before search is
    /// allowed.
    /// </summary>
    [Header("搜索栏显示文本")]
    public string searchText;
    private Transform tranRoot;
    //搜索栏父节点
    private Transform tranGroup1;
    //搜索栏
    private Button btnSearchBar;
    //搜索父节点
    private Transform tranGroup2;
    //搜索文本
    private Text txtSearch;
    //搜索按钮
    private Button btnSearch;
    //第一个按键
    private Button btnKey1;
    //第二个按键
    private Button btnKey2;
    //第三个按键
    private Button btnKey3;
    //搜索文本按键点击次数
    private int nKeyClickNum;
    //是否允许点击搜索按钮
    private bool isCanClickSearch;
    //搜索结果父节点
    private Transform tranGroup3;
    //搜索结果滚动视图
    private ScrollRect srSearch;
    //搜索结果的图片
    private Transform tranImg;
    //搜索结果的小说按钮
    private Button btnBook;
    //搜索结果对应弹窗父节点
    private Transform tranGroup4;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "EvaluateFictionPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        if (isClosed)
        {
            return;
        }
        base.Close();
        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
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
                Debug.LogError("UI_EvaluateFiction init fail, the root is not found!");
                return;
            }
            //搜索栏父节点
            tranGroup1 = tranRoot.Find("group1");
            btnSearchBar = tranGroup1.Find("btn").GetComponent<Button>();
            btnSearchBar.onClick.AddListener(OnClickBtnSearchBar);
            // The counter and the search gate reset on every Init, so a panel shown again must be
            // typed again.
            nKeyClickNum = 0;
            isCanClickSearch = false;
            //搜索父节点
            tranGroup2 = tranRoot.Find("group2");
            txtSearch = tranGroup2.Find("txt").GetComponent<Text>();
            btnSearch = tranGroup2.Find("btnsearch").GetComponent<Button>();
            btnSearch.onClick.AddListener(OnClickBtnSearch);
            btnKey1 = tranGroup2.Find("btnkey1").GetComponent<Button>();
            btnKey1.onClick.AddListener(OnClickBtnKey);
            btnKey2 = tranGroup2.Find("btnkey2").GetComponent<Button>();
            btnKey2.onClick.AddListener(OnClickBtnKey);
            btnKey3 = tranGroup2.Find("btnkey3").GetComponent<Button>();
            btnKey3.onClick.AddListener(OnClickBtnKey);

            //搜索结果父节点
            tranGroup3 = tranRoot.Find("group3");
            srSearch = tranGroup3.Find("ScrollView").GetComponent<ScrollRect>();
            srSearch.onValueChanged.AddListener(OnScrollViewValueChange);
            tranImg = tranGroup3.Find("img");
            btnBook = tranImg.Find("btn").GetComponent<Button>();
            btnBook.onClick.AddListener(OnClickBtnBook);
            //搜索结果对应弹窗父节点
            tranGroup4 = tranRoot.Find("group4");
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickBtnSearchBar()
    {
        tranGroup1.gameObject.SetActive(false);
        tranGroup2.gameObject.SetActive(true);
    }

    private void OnClickBtnSearch()
    {
        // Ignored until a key tap has found the text already complete.
        if (!isCanClickSearch)
        {
            return;
        }
        tranGroup2.gameObject.SetActive(false);
        tranGroup3.gameObject.SetActive(true);
        // A value of 1 puts the results list at its top.
        srSearch.verticalNormalizedPosition = 1;
    }

    private void OnClickBtnKey()
    {
        // Example: with a three-character searchText, taps one to three show one, two and three
        // characters, and the fourth tap enables search. An empty searchText enables search on the
        // first tap. All three keys share this handler, so it does not matter which key is
        // pressed.
        if (nKeyClickNum < searchText.Length)
        {
            nKeyClickNum++;
            txtSearch.text = searchText.Substring(0, nKeyClickNum);
        }
        else
        {
            //搜索栏打出文本后才允许点击搜索按钮
            isCanClickSearch = true;
            txtSearch.text = searchText;
        }
    }

    private void OnScrollViewValueChange(Vector2 v2Pos)
    {
        // A y of 0 is the bottom of the scroll range. Each callback there starts a 2-second linear
        // move of the scroll view to local y 250 and of the image to local y 50.
        if (float.Epsilon >= Mathf.Abs(v2Pos.y))
        {
            srSearch.transform.DOLocalMoveY(250, 2f).SetEase(Ease.Linear);
            tranImg.DOLocalMoveY(50, 2f).SetEase(Ease.Linear);
        }
    }

    private void OnClickBtnBook()
    {
        tranGroup3.gameObject.SetActive(false);
        tranGroup4.gameObject.SetActive(true);
        // group4 stays up for finishStayTime; Close ignores a call made after the panel has
        // already closed.
        StartCoroutine(WaitForClose());
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
