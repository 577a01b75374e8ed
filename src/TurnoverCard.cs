/*
 * Runs a card-flipping game on a grid. OnInit collects the MGCard named "card{row}{col}" under
 * "cardgroup" for each cell and gives each one OnCardClick as its handler. A click turns over
 * every card whose type shares a flag bit with the clicked type. When all cards report isTurnback,
 * the game ends and, after delayFinishTime, calls onGameover with true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 翻牌游戏
/// </summary>
public class TurnoverCard : MiniGameBase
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

    //根节点
    private Transform       tranRoot;
    //卡牌列表
    private List<MGCard>    lstCard;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        
        lstCard = new List<MGCard>();
        tranRoot = transform;
        Transform tranCard = tranRoot.Find("cardgroup");
        for(int i=0; i<rowCount; i++)
        {
            for(int j=0; j<colCount; j++)
            {
                // Row and column numbers are joined with no separator, so row 1, column 2 is
                // "card12".
                MGCard mgCard = tranCard.Find("card" + (i + 1) + (j + 1)).GetComponent<MGCard>();
                mgCard.OnInit(OnCardClick);
                lstCard.Add(mgCard);
            }
        }
    }

    /// <summary>
    /// 开始处理
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        
        if (null != tranRoot)
            tranRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// 正在销毁
    /// </summary>
    public override void OnDispose()
    {
        base.OnDispose();

        if (null != lstCard)
            lstCard.Clear();

        if (null != tranRoot)
            tranRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 卡牌点击
    /// </summary>
    private void OnCardClick(MGCard.CardType cardType)
    {
        //标记游戏结束
        if (isEnd == true)
            return;
        //无卡牌列表
        if (null == lstCard)
            return;

        // Starts true and is cleared by any card that is not turned back after this click's flips.
        bool isFinish = true;
        for(int i=0; i<lstCard.Count; i++)
        {
            //翻牌操作
            if (0 < (lstCard[i].cardType & cardType))
                lstCard[i].Turnover();
            //不是处于反面状态
            if (lstCard[i].isTurnback == false)
                isFinish = false;            
        }
        
        //游戏结束
        if(true == isFinish)
        {
            //标记游戏结束
            isEnd = true;
            //通关动画
            StartCoroutine(GameFinish());
        }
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
            onGameover(true);
    }
}
