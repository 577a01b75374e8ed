/*
 * A UI item that the player can drag and click. A drag makes a copy of the item under the shared
 * dragRoot and hides the original's image. The copy then follows the pointer, keeping the point
 * where it was grabbed. On release, the copy's world position goes to the static targetChecker,
 * and then the copy is destroyed. A click passes desc to the static onClickGoods. Shop items
 * ignore drags and clicks, and Bag items ignore clicks. CompareTo sorts items by price, then by
 * id.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.EventSystems;

/// <summary>
/// 物品类
/// </summary>
public class Goods : MonoBehaviour,
                    System.IComparable,
                    IBeginDragHandler,      // 拖拽开始
                    IDragHandler,           // 拖拽中
                    IEndDragHandler,        // 拖拽结束
                    IPointerClickHandler    // 点击
{
    /// <summary>
    /// id
    /// </summary>
    [Header("id")]
    public int id;

    /// <summary>
    /// 类型
    /// </summary>
    [Header("类型")]
    public GoodsType type;

    /// <summary>
    /// 价格
    /// </summary>
    [Header("价格")]
    public int price;

    /// <summary>
    /// 名字
    /// </summary>
    [Header("名字")]
    public string itemName;

    /// <summary>
    /// 描述
    /// </summary>
    [Header("描述")]
    public string desc;

    /// <summary>
    /// 帅气度
    /// </summary>
    [Header("帅气度")]
    public int handsome;

    /// <summary>
    /// 可爱度
    /// </summary>
    [Header("可爱度")]
    public int cute;

    /// <summary>
    /// 安全度
    /// </summary>
    [Header("安全度")]
    public int secure;

    /// <summary>
    /// 位置状态
    /// </summary>
    [Header("位置状态")]
    public GoodsPosition positionStatus;

    /// <summary>
    /// True only after OnDrag has run in the current drag. SetDragObjPostion uses it to choose
    /// between recording the grab offset and moving the clone.
    /// </summary>
    private bool isDrag;
    /// <summary>
    /// Lets ResetParent run Init itself when it is called before Unity has run Start, for example
    /// right after the object is instantiated.
    /// </summary>
    private bool isInit;

    private Vector2 originPos;
    /// <summary>
    /// World-space gap between the clone and the pointer at drag start. It is added to each later
    /// pointer position so the clone does not jump onto the pointer.
    /// </summary>
    private Vector3 offset;
    private Transform tranRoot;
    private RectTransform recttran;
    private Image img;

    // 拖拽用
    private GameObject goClone;
    /// <summary>
    /// After a clone is destroyed this still holds the destroyed component. Unity's overloaded ==
    /// reports that as null, so the next drag fetches the new clone's RectTransform.
    /// </summary>
    private RectTransform recttranClone;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private void Init()
    {
        tranRoot = this.transform;
        recttran = this.GetComponent<RectTransform>();
        img = this.GetComponent<Image>();
        isInit = true;
    }

    /// <summary>
    /// 设置背景物品父节点
    /// </summary>
    /// <param name="tranTarget"></param>
    public void ResetParent(Transform tranTarget)
    {
        // A null target is ignored, and the item keeps its parent, position and image state.
        if (null == tranTarget)
        {
            return;
        }

        if (!isInit)
        {
            Init();
        }

        // 设置父节点
        tranRoot.SetParent(tranTarget, false);
        // SetParent with worldPositionStays false keeps local values, and zeroing anchoredPosition
        // then snaps the item onto the new parent's anchor.
        recttran.anchoredPosition = Vector2.zero;
        img.enabled = true;
    }

    /// <summary>
    /// Only re-enables the image hidden by OnBeginDrag; the position and parent are left unchanged.
    /// </summary>
    public void SetOriPosition()
    {
        img.enabled = true;
    }

    #region 拖拽

    /// <summary>
    /// 拖拽开始
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Items still in the shop are neither draggable nor clickable.
        if (GoodsPosition.Shop == positionStatus)
        {
            return;
        }

        // Cleared so the first SetDragObjPostion call below records the grab offset instead of
        // moving the clone.
        isDrag = false;
        originPos = this.transform.position;


        // 克隆
        goClone = GameObject.Instantiate(this.gameObject, dragRoot);
        goClone.transform.position = this.transform.position;
        // The original stays hidden after the drop until ResetParent or SetOriPosition enables its
        // image again.
        img.enabled = false;

        // 设置位置
        SetDragObjPostion(eventData);
    }

    /// <summary>
    /// 拖拽中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (GoodsPosition.Shop == positionStatus)
        {
            return;
        }

        // From here on, SetDragObjPostion moves the clone instead of recording the offset.
        isDrag = true;
        SetDragObjPostion(eventData);
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (GoodsPosition.Shop == positionStatus)
        {
            return;
        }

        // 位置
        SetDragObjPostion(eventData);
        // 验证位置
        CheckInBagTarget();
        // 释放资源
        if (null != goClone)
        {
            // Destroy comes after CheckInBagTarget because the check reads the clone's position.
            GameObject.Destroy(goClone);
            goClone = null;
        }
        isDrag = false;
    }
    #endregion


    #region 点击

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GoodsPosition.Shop == positionStatus || GoodsPosition.Bag == positionStatus)
        {
            return;
        }

        // isDrag is true only between OnDrag and OnEndDrag, so this ignores clicks raised during a
        // drag.
        if (isDrag)
        {
            return;
        }

        // 点击展示详情
        if (null != onClickGoods)
        {
            onClickGoods(desc);
        }
    }

    #endregion


    #region 拖拽处理

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="eventData"></param>
    private void SetDragObjPostion(PointerEventData eventData)
    {
        // 1 克隆
        if (null == recttranClone && null != goClone)
        {
            recttranClone = goClone.GetComponent<RectTransform>();
        }

        // 2 设置位置
        Vector3 pos;
        // Projects the screen point onto the plane of the clone's RectTransform. If the call
        // returns false, the clone does not move.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(recttranClone,
            eventData.position, eventData.pressEventCamera, out pos))
        {
            if (isDrag)
            {
                recttranClone.position = pos + offset;
            }
            else
            {
                // Example: clone at (100, 200, 0) and pointer at (90, 195, 0) give an offset of
                // (10, 5, 0). A later pointer at (150, 250, 0) then puts the clone at (160, 255,
                // 0).
                offset = recttranClone.position - pos;
            }
        }
    }

    /// <summary>
    /// 目标验证
    /// </summary>
    private void CheckInBagTarget()
    {
        // Nothing happens without a checker or a clone. The checker receives this item, not the
        // clone, together with the clone's world position.
        if (null != targetChecker && null != goClone)
        {
            targetChecker(this, goClone.transform.position);
        }
    }

    #endregion

    /// <summary>
    /// Shared by every item and called on each drop.
    /// </summary>
    public static System.Action<Goods, Vector3> targetChecker;
    /// <summary>
    /// Parent of every drag clone.
    /// </summary>
    public static Transform dragRoot;
    public static System.Action<string> onClickGoods;

    #region 比较

    /// <summary>
    /// 比较
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int CompareTo(object obj)
    {
        // A null argument sorts after this item.
        if (null == obj)
        {
            return -1;
        }

        // Example: price 10 id 3 against price 10 id 5 returns -1. Equal price and equal id return
        // 0.
        Goods g = obj as Goods;
        if (this.price < g.price)
        {
            return -1;
        }
        else if (this.price > g.price)
        {
            return 1;
        }
        else
        {
            if (this.id < g.id)
            {
                return -1;
            }
            else if (this.id > g.id)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    #endregion
}
