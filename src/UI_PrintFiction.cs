/*
 * Runs a timed printing minigame. Pressing the print button sets each tile of a grid of PrintBook
 * tiles to a random colour state, and clicking a tile flips it; when all tiles match, the round
 * ends and, after a short delay, its award is added to stock. Update counts the round timer down
 * and, while stock remains, moves a fixed batch from stock to sales every updateTime seconds.
 * Sales climb through the targetNumber thresholds in order, and reaching the last one finishes the
 * game and closes the panel after finishStayTime. The static PrintBook.isDisable locks every tile
 * between rounds, and the print button's label tells whether a round is running.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_PrintFiction : UIPanelBase
{
    /// <summary>
    /// OnClickPrintStart compares the current label with this text, so the label also marks whether
    /// a new round may start.
    /// </summary>
    static readonly string startPrint = "开始印刷";
    static readonly string printing = "印刷中";

    /// <summary>
    /// Wraps one grid tile: its Image colour shows isFont, and its Button flips the state and then
    /// notifies the panel.
    /// </summary>
    public class PrintBook
    {
        private static readonly Color colorFont = Color.red;
        private static readonly Color colorBack = Color.yellow;

        /// <summary>
        /// Static, so one assignment locks or unlocks every tile of every PrintBook at once.
        /// </summary>
        public static bool isDisable;

        private int id;
        private Transform root;
        private Image img;
        private Button btn;
        private Action onClickBack;

        /// <summary>
        /// tranRoot needs an Image and a Button; a null tranRoot throws here, and Init's catch logs
        /// it.
        /// </summary>
        public PrintBook(int nID, Transform tranRoot, Action callback)
        {
            this.id = nID;
            this.root = tranRoot;
            this.onClickBack = callback;
            this.img = root.GetComponent<Image>();
            this.btn = root.GetComponent<Button>();
            this.btn.onClick.AddListener(OnClickBtn);
        }

        public bool isFont
        {
            get;
            private set;
        }

        public void RandomFontStatus()
        {
            // The integer Range(0, 2) returns 0 or 1, so each tile gets either state with even
            // odds.
            int nValue = UnityEngine.Random.Range(0, 2);
            this.isFont = ((0) == nValue) ? true : false;
            this.img.color = this.isFont ? colorFont : colorBack;
        }

        private void OnClickBtn()
        {
            if (isDisable) { return; }
            // The state flips before the callback, so the panel's all-match check sees the new
            // value.
            this.isFont = !this.isFont;
            this.img.color = this.isFont ? colorFont : colorBack;
            if (null != this.onClickBack) { this.onClickBack(); }
        }
    }

    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("每局奖励数")]
    public List<int> awardNumber;
    [Header("销量目标")]
    public List<int> targetNumber;
    [Header("每局时间")]
    public float roundTime;
    [Header("库存更新频率")]
    public float updateTime;

    private Transform tranRoot;
    private bool isStartGame;
    private int nCurRound;
    private int nTargetIndex;
    private bool isFinish;
    private Button btnPrint;
    private Text txtPrint;
    private Transform tranGrid;
    private List<PrintBook> lstPrints;
    private Text txtTime;
    private float fCurLeftTime;
    private Transform tranTips;
    private Text txtTips;
    private Text txtInventory;
    private Text txtCurSales;
    private Text txtTargetSales;
    private Slider sliderSales;
    private int nCurInventory;
    /// <summary>
    /// Batch size for each sale tick, set by TryAddInventory.
    /// </summary>
    private int nReduceInventory;
    private int nCurSales;
    /// <summary>
    /// Time gathered toward the next sale tick.
    /// </summary>
    private float fTmpTime;
    private Transform tranTargetTips;
    private Text txtTargetTips;

    void Start()
    {
        this.uiName = "PrintFictionPopup";
        Show();
    }

    void Update()
    {
        // After finishing, neither the timer nor the sales run.
        if (isFinish) { return; }

        if (isStartGame)
        {
            fCurLeftTime -= Time.deltaTime;
            // The timer stops at 0 but doesn't end the round; it only decides whether
            // GetAwardNumber doubles the award.
            fCurLeftTime = (0f > fCurLeftTime) ? 0f : fCurLeftTime;
            txtTime.text = fCurLeftTime.ToString("f1");
        }


        // Stock sells only while inventory is positive; at most once per updateTime, it removes
        // up to nReduceInventory from stock and adds it to sales.
        if (0 < nCurInventory)
        {
            fTmpTime += Time.deltaTime;
            if (updateTime <= fTmpTime)
            {
                // Subtracting keeps the overshoot for the next tick; even if a frame runs longer
                // than updateTime, only one batch sells in it.
                fTmpTime -= updateTime;

                // nReduceInventory is 5% of stock at the last restock and stays fixed until the
                // next one; the last tick sells only what is left. Below 20 books it is 0 and
                // nothing sells.
                int nSellValue = Mathf.Min(nReduceInventory, nCurInventory);
                nCurInventory -= nSellValue;
                txtInventory.text = nCurInventory.ToString();

                nCurSales += nSellValue;

                // Example: targets [100, 300], with sales going from 95 to 105 → 105 ≥ 100, the
                // index becomes 1, the tip shows 100, and the slider max and label become 300.
                int nTargetValue = TryGetTargetScale();
                if (nTargetValue <= nCurSales)
                {
                    nTargetIndex++;
                    StartCoroutine(ShowTargetTips(nTargetValue));
                    if (nTargetIndex < targetNumber.Count)
                    {
                        nTargetValue = TryGetTargetScale();
                        sliderSales.maxValue = nTargetValue;
                        txtTargetSales.text = nTargetValue.ToString();
                    }
                    else
                    {
                        // Past the last target, Update stops and all tiles lock; with an empty
                        // targetNumber the target is 0, so the first sale finishes the game.
                        isFinish = true;
                        PrintBook.isDisable = true;
                        StartCoroutine(WaitForClose());
                    }
                }

                txtCurSales.text = nCurSales.ToString();
                sliderSales.value = nCurSales;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        if (isClosed) { return; }

        base.Close();

        // Drops the PrintBook wrappers when the panel closes.
        if (null != this.lstPrints)
        {
            this.lstPrints.Clear();
            this.lstPrints = null;
        }

        if (null != this.tranRoot) { GameObject.Destroy(this.tranRoot.gameObject, 0.1f); }
    }

    private void Init()
    {
        try
        {
            if (null == this.tranRoot) { tranRoot = this.transform; }
            if (null == tranRoot)
            {
                Debug.LogError("UI_PrintFiction init fail, the root is not found!");
                return;
            }
            isStartGame = false;
            isFinish = false;
            nCurRound = 0;
            nTargetIndex = 0;
            fTmpTime = 0;
            btnPrint = tranRoot.Find("btnprint").GetComponent<Button>();
            btnPrint.onClick.AddListener(OnClickPrintStart);
            txtPrint = tranRoot.Find("btnprint/txt").GetComponent<Text>();
            txtPrint.text = startPrint;
            tranGrid = tranRoot.Find("printgroup");
            lstPrints = new List<PrintBook>();
            // Children are found by the names "1" to childCount; if one is named otherwise, Find
            // returns null and the PrintBook constructor throws.
            for (int i = 1; i <= tranGrid.childCount; i++)
            {
                Transform tranItem = tranGrid.Find(i.ToString());
                PrintBook item = new PrintBook(i, tranItem, OnClickPrintItem);
                lstPrints.Add(item);
            }
            txtTime = tranRoot.Find("timer/time").GetComponent<Text>();
            txtTime.text = roundTime.ToString("f1");
            fCurLeftTime = roundTime;
            tranTips = tranRoot.Find("tips");
            txtTips = tranTips.Find("txt").GetComponent<Text>();
            txtInventory = tranRoot.Find("printnumer/inventory/num").GetComponent<Text>();
            txtCurSales = tranRoot.Find("printnumer/sales/num").GetComponent<Text>();
            txtTargetSales = tranRoot.Find("printnumer/sales/max").GetComponent<Text>();
            sliderSales = tranRoot.Find("printnumer/sales/slider").GetComponent<Slider>();
            sliderSales.minValue = 0;
            // The slider starts at the first target, or at 0 if there are no targets.
            int nMax = TryGetTargetScale();
            sliderSales.maxValue = nMax;
            nCurInventory = 0;
            nCurSales = 0;
            txtInventory.text = nCurInventory.ToString();
            txtCurSales.text = nCurSales.ToString();
            txtTargetSales.text = nMax.ToString();
            tranTargetTips = tranRoot.Find("tatgettips");
            txtTargetTips = tranTargetTips.Find("txt").GetComponent<Text>();
            // Tiles stay locked until the print button starts a round.
            PrintBook.isDisable = true;
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnClickPrintStart()
    {
        if (isFinish) { return; }
        // Presses during a round are ignored; ShowPrintFinishTips sets the label back 0.5 seconds
        // after the tiles match.
        if (0 != txtPrint.text.CompareTo(startPrint)) { return; }

        PrintBook.isDisable = false;
        isStartGame = true;
        txtPrint.text = printing;
        // Each round gets the full roundTime.
        fCurLeftTime = roundTime;
        for (int i = 0; i < lstPrints.Count; i++)
        {
            lstPrints[i].RandomFontStatus();
        }
    }

    private void OnClickPrintItem()
    {
        if ((null == lstPrints) || (0 >= lstPrints.Count)) { return; }
        bool isAllSame = true;
        // Every tile is compared with the first, so the round ends when all tiles share either
        // state.
        bool isFirstFont = lstPrints[0].isFont;
        for (int i = 1; i < lstPrints.Count; i++)
        {
            if (isFirstFont != lstPrints[i].isFont)
            {
                isAllSame = false;
                break;
            }
        }
        if (isAllSame)
        {
            // Example with awardNumber [10, 20]: round 0 gives 20 with time left and 10 after the
            // timer hits 0; from round 2 on, the award is always 20.
            int nValue = GetAwardNumber((0f < fCurLeftTime));
            isStartGame = false;
            UI_PrintFiction.PrintBook.isDisable = true;
            // The award is computed before this increment, so the first round uses index 0.
            nCurRound++;
            StartCoroutine(ShowPrintFinishTips(nValue));
        }
    }

    private int GetAwardNumber(bool isPerfect)
    {
        if (nCurRound >= awardNumber.Count)
        {
            return awardNumber[awardNumber.Count - 1];
        }
        if (isPerfect)
        {
            return 2 * awardNumber[nCurRound];
        }
        return awardNumber[nCurRound];
    }

    private void TryAddInventory(int nValue)
    {
        nCurInventory += nValue;
        // Integer 5% of total stock, leftovers included: 130 gives 6 and 19 gives 0, so fewer than
        // 20 books never sell.
        nReduceInventory = (nCurInventory * 5) / 100;
        txtInventory.text = nCurInventory.ToString();
    }

    private int TryGetTargetScale()
    {
        if (nTargetIndex < targetNumber.Count)
        {
            return targetNumber[nTargetIndex];
        }
        // Past the last target this returns 0; Update's check against it only runs before
        // nTargetIndex passes the end.
        return 0;
    }

    private IEnumerator ShowPrintFinishTips(int nValue)
    {
        yield return new WaitForSeconds(0.5f);
        txtTips.text = "印刷完成" + nValue.ToString() + "本";
        tranTips.gameObject.SetActive(true);
        txtPrint.text = startPrint;
        txtTime.text = roundTime.ToString("f1");
        // The stock goes up 0.5 seconds after the match, together with the tip, not at the moment
        // of the click.
        TryAddInventory(nValue);
        yield return new WaitForSeconds(2);
        tranTips.gameObject.SetActive(false);
    }

    private IEnumerator ShowTargetTips(int nValue)
    {
        // Shows the threshold just passed, not the current sales.
        txtTargetTips.text = "销量突破" + nValue.ToString() + "本";
        tranTargetTips.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        tranTargetTips.gameObject.SetActive(false);
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        // Close does nothing if the panel is already closed.
        this.Close();
    }
}
