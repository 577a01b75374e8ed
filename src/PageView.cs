/*
 * Turns a horizontal ScrollRect into a paged view. Start makes the content one viewport wide per
 * child and records each page's normalized scroll position. When a drag ends, the release position
 * is pushed further along the drag by sensitivity, clamped to 0 to 1 and snapped to the nearest
 * page, which onPageChanged reports. Update then eases the scroll to that page.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

//需要添加到scrollrect上
public class PageView :MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public enum EnumMoveTowards
    {
        Both=0,
        OnlyLeft=1,
        OnlyRight=2,
    }
    ScrollRect rect;                        //滑动组件
    public EnumMoveTowards moveTowards = EnumMoveTowards.Both;
    public RectTransform content;
    private float fTargetHorizontal = 0;    //目标位置
    private bool isDrag = false;            //是否正在拖拽
    private List<float> lstPosition = new List<float>();
    public float smooting = 4;              //滚动到下一页的速度系数，越大越快
    private int nCurPageIndex = -1;
    private float fStartTime = 0;
    private bool isStopMove = true;
    private float fStartDragHorizontal;     //开始拖拽时的起始位置
    private int nPageCount;
    public float sensitivity;               //灵敏度，该参数越大代表拖动相同的距离翻页越多

    public Action<int> onPageChanged;       //页面改变时的回调
    public Action onDragCompleted;          //拖动完成
    public Action onDragBegin;              //拖动开始

    void Start()
    {
        rect = transform.GetComponent<ScrollRect>();
        RectTransform rt = GetComponent<RectTransform>();
        //设置内部的大小
        nPageCount = content.transform.childCount;
        float fWidth = nPageCount * rt.rect.width;
        content.sizeDelta = new Vector2(fWidth, rt.rect.height);
        //每个页面的位置
        var span = content.rect.width - rt.rect.width;
        for (int i = 0; i < rect.content.transform.childCount; i++)
        {
            // For three pages 400 wide, the content is 1200, span is 800 and the positions are 0,
            // 0.5 and 1.
            lstPosition.Add(0 < span ? rt.rect.width * i /span : 0);   //只有一页时不可滚动,停在0
        }
    }

    void Update()
    {
        if (!isDrag && !isStopMove)
        {
            fStartTime += Time.deltaTime;
            // The factor grows with elapsed time; once it reaches 1, Lerp lands on the target, so
            // with smooting 4 the move ends after a quarter second.
            var scaleTime = fStartTime * smooting;
            rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, fTargetHorizontal, scaleTime);//插值运动
            if (scaleTime >= 1)
            {
                isStopMove = true;
            }
        }
    }

    /// <summary>
    /// Callbacks fire only on a change; the index starts at -1, so the first snap always reports,
    /// even page 0. Landing on the last page also fires onDragCompleted.
    /// </summary>
    private void SetPageIndex(int index)
    {
        if(nCurPageIndex!=index)
        {
            nCurPageIndex = index;
            if (onPageChanged != null)
            {
                onPageChanged(index);
            }
            if (nCurPageIndex+1 == nPageCount)
            {
                if (onDragCompleted != null)
                {
                    onDragCompleted();
                }
            }
        }
    }

    //禁止滑动
    public void SetDisable()
    {
        rect.enabled = false;
    }

    //开始拖拽
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        fStartDragHorizontal = rect.horizontalNormalizedPosition;
        if (onDragBegin != null)
        {
            onDragBegin();
        }
    }

    //拖拽结束
    public void OnEndDrag(PointerEventData eventData)
    {
        var curPos = rect.horizontalNormalizedPosition;
        // Example: a drag from 0.5 to 0.6 with sensitivity 2 becomes 0.8 and snaps to the page at
        // 1 rather than 0.5.
        curPos += ((curPos - fStartDragHorizontal)*sensitivity);
        curPos = curPos < 1 ? curPos : 1;
        curPos = curPos > 0 ? curPos : 0;
        int index = 0;
        float offset = Mathf.Abs(lstPosition[index] - curPos);
        for (int i = 1; i < lstPosition.Count; i++)
        {
            float curOffset = Mathf.Abs(lstPosition[i] - curPos);
            if (curOffset < offset)
            {
                index = i;
                offset = curOffset;
            }
        }
        SetPageIndex(index);
        fTargetHorizontal = lstPosition[index];                             //滚动到下一页面
        isDrag = false;
        fStartTime = 0;
        isStopMove = false;
    }

    //拖拽开始之后，拖拽结束之前
    public void OnDrag(PointerEventData eventData)
    {
        if (moveTowards == EnumMoveTowards.OnlyLeft)
        {
            if (0 < eventData.delta.x)
            {
                return;
            }
        }
        else if (moveTowards == EnumMoveTowards.OnlyRight)
        {
            if (0 > eventData.delta.x)
            {
                return;
            }
        }

    }
}
