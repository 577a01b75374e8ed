/*
 * Fills the screen with scrolling text for finishStayTime seconds, then closes. Init collects the
 * children txt1 to txtN under txtgroup. Each text gets a random line from content, a weighted
 * random colour and a random whole-second duration. After a delay of 0 to 2 seconds it moves to
 * world x -16. When the move ends, the text is put back at x 16 and rerolled, so each one loops
 * until the panel is destroyed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 虚构项目获得表彰UI
/// </summary>
public class UI_FictionAward : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    /// <summary>
    /// Children are looked up as txt1 up to this count; a missing one throws, Init logs it, and no
    /// text starts moving.
    /// </summary>
    [Header("弹幕个数")]
    public int totalNumber;
    [Header("最小滚动时间")]
    public int minTime;
    [Header("最大滚动时间")]
    public int maxTime;
    [Header("弹幕内容库")]
    public List<string> content;
    [Header("颜色数据")]
    public List<ColorData> colorDatas;
    //根父节点
    private Transform tranRoot;
    //弹幕原始文本父节点
    private List<Text> lstOriTxt;

    // Start is called before the first frame update
    void Start()
    {
        uiName = "FictionAwardPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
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
                Debug.LogError("UI_FictionAward init fail, the root is not found!");
                return;
            }

            Transform tranTextGroup = tranRoot.Find("txtgroup");
            lstOriTxt = new List<Text>();
            for (int i = 1; i <= totalNumber; i++)
            {
                Transform tranTxt = tranTextGroup.Find($"txt{i}");
                lstOriTxt.Add(tranTxt.GetComponent<Text>());
            }
            StartShowDanMu();
            StartCoroutine(WaitForClose());
            tranRoot.gameObject.SetActive(true);

        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    #region 弹幕系统
    private void StartShowDanMu()
    {
        for (int i = 0; i < lstOriTxt.Count; i++)
        {
            ShowDanMuItem(i);
        }
    }

    //生成一个弹幕
    private void ShowDanMuItem(int nIndex)
    {
        //弹幕出现时间
        float fWaitTime = Random.Range(0f, 2f);
        //文本内容库下标
        int nContentListIndex = Random.Range(0, content.Count);
        lstOriTxt[nIndex].text = content[nContentListIndex];
        //尝试获取提示文本颜色
        lstOriTxt[nIndex].color = TryGetColor();
        // The integer Random.Range excludes its upper bound, so the +1 makes maxTime reachable;
        // for example, bounds 3 and 5 give 3, 4 or 5 seconds.
        int nTime = Random.Range(minTime, maxTime + 1);

        StartCoroutine(WaitForMove(fWaitTime, lstOriTxt[nIndex].transform,nTime,nIndex));
    }

    //获取弹幕颜色
    private Color TryGetColor()
    {
        // Walks the cumulative probabilities until the roll fits. Example: probabilities 0.5, 0.3
        // and 0.2 with a roll of 0.65 give running sums of 0.5 and then 0.8, so the second colour
        // is returned. If the probabilities sum to less than the roll, the last colour is used.
        float fRandom = Random.Range(0f, 1f);
        float fTotalProbability = 0;
        for (int i = 0; i < colorDatas.Count; i++)
        {
            fTotalProbability += colorDatas[i].probability;
            if (fRandom <= fTotalProbability)
            {
                return colorDatas[i].color;
            }
        }
        return colorDatas[colorDatas.Count - 1].color;
    }

    private IEnumerator WaitForMove(float fWaitTime,Transform tranItem,float fDuration,int nIndex)
    {
        yield return new WaitForSeconds(fWaitTime);
        tranItem.DOMoveX(-16, fDuration).SetEase(Ease.Linear).OnComplete(()=> {
            OnDanMuComplete(nIndex);
        });
    }

    private void OnDanMuComplete(int nIndex)
    {
        Vector3 v3Temp = lstOriTxt[nIndex].transform.position;
        // Keeps y and z, so each text stays on its own row while restarting from the right.
        lstOriTxt[nIndex].transform.position = new Vector3(16, v3Temp.y, v3Temp.z);
        ShowDanMuItem(nIndex);
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
    #endregion
    [System.Serializable]
    public class ColorData
    {
        public Color color;
        public float probability;
    }
}
