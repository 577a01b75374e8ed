/*
 * Runs a poster-ordering puzzle: posterNumber children of the scroll content are shuffled into
 * random slots, and the player moves a selection cursor with the left and right buttons. After
 * Choose, each move swaps the chosen poster with its neighbour instead of moving the highlight;
 * Cancel returns to plain cursor movement. dicPoster maps each slot to the poster in it, and each
 * PosterItem keeps its original id and current index, so the puzzle is solved when every id equals
 * its index. Update counts perfectTime down, and whether it is still non-negative at the win
 * decides the perfect icon and the result passed to onGameover.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SortPoster : MiniGameBase
{
    [Header("海报分块个数")]
    public int posterNumber;
    [Header("完美过关时间")]
    public float perfectTime;
    [Header("倒计时显示")]
    public Text leftTimeTips;
    [Header("完美过关显示")]
    public GameObject perfectIcon;

    /// <summary>
    /// Slot under the cursor, from 0 to posterNumber - 1; the left and right handlers refuse to
    /// move past either end.
    /// </summary>
    private int nSelect;
    /// <summary>
    /// True between Choose and Cancel; in that state, moves swap posters instead of moving the
    /// highlight.
    /// </summary>
    private bool isChoosing;
    private Transform tranRoot;
    private Transform tranContent;
    private Button btnChoose;
    private Button btnCancel;
    private List<PosterItem> lstPoster;
    /// <summary>
    /// Maps a slot index to the poster currently in it; kept in step with each poster's index
    /// property.
    /// </summary>
    private Dictionary<int, PosterItem> dicPoster;

    private void Update()
    {
        if (isEnd)
        {
            return;
        }

        UpdatePerfectTime();
    }

    public override void OnInit()
    {
        base.OnInit();

        // Order matters: the posters must exist before shuffling, and RandomIndex fills dicPoster
        // before SetDefaultSelect reads slot 0.
        InitView();
        RandomIndex();
        SetDefaultSelect();
    }

    public override void OnStart()
    {
        base.OnStart();

        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(true);
        }
    }

    public override void OnDispose()
    {
        base.OnDispose();

        if (null != lstPoster)
        {
            lstPoster.Clear();
            lstPoster = null;
        }

        if (null != dicPoster)
        {
            dicPoster.Clear();
            dicPoster = null;
        }

        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitView()
    {
        tranRoot = transform;
        tranContent = tranRoot.Find("ScrollView/Viewport/Content");
        tranRoot.Find("btnleft").GetComponent<Button>().onClick.AddListener(OnClickBtnLeft);
        tranRoot.Find("btnright").GetComponent<Button>().onClick.AddListener(OnClickBtnRight);
        btnChoose = tranRoot.Find("btnchoose").GetComponent<Button>();
        btnChoose.onClick.AddListener(OnClickBtnChoose);
        btnCancel = tranRoot.Find("btncancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(OnClickBtnCancel);

        lstPoster = new List<PosterItem>();
        dicPoster = new Dictionary<int, PosterItem>();

        for (int i = 0; i < posterNumber; ++i)
        {
            // Poster ids follow the child names item1 to itemN, which is the solved order.
            Transform tranItem = tranContent.Find("item" + (i + 1));
            PosterItem item = new PosterItem(tranItem, i);
            lstPoster.Add(item);
        }
    }

    /// <summary>
    /// 随机坐标
    /// </summary>
    private void RandomIndex()
    {
        List<int> lstIndex = new List<int>();

        for (int i = 0; i < posterNumber; ++i)
        {
            lstIndex.Add(i);
        }

        int j = 0;

        // Draws slots without replacement, so each slot gets exactly one poster. For example, with
        // 3 posters drawing 2, 0, 1, poster 0 goes to slot 2, poster 1 to slot 0 and poster 2 to
        // slot 1.
        while (0 < lstIndex.Count)
        {
            int n = Random.Range(0, lstIndex.Count);
            lstPoster[j].index = lstIndex[n];
            dicPoster[lstIndex[n]] = lstPoster[j];
            ++j;
            lstIndex.RemoveAt(n);
        }

        // Applies each poster's slot as its sibling index, so the layout shows the shuffled order.
        for (int i = posterNumber - 1; i >= 0; --i)
        {
            dicPoster[i].SetSiblingIndex();
        }
    }

    /// <summary>
    /// 设置默认选中海报
    /// </summary>
    private void SetDefaultSelect()
    {
        nSelect = 0;
        dicPoster[nSelect].ResetSelect(true);
    }

    /// <summary>
    /// 向左按钮点击
    /// </summary>
    private void OnClickBtnLeft()
    {
        // isEnd is not tested here; RefreshPosterPosition and CheckSuccess both return early once
        // the game has ended.
        if (0 >= nSelect)
        {
            return;
        }

        RefreshPosterPosition(true);
        CheckSuccess();
    }

    /// <summary>
    /// 选择按钮点击
    /// </summary>
    private void OnClickBtnChoose()
    {
        if (isEnd)
        {
            return;
        }

        isChoosing = true;
        // Marks the poster under the cursor as chosen and swaps which of the two buttons is
        // visible.
        dicPoster[nSelect].ResetChoose(isChoosing);

        if (null != btnChoose)
        {
            btnChoose.gameObject.SetActive(false);
        }

        if (null != btnCancel)
        {
            btnCancel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 取消按钮点击
    /// </summary>
    private void OnClickBtnCancel()
    {
        if (isEnd)
        {
            return;
        }

        isChoosing = false;
        dicPoster[nSelect].ResetChoose(isChoosing);

        if (null != btnChoose)
        {
            btnChoose.gameObject.SetActive(true);
        }

        if (null != btnCancel)
        {
            btnCancel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 向右按钮点击
    /// </summary>
    private void OnClickBtnRight()
    {
        if (posterNumber - 1 <= nSelect)
        {
            return;
        }

        RefreshPosterPosition(false);
        CheckSuccess();
    }

    /// <summary>
    /// 刷新海报坐标顺序
    /// </summary>
    /// <param name="isLeft"></param>
    private void RefreshPosterPosition(bool isLeft)
    {
        if (isEnd)
        {
            return;
        }

        int nPreSelect = nSelect;

        if (isLeft)
        {
            --nSelect;
        }
        else
        {
            ++nSelect;
        }

        // Swaps the two adjacent slots in dicPoster and rewrites both indices. Because the slots
        // are neighbours, moving the chosen poster's sibling index by one also shifts the other
        // poster into the freed place. The chosen poster keeps its select and choose marks, so the
        // highlight travels with it.
        if (isChoosing)
        {
            PosterItem preItem = dicPoster[nPreSelect];
            dicPoster[nPreSelect] = dicPoster[nSelect];
            dicPoster[nSelect] = preItem;
            dicPoster[nPreSelect].index = nPreSelect;
            dicPoster[nSelect].index = nSelect;
            dicPoster[nSelect].SetSiblingIndex();
        }
        else
        {
            // Without choosing, only the highlight moves.
            dicPoster[nPreSelect].ResetSelect(false);
            dicPoster[nSelect].ResetSelect(true);
        }
    }

    /// <summary>
    /// 检查是否过关
    /// </summary>
    private void CheckSuccess()
    {
        if (isEnd)
        {
            return;
        }

        if (CheckPosterIndex())
        {
            isEnd = true;
            // Perfect when the countdown has not gone below zero.
            perfectIcon.SetActive(0 <= perfectTime);
            StartCoroutine(GameFinish());
        }
    }

    private IEnumerator GameFinish()
    {
        yield return new WaitForSeconds(delayFinishTime);

        if (null != onGameover)
        {
            onGameover(0 <= perfectTime);
        }
    }

    /// <summary>
    /// 检查坐标是否一致
    /// </summary>
    private bool CheckPosterIndex()
    {
        foreach (var kv in dicPoster)
        {
            if (!kv.Value.IsValid())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 刷新剩余时间
    /// </summary>
    private void UpdatePerfectTime()
    {
        // Once perfectTime is below zero this returns early, so the display and the check below
        // stop after the countdown passes zero.
        if (0 > perfectTime || null == leftTimeTips)
        {
            return;
        }

        perfectTime -= Time.deltaTime;
        // The shown time has a floor of 0 and is formatted with one decimal, such as 12.3.
        float fLeft = 0 <= perfectTime ? perfectTime : 0;
        leftTimeTips.text = fLeft.ToString("f1");

        if (Mathf.Abs(fLeft) < float.Epsilon)
        {
            DOTweenAnimation doAnimation = leftTimeTips.GetComponent<DOTweenAnimation>();
            doAnimation.DOPlayById("1");
        }
    }

    /// <summary>
    /// 海报
    /// </summary>
    public class PosterItem
    {
        /// <summary>
        /// Current slot; it differs from id until the poster is back in its solved place.
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// Solved slot, fixed at construction.
        /// </summary>
        private int id;
        private bool isSelect;
        private bool isChoose;
        private Transform item;
        private Transform tranSelect;
        private Transform tranChoose;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tranItem"></param>
        /// <param name="nID"></param>
        public PosterItem(Transform tranItem, int nID)
        {
            if (null == tranItem)
            {
                return;
            }

            item = tranItem;
            tranSelect = item.Find("select");
            tranChoose = item.Find("choose");

            id = nID;
            index = nID;
            isSelect = false;
            isChoose = false;
        }

        /// <summary>
        /// 设置物品下标
        /// </summary>
        public void SetSiblingIndex()
        {
            if (null != item)
            {
                // Moves the poster's transform to its slot in the content's child order.
                item.SetSiblingIndex(index);
            }
        }

        /// <summary>
        /// 坐标是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            return id == index;
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        /// <param name="value"></param>
        public void ResetSelect(bool value)
        {
            isSelect = value;

            if (null != tranSelect)
            {
                tranSelect.gameObject.SetActive(isSelect);
            }
        }

        /// <summary>
        /// 设置选择状态
        /// </summary>
        /// <param name="value"></param>
        public void ResetChoose(bool value)
        {
            isChoose = value;

            if (null != tranChoose)
            {
                tranChoose.gameObject.SetActive(isChoose);
            }
        }
    }
}
