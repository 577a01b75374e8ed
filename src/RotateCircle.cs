/*
 * Runs a three-ring alignment puzzle: each ring is a CircleInfo that shows one of pieceNumber
 * child items, and each button advances every ring selected by its RotateFlag mask by one step.
 * After each press, the click counter and the remaining-click text update, and CheckSuccess
 * compares all three ring indices with successPosition. Positions are 1-based in the inspector and
 * converted to 0-based here. When every ring matches, input stops, the perfect icon shows if the
 * press count did not exceed perfectCount, and onGameover receives that same perfect result after
 * delayFinishTime.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RotateCircle : MiniGameBase
{
    [Header("获胜位置（从1开始）")]
    public int successPosition;
    [Header("环的分块数")]
    public int pieceNumber;
    [Header("外圈默认位置（从1开始）")]
    public int defaultOuterPosition;
    [Header("中圈默认位置（从1开始）")]
    public int defaultCenterPosition;
    [Header("内圈默认位置（从1开始）")]
    public int defaultInnerPosition;
    [Header("左边按钮旋转环类型")]
    [EnumFlagMaskField]
    public RotateFlag leftBtnRotateFlag;
    [Header("中间按钮旋转环类型")]
    [EnumFlagMaskField]
    public RotateFlag middleBtnRotateFlag;
    [Header("右边按钮旋转环类型")]
    [EnumFlagMaskField]
    public RotateFlag rightBtnRotateFlag;

    [Header("完美点击次数")]
    public int perfectCount;
    [Header("倒计时显示")]
    public Text leftTimeTips;
    public GameObject perfectIcon;

    /// <summary>
    /// The bits combine, so one button can turn several rings: Outer | Inner (value 5) turns the
    /// outer and inner rings together.
    /// </summary>
    [System.Flags]
    public enum RotateFlag
    {
        Outer = 1 << 0,
        Center = 1 << 1,
        Inner = 1 << 2,
    }

    private Transform tranRoot;
    /// <summary>
    /// Rings are kept in the fixed order outer, center, inner; Rotate relies on indices 0, 1 and 2
    /// matching the flags.
    /// </summary>
    private List<CircleInfo> lstInfo;
    /// <summary>
    /// Total presses since init; it is compared with perfectCount for both the remaining-click text
    /// and the perfect result.
    /// </summary>
    private int nClickCount;

    public override void OnInit()
    {
        base.OnInit();

        nClickCount = 0;
        tranRoot = transform;
        lstInfo = new List<CircleInfo>();

        Transform tranOuter = tranRoot.Find("circle1");
        // Subtracting one turns the 1-based default into the 0-based index CircleInfo expects.
        CircleInfo circle1 = new CircleInfo(tranOuter, pieceNumber, defaultOuterPosition - 1);
        lstInfo.Add(circle1);

        Transform tranCenter = tranRoot.Find("circle2");
        CircleInfo circle2 = new CircleInfo(tranCenter, pieceNumber, defaultCenterPosition - 1);
        lstInfo.Add(circle2);

        Transform tranInner = tranRoot.Find("circle3");
        CircleInfo circle3 = new CircleInfo(tranInner, pieceNumber, defaultInnerPosition - 1);
        lstInfo.Add(circle3);

        tranRoot.Find("btn1").GetComponent<Button>().onClick.AddListener(OnClickBtnLeft);
        tranRoot.Find("btn2").GetComponent<Button>().onClick.AddListener(OnClickBtnMiddle);
        tranRoot.Find("btn3").GetComponent<Button>().onClick.AddListener(OnClickBtnRight);

        // Shows the full click budget before any press.
        leftTimeTips.text = perfectCount.ToString();

        // Only logs; with successPosition above pieceNumber, no ring index can match and the
        // puzzle cannot be won.
        if (pieceNumber < successPosition)
        {
            Debug.LogError("获胜位置大于环分块数！");
        }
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

        if (null != lstInfo)
        {
            // After disposal, CheckSuccess returns early because the list is null.
            lstInfo.Clear();
            lstInfo = null;
        }

        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    private void OnClickBtnLeft()
    {
        if (isEnd)
        {
            return;
        }

        // Rotation happens before the check, so the win test sees the new positions.
        Rotate(leftBtnRotateFlag);
        CheckSuccess();
    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    private void OnClickBtnMiddle()
    {
        if (isEnd)
        {
            return;
        }

        Rotate(middleBtnRotateFlag);
        CheckSuccess();
    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    private void OnClickBtnRight()
    {
        if (isEnd)
        {
            return;
        }

        Rotate(rightBtnRotateFlag);
        CheckSuccess();
    }

    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="flag"></param>
    private void Rotate(RotateFlag flag)
    {
        if (IsRotateOuter(flag))
        {
            lstInfo[0].Rotate();
        }

        if (IsRotateCenter(flag))
        {
            lstInfo[1].Rotate();
        }

        if (IsRotateInner(flag))
        {
            lstInfo[2].Rotate();
        }

        // Counts every press, including one whose flag selects no ring.
        ++nClickCount;
        int nLeftCount = perfectCount - nClickCount;
        // Remaining clicks have a floor of zero; with perfectCount 5, a seventh press shows 0.
        nLeftCount = 0 <= nLeftCount ? nLeftCount : 0;
        leftTimeTips.text = nLeftCount.ToString();

        // Plays the tween with id "1" on every press once the budget is used up, not only the
        // first time.
        if (0 == nLeftCount)
        {
            DOTweenAnimation doAnimation = leftTimeTips.GetComponent<DOTweenAnimation>();
            doAnimation.DOPlayById("1");
        }
    }

    /// <summary>
    /// 判断是否旋转外圈
    /// </summary>
    /// <param name="flag"></param>
    /// <returns></returns>
    private bool IsRotateOuter(RotateFlag flag)
    {
        // Masks out the Outer bit; a nonzero result means this button turns the outer ring.
        return 0 < (flag & RotateFlag.Outer);
    }

    /// <summary>
    /// 判断是否旋转中圈
    /// </summary>
    /// <param name="flag"></param>
    /// <returns></returns>
    private bool IsRotateCenter(RotateFlag flag)
    {
        return 0 < (flag & RotateFlag.Center);
    }

    /// <summary>
    /// 判断是否旋转内圈
    /// </summary>
    /// <param name="flag"></param>
    /// <returns></returns>
    private bool IsRotateInner(RotateFlag flag)
    {
        return 0 < (flag & RotateFlag.Inner);
    }

    /// <summary>
    /// 检查获胜条件
    /// </summary>
    private void CheckSuccess()
    {
        if (null == lstInfo)
        {
            return;
        }

        bool isSuccess = true;

        // Every ring must sit at the target index; the loop checks all rings, and any mismatch
        // makes the result false.
        for (int i = 0; i < lstInfo.Count; ++i)
        {
            if (!lstInfo[i].IsRightPosition(successPosition - 1))
            {
                isSuccess = false;
            }
        }

        if (isSuccess)
        {
            isEnd = true;
            // Perfect when the presses did not exceed perfectCount; for example, 5 presses with
            // perfectCount 5 still count as perfect.
            perfectIcon.SetActive(nClickCount <= perfectCount);
            StartCoroutine(GameFinish());
        }
    }

    private IEnumerator GameFinish()
    {
        yield return new WaitForSeconds(delayFinishTime);

        if (null != onGameover)
        {
            onGameover(nClickCount <= perfectCount);
        }

        // Hides the Image child only after onGameover has been invoked.
        tranRoot.Find("Image").gameObject.SetActive(false);
    }

    /// <summary>
    /// 转盘信息
    /// </summary>
    public class CircleInfo
    {
        /// <summary>
        /// 当前下标
        /// </summary>
        private int index;
        /// <summary>
        /// 总数
        /// </summary>
        private int totalNumber;
        /// <summary>
        /// 所有物品信息
        /// </summary>
        private List<Transform> lstItem;
        /// <summary>
        /// 根节点
        /// </summary>
        private Transform root;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tranRoot"></param>
        /// <param name="nTotalNumber"></param>
        /// <param name="nIndex"></param>
        public CircleInfo(Transform tranRoot, int nTotalNumber, int nIndex)
        {
            // A null root leaves totalNumber at 0, which makes Rotate return at its guard.
            if (null == tranRoot)
            {
                return;
            }

            root = tranRoot;
            totalNumber = nTotalNumber;
            lstItem = new List<Transform>();

            // Children must be named item1 to itemN; all are hidden first, so the current index
            // ends up the only one shown.
            for (int i = 0; i < totalNumber; ++i)
            {
                Transform tranItem = root.Find("item" + (i + 1));
                tranItem.gameObject.SetActive(false);
                lstItem.Add(tranItem);
            }
            
            // Out-of-range defaults are clamped: with 4 pieces, a default of 6 gives index 5,
            // which becomes 3.
            if (0 > nIndex)
            {
                nIndex = 0;
            }
            else if (totalNumber <= nIndex)
            {
                nIndex = totalNumber - 1;
            }
            
            index = nIndex;
            lstItem[index].gameObject.SetActive(true);
        }

        /// <summary>
        /// 旋转
        /// </summary>
        public void Rotate()
        {
            // Guards against a ring built without a root, where totalNumber is 0.
            if (0 > index || index >= totalNumber)
            {
                return;
            }

            lstItem[index].gameObject.SetActive(false);
            ++index;

            // Wraps to the first piece: with 4 pieces, index 3 advances to 0.
            if (index >= totalNumber)
            {
                index = 0;
            }

            lstItem[index].gameObject.SetActive(true);
        }

        /// <summary>
        /// 判断是否正确下标
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public bool IsRightPosition(int nIndex)
        {
            return this.index == nIndex;
        }
    }
}
