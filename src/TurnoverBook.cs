/*
 * Runs a memory-matching game on a grid of books. OnInit shuffles pairs of ids into the
 * "row{r}col{c}" slots under "backgroup", cloning the face named by each id from "fontgroup". The
 * first click shows a face. A second, different click shows its face for showTime, then hides both
 * if the ids match or turns both face down again. When the hidden pairs reach half the cells, the
 * game ends and shows the perfect icon if the countdown has not passed zero. After delayFinishTime
 * it reports that flag through onGameover. Update counts the timer down every frame until the game
 * ends.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 翻牌配对小游戏
/// </summary>
public class TurnoverBook : MiniGameBase
{
    /// <summary>
    /// 行数
    /// </summary>
    [Header("行数")]
    public int              rowCount;
    /// <summary>
    /// 列数
    /// </summary>
    [Header("列数")]
    public int              colCount;
    /// <summary>
    /// 显示时间
    /// </summary>
    [Header("翻牌显示时间")]
    public float            showTime;
    /// <summary>
    /// 倒计时时间
    /// </summary>
    [Header("完美过关时间")]
    public float            perfectTime;
    /// <summary>
    /// 倒计时显示
    /// </summary>
    [Header("倒计时显示")]
    public Text             leftTimeTips;
    /// <summary>
    /// 完美图标
    /// </summary>
    public GameObject       perfectIcon;

    //已成功
    private bool                        isSuccess;
    //当前选中的书本
    private int                         nSelectIndex;
    //无选择
    private static readonly int         chooseNone = -1;
    //已隐藏数量
    private int                         nHideCount;
    //是否显示结果中
    private bool                        isShowingStatus;
    //根节点
    private Transform                   tranRoot;
    //现有的书本
    private Dictionary<int, BookItem>   dicBack;
    //临时时间
    private float                       fTempTime;

    private void Update()
    {
        // isEnd comes from the base class and freezes the countdown once the game is over.
        if (true == isEnd)
            return;

        //倒计时
        perfectTime         -= Time.deltaTime;
        float fTime = (0f <= perfectTime ? perfectTime : 0f);
        // "f1" shows one decimal place, for example 12.3.
        leftTimeTips.text   = fTime.ToString("f1");
        //倒计时彻底结束
        if (Mathf.Abs(fTime) < float.Epsilon)
        {
            // This runs on every frame once the shown time reaches zero, until the game ends.
            DOTweenAnimation dotw = leftTimeTips.GetComponent<DOTweenAnimation>();
            dotw.DOPlayById("1");
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        isShowingStatus = false;
        nSelectIndex    = chooseNone;
        nHideCount      = 0;
        tranRoot        = transform;
        fTempTime       = 0f;
        Transform tranFonts = tranRoot.Find("fontgroup");
        Transform tranBacks = tranRoot.Find("backgroup");
        dicBack         = new Dictionary<int, BookItem>();

        //随机书本
        List<int> lstID = new List<int>();
        // A 3 by 4 grid gives 6 pairs, so ids 1 to 6 each appear twice in the pool.
        int nRandomCount = (rowCount * colCount) / 2;
        for(int i=1; i<=nRandomCount; i++)
        {
            lstID.Add(i);
            lstID.Add(i);
        }
        //生成书本
        for (int i = 0; i < rowCount; i++)
        {
            for (int j = 0; j < colCount; j++)
            {
                //位置
                Transform tranPos    = tranBacks.Find("row"+(i+1)+"col"+(j+1));
                //抽取ID
                int       nRandom    = UnityEngine.Random.Range(0, lstID.Count);
                int       nRandomID  = lstID[nRandom];
                //书本节点
                GameObject goBookSrc = tranFonts.Find(nRandomID + "").gameObject;
                GameObject goBook    = GameObject.Instantiate(goBookSrc, tranPos);
                //加入字典
                dicBack.Add(i * 10 + j, new BookItem(tranPos, goBook, i, j, nRandomID, OnClickBook));
                //删除编号
                lstID.RemoveAt(nRandom);
            }
        }
    }

    /// <summary>
    /// 开始处理
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        // tranRoot is only set by OnInit, so this does nothing before initialisation.
        if (null != tranRoot)
            tranRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// 正在销毁
    /// </summary>
    public override void OnDispose()
    {
        base.OnDispose();
        
        if (null != dicBack)
        {
            // Setting the dictionary to null makes OnClickBook ignore clicks that arrive after
            // disposal.
            dicBack.Clear();
            dicBack = null;
        }

        if (null != tranRoot)
            tranRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击书本
    /// </summary>
    private void OnClickBook(int nRow, int nCol)
    {
        //游戏成功
        if (isSuccess == true)
            return;
        //字典为空
        if (null == dicBack)
            return;
        //正在处理中
        if (true == isShowingStatus)
            return;

        //当前的选中编号
        int nSelect = nRow * 10 + nCol;
        //尚未选中
        if (chooseNone == nSelectIndex)
        {
            // The first pick is remembered and its face is shown; nothing is compared yet.
            nSelectIndex = nSelect;
            dicBack[nSelectIndex].ShowBook(true);
            return;
        }
        //点击了自己的书本
        if (nSelect == nSelectIndex)
        {
            //当前已指定
            return;
        }

        //选中当前书本
        dicBack[nSelect].ShowBook(true);
        //标记当前正在显示书本
        StartCoroutine(MarkShowBookItem(nSelect));
    }

    /// <summary>
    /// 标记当前选中的书本显示一定的时间
    /// </summary>
    private IEnumerator MarkShowBookItem(int newIndex)
    {
        //标记正在处理中
        isShowingStatus = true;

        //等待一定时间
        yield return new WaitForSeconds(showTime);

        //标记处理结束
        isShowingStatus = false;

        //判定编号
        if (dicBack[nSelectIndex].id == dicBack[newIndex].id)
        {
            //是同样的书
            dicBack[nSelectIndex].Hide();
            // Hiding the slots removes both books from play, so they take no further clicks.
            dicBack[newIndex].Hide();
            //增加已隐藏数量
            nHideCount++;
            //检测游戏是否结束
            CheckSuccess();
        }
        else
        {
            //是不同的书
            dicBack[nSelectIndex].ShowBack();
            // Different ids turn both books face down again.
            dicBack[newIndex].ShowBack();
        }
        //清空当前选中
        nSelectIndex = chooseNone;
    }

    /// <summary>
    /// 判定游戏是否结束
    /// </summary>
    private void CheckSuccess()
    {
        //游戏已结束
        if (isSuccess == true)
            return;
        //条件不满足
        if ((rowCount * colCount) / 2 > nHideCount)
            return;

        //标记游戏已完成
        isSuccess = true;
        //标记游戏完全结束
        isEnd = true;
        //判定是否完美过关
        perfectIcon.SetActive(perfectTime >= 0f);
        //开始完成动画
        StartCoroutine(GameFinish());
    }

    /// <summary>
    /// 完成游戏
    /// </summary>
    private IEnumerator GameFinish()
    {
        //等待动画播完
        yield return new WaitForSeconds(delayFinishTime);

        //过关
        if (null != onGameover)
            onGameover(perfectTime >= 0f);
    }
    
    /// <summary>
    /// 单个书本结构
    /// </summary>
    public class BookItem
    {
        //书本节点
        private Transform       root;
        //书本正面
        private GameObject      book;
        //行
        private int             row;
        //列
        private int             col;
        //是否已隐藏
        private bool            isHide;
        //触发的回调
        private Action<int, int> onClick;
        
        /// <summary>
        /// Places the face at its slot and subscribes to clicks on the slot, reporting its own row
        /// and column back to the game.
        /// </summary>
        public BookItem(Transform tranRoot, GameObject goBook, 
                        int nRow, int nCol, int nID, Action<int, int> callback)
        {
            // With no slot the item returns before any field is assigned, so it keeps default
            // values and has no click handler.
            if (null == tranRoot)
                return;

            root    = tranRoot;
            book    = goBook;
            row     = nRow;
            col     = nCol;
            id      = nID;
            isHide  = false;
            onClick = callback;
                        
            //初始化位置
            book.transform.position = root.position;
            //绑定点击
            UIEventListener.GetListener(root.gameObject).onPointerClick += OnClickItem;
        }

        /// <summary>
        /// 编号ID
        /// </summary>
        public int id
        {
            get;
            private set;
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            isHide = true;
            if (null != root)
                root.gameObject.SetActive(false);
        }

        /// <summary>
        /// 是否已隐藏
        /// </summary>
        public bool IsHide()
        {
            return isHide;
        }
        
        /// <summary>
        /// 显示背面
        /// </summary>
        public void ShowBack()
        {
            // Deactivating the face leaves only the slot visible.
            if (null != book)
                book.SetActive(false);
        }

        /// <summary>
        /// 显示正面
        /// </summary>
        public void ShowBook(bool isShow)
        {
            if (null != book)
                book.SetActive(isShow);
        }

        /// <summary>
        /// 点击item
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            // The callback receives row and column, which the game turns back into its dictionary
            // key.
            if (null != onClick)
                onClick(row, col);
        }
    }
}
