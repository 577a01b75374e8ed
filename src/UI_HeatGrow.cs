/*
 * Runs a level of fill bars that grow each frame, each at its own speed from growSpeed. Pressing
 * the button adds addSpeed straight to every bar's fill. When all bars are full, the panel closes
 * after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_HeatGrow : UIPanelBase {
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("增长速度")]
    public List<float> growSpeed;

    [Header("增加速度")]
    public float addSpeed;

    private Transform tranRoot;

    /// <summary>
    /// Pairs a bar's Image with its per-frame growth rate.
    /// </summary>
    public class GrowItem
    {
        private int id;
        private Transform root;
        private Image img;
        private float speed;
        public GrowItem(int nID, Transform tranRoot, float fSpeed)
        {
            id = nID;
            root = tranRoot;
            img = root.GetComponent<Image>();
            speed = fSpeed;
        }

        /// <summary>
        /// Adds deltaTime times speed each frame. For example, a speed of 0.1 fills an empty bar in
        /// 10 s with no clicks.
        /// </summary>
        public void OnUpdate(float fAddValue)
        {
            img.fillAmount += fAddValue * speed;
        }

        /// <summary>
        /// Adds fValue directly to the fill amount, leaving speed unchanged.
        /// </summary>
        public void AddSpeed(float fValue)
        {
            img.fillAmount += fValue;
        }

        /// <summary>
        /// Unity keeps fillAmount between 0 and 1, so a full bar reads exactly 1.
        /// </summary>
        public bool IsFull()
        {
            return 1f <= img.fillAmount;
        }

    }

    private List<GrowItem> lstItem;
    /// <summary>
    /// Makes sure the close coroutine starts only once, even though the bars stay full.
    /// </summary>
    private bool isFinish;

    private void Start()
    {
        uiName = "HeatGrowPopup";
        Show();
    }

    /// <summary>
    /// Every bar grows on every frame. The &amp;&amp; stops IsFull calls after the first unfilled
    /// bar, but OnUpdate still runs for all. An empty growSpeed list leaves isAllFull true, so the
    /// level ends at once.
    /// </summary>
    private void Update()
    {
        float f = Time.deltaTime;
        bool isAllFull = true;

        for(int i=0; i<lstItem.Count; i++)
        {
            lstItem[i].OnUpdate(f);
            isAllFull = isAllFull && lstItem[i].IsFull();
        }

        // 全部热度满了，关卡结束
        if (isAllFull && !isFinish)
        {
            isFinish = true;
            StartCoroutine(WaitForClose());
        }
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
                Debug.LogError("UI_HeatGrow init fail, the root is not found!");
                return;
            }

            Transform tranGrow = tranRoot.Find("grow");

            lstItem = new List<GrowItem>();
            // Counts from 1 to match the child names "img1", "img2" and so on, and reads the speed
            // at i-1.
            for (int i = 1; i <= growSpeed.Count; i++)
            {
                Transform tranProgress = tranGrow.Find("img" + i.ToString());
                GrowItem item = new GrowItem(i, tranProgress, growSpeed[i - 1]);
                lstItem.Add(item);
            }

            Button btnClick = tranRoot.Find("btn").GetComponent<Button>();
            btnClick.onClick.AddListener(OnClickBtn);

            tranRoot.gameObject.SetActive(true);
        }
        catch(Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Each press moves every bar forward by the same flat amount, whatever its speed.
    /// </summary>
    private void OnClickBtn()
    {
        for (int i = 0; i < lstItem.Count; i++)
        {
            lstItem[i].AddSpeed(addSpeed);
        }
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
