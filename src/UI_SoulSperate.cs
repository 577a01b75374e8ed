/*
 * Runs a three-bubble tap sequence in which only bubble1 starts visible. Each tap hides the tapped
 * bubble, raises nClickCount and passes the new count to the player's DragSoul. Taps on bubble1
 * and bubble2 reveal the next bubble after bubbleEnableInterval seconds, which forces the order 1,
 * 2, 3. After the third tap the panel closes after finishStayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SoulSperate : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("气泡生成间隔时间")]
    public float bubbleEnableInterval;

    private Transform tranRoot;
    private Button btnBubble1;
    private Button btnBubble2;
    private Button btnBubble3;

    /// <summary>
    /// Reset to 0 in Init. DragSoul receives 1, 2 and 3 on the three taps in turn.
    /// </summary>
    private int nClickCount;

    private void Start()
    {
        uiName = "SoulSperatePopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // base.Close ignores a second call; only the Destroy repeats.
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
            //初始化相关变量
            if (null == tranRoot)
            {
                tranRoot = transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_SoulSperate init fail, the root is not found!");
                return;
            }
            nClickCount = 0;
            btnBubble1 = tranRoot.Find("bubble1").GetComponent<Button>();
            btnBubble2 = tranRoot.Find("bubble2").GetComponent<Button>();
            btnBubble3 = tranRoot.Find("bubble3").GetComponent<Button>();
            btnBubble1.onClick.AddListener(OnClickBtnBubble1);
            btnBubble2.onClick.AddListener(OnClickBtnBubble2);
            btnBubble3.onClick.AddListener(OnClickBtnBubble3);
            btnBubble1.gameObject.SetActive(true);
            // Bubbles 2 and 3 start hidden, so they can only appear through WaitForShowBtn after
            // the previous tap.
            btnBubble2.gameObject.SetActive(false);
            btnBubble3.gameObject.SetActive(false);
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickBtnBubble1()
    {
        btnBubble1.gameObject.SetActive(false);
        nClickCount += 1;
        HorizontalSceneManager.instance.ctrlPlayer.DragSoul(nClickCount);
        StartCoroutine(WaitForShowBtn(btnBubble2, bubbleEnableInterval));
    }

    private void OnClickBtnBubble2()
    {
        btnBubble2.gameObject.SetActive(false);
        nClickCount += 1;
        HorizontalSceneManager.instance.ctrlPlayer.DragSoul(nClickCount);
        StartCoroutine(WaitForShowBtn(btnBubble3, bubbleEnableInterval));
    }

    private void OnClickBtnBubble3()
    {
        btnBubble3.gameObject.SetActive(false);
        nClickCount += 1;
        HorizontalSceneManager.instance.ctrlPlayer.DragSoul(nClickCount);
        CheckAllBtnClick();
    }

    IEnumerator WaitForShowBtn(Button btn, float time)
    {
        // The button is hidden for the whole wait, even if it was already hidden, and then shown.
        // With an interval of 0.5, the next bubble appears half a second after the tap.
        btn.gameObject.SetActive(false);
        yield return new WaitForSeconds(time);
        btn.gameObject.SetActive(true);
    }

    void CheckAllBtnClick()
    {
        // Only the third bubble's handler calls this. After one pass through the sequence, the
        // count here is 3.
        if(3 <= nClickCount)
        {
            StartCoroutine(WaitForClose());
        }
    }

    IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(finishStayTime);
        Close();
    }
}
