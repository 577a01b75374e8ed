/*
 * Shows one message on the phone for the card game's current stage and types it out through a
 * typewriter text component, paced by button clicks. OnEnable picks the text. Each click plays a
 * sound, counts itself and starts a coroutine. That coroutine either advances the typing or, once
 * the text is finished, closes the panel and raises onFinish. Once the player has clicked more
 * than maximumClick times, Update keeps advancing the text by itself every thresholdTime seconds.
 * ResetThreshold changes both limits.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 在家点击手机逐字显示消息的效果
/// </summary>
public class MobileInHouseController : MonoBehaviour
{
    public TW_MultiStrings_Regular  inputController;
    public List<Button>             inputBtnList;                   //点击的按钮
    /// <summary>
    /// Click count that must be exceeded before Update advances the text on its own.
    /// </summary>
    public int                      maximumClick;           //last wot lian dian ji
    /// <summary>
    /// Seconds between those automatic advances.
    /// </summary>
    public float                    thresholdTime;          //last wot lian dian ji
    public Action                   onFinish;

    private List<string>            contentList;                    //每个月的消息
    private int                     nCurClickCount;         //当前的点击数量
    private float                   fTempTime;
    private int                     month;
    private CardGameController      ctrlCardGame;

    public MobileInHouseController()
    {
        // The four messages are indexed by stage in the order Deny, Fear, Angry, Peace, matching
        // the switch in OnEnable.
        contentList = new List<string>()
        {
            "昨天做了一个噩梦，竟然梦见我得了绝症，要在三十岁死去。\n呵呵，真是个有意思的梦。\n但是……",
            "这一切都是真的，我只能活到三十岁了。\n……我不想死。\n也许，能找到治好我的办法。",
            "为什么是我？！\n世界上有七十亿人，有这个问题的两千人。\n为什么是我？！",
            "我只能活到三十岁了，真是悲惨。\n而且是太太悲惨了……\n不过……"
        };
        month = 1;
    }

    private void Awake()
    {
        // Unity calls Awake before OnEnable on the same component, so the controller is cached
        // before OnEnable reads its stage.
        ctrlCardGame = GetComponentInParent<CardGameController>();
    }

    private void OnEnable()
    {
        // The count restarts each time the panel is shown, so automatic advancing must be earned
        // again.
        nCurClickCount = 0;

        //是否是当前消息？
        switch (ctrlCardGame.myGameStage)
        {
            case GameStage.Deny:
                inputController.ORIGINAL_TEXT = contentList[0];
                break;
            case GameStage.Fear:
                inputController.ORIGINAL_TEXT = contentList[1];
                break;
            case GameStage.Angry:
                inputController.ORIGINAL_TEXT = contentList[2];
                break;
            case GameStage.Peace:
                inputController.ORIGINAL_TEXT = contentList[3];
                break;
            // Any other stage has no message, so the panel hides itself at once.
            default:
                gameObject.SetActive(false);
                break;
        }
    }

    private void Start()
    {
        //绑定按钮
        inputBtnList.ForEach((x) =>
        {
            x.onClick.AddListener(BtnClick);
        });
    }

    private void Update()
    {
        // For example, with maximumClick 3 this branch starts after the fourth click and stops
        // once the text reports it is finished.
        if (maximumClick < nCurClickCount && false == inputController.isFinished)
        {
            //计算时间
            fTempTime += Time.deltaTime;
            if(thresholdTime <= fTempTime)
            {
                //重置时间
                fTempTime = 0f;
                inputController.start = true;
            }
        }
    }

    private void BtnClick()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonMobile, 0.5f);

        //点击数量增加
        nCurClickCount++;
        // Each click gets its own coroutine.
        StartCoroutine(BtnClickCor());
    }

    /// <summary>
    /// 点击
    /// </summary>
    private IEnumerator BtnClickCor()
    {
        //不是处于关闭的状态
        if (false == inputController.isFinished)
        {
            inputController.start = true;

            yield return new WaitForSeconds(thresholdTime);
        }
        else
        {
            // After a one-second pause the panel deactivates itself and then raises onFinish, if
            // anything is subscribed.
            yield return new WaitForSeconds(1f);

            gameObject.SetActive(false);
            if (null != onFinish)
                onFinish();
        }
    }

    /// <summary>
    /// 重新配置
    /// </summary>
    public void ResetThreshold(int nNum, float fThreshold)
    {
        // The new values take effect on the next Update check.
        maximumClick    = nNum;
        thresholdTime   = fThreshold;
    }
}
