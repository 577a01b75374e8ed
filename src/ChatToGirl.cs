/*
 * Drives a scripted two-sided chat from an inspector-set list of per-round ChatAction entries. It
 * uses prebuilt scene items that it only switches on and off. Init finds the mask, two scroll
 * views, the answer groups and their choose buttons by name, and wraps each button so it reports
 * its group and option. Update runs three timers (girl response, answer-group display and black
 * mask), each started by a flag and chained by the others, while stepNumber and girlQuestionStep
 * index the current round and question. A click shows the boy's item, hides the options and
 * advances stepNumber; CheckNextChat then starts the next round, a mask, or the finish callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChatToGirl : MonoBehaviour
{
    [Header("女孩对话次数")]
    public int girlChatNumber;
    [Header("男孩对话次数")]
    public int boyChatNumber;
    [Header("回复可选择数")]
    public int optionNumber;
    [Header("每轮对话数据")]
    public List<ChatAction> chatAction;

    private int stepNumber = 0;//对话阶段数                              

    /// <summary>
    /// Index into the current round's questionGroup and responseDelayTime; reset to 0 at each round
    /// start and after the mask finishes.
    /// </summary>
    private int girlQuestionStep = 0;

    private bool isNeedRefreshBoy = false;

    private bool isNeedRefreshGirl = false;

    /// <summary>
    /// Frames left before the boy scroll view snaps to the bottom. Set to 1, the check fails on the
    /// first Update and the snap happens on the second.
    /// </summary>
    private int delayBoyFrameCount;

    private int delayGirlFrameCount;

    /// <summary>
    /// Each flag starts one timer in Update and is cleared when that timer fires, so each stage
    /// runs once per arming.
    /// </summary>
    private bool isDelayShowResponse = false;

    private bool isDelayShowChoose = false;

    private bool isDelayShowMask = false;

    private float fTempTimeCalResponse;//计时器
    private float fTempTimeCalChoose;

    private float fTempTimeCalMask;

    private Action onChatFinish;

    private List<float> lstGirlResponseDelayTime;

    private List<float> lstBoyChooseItemDelayTime;

    private Transform tranRoot;

    private RectTransform recttranMask;//点击黑屏

    private DOTweenAnimation tweenMask;

    private Text txtMask;

    private ScrollRect girlTalk;

    private ScrollRect boyTalk;

    private List<Transform> lstGirlTalk;//对话列表

    private List<Transform> lstBoyTalk;

    private List<Transform> lstAnswerOption;

    private List<AnswerButton> lstAnswerButton;

    /// <summary>
    /// Must run before Update arms a timer. Lookups depend on exact child names such as mask/txt,
    /// item1, answergroup1, item1_1 and choose1, and any missing child raises inside the try and is
    /// only logged, leaving the lists partly filled.
    /// </summary>
    public void Init(Action onFinish)
    {
        try
        {
            if (null == tranRoot)
            {
                tranRoot = transform;
            }

            if (null == tranRoot)
            {
                Debug.LogError("ChatToGirlItem init fail, the root is not found!");
                return;
            }

            onChatFinish = onFinish;
            stepNumber = 0;
            delayBoyFrameCount = 1;
            delayGirlFrameCount = 1;

            recttranMask = tranRoot.Find("mask").GetComponent<RectTransform>();
            tweenMask = tranRoot.Find("mask").GetComponent<DOTweenAnimation>();
            // Completion of the mask tween calls OnBlackMaskComplete, which is what restarts the
            // girl's responses after a mask.
            tweenMask.hasOnComplete = true;
            tweenMask.onComplete.AddListener(OnBlackMaskComplete);
            txtMask = tranRoot.Find("mask/txt").GetComponent<Text>();

            girlTalk = tranRoot.Find("ScrollViewTop").GetComponent<ScrollRect>();
            boyTalk = tranRoot.Find("ScrollViewBottom").GetComponent<ScrollRect>();
            lstAnswerOption = new List<Transform>();
            lstAnswerButton = new List<AnswerButton>();
            lstGirlTalk = new List<Transform>();
            lstBoyTalk = new List<Transform>();

            for (int i = 0; i < girlChatNumber; i++)
            {
                // Girl items use 1-based names, so lstGirlTalk[k] is item(k+1); questionGroup
                // values are 1-based to match.
                Transform tranGirlTalkItem = girlTalk.transform.Find("Viewport/Content/item" + (i + 1));
                lstGirlTalk.Add(tranGirlTalkItem);
            }

            for (int i = 0; i < boyChatNumber; ++i)
            {
                Transform tranAnswerGroup = tranRoot.Find("answergroup" + (i + 1));
                lstAnswerOption.Add(tranAnswerGroup);

                for (int j = 0; j < optionNumber; ++j)
                {
                    // Boy items are flattened row-major: group i, option j lands at
                    // i*optionNumber+j. With optionNumber 3, group 1 option 2 is index 5, named
                    // item2_3.
                    Transform tranBoyTalkItem = boyTalk.transform.Find("Viewport/Content/item" + (i + 1) + "_" + (j + 1));
                    tranBoyTalkItem.gameObject.SetActive(false);
                    lstBoyTalk.Add(tranBoyTalkItem);

                    Button btnChoose = tranAnswerGroup.Find("choose" + (j + 1)).GetComponent<Button>();
                    // Group and option indices are 0-based and come back unchanged on click.
                    lstAnswerButton.Add(new AnswerButton(btnChoose, i, j, OnAnswerButtonClick));
                }
            }
        }
        catch (Exception exc)
        {
            Debug.LogError("Init exception: " + exc);
        }
    }

    void Update()
    {
        if (isNeedRefreshBoy)//滚动器的位置设置为底部，因为滚动器的bug需要等一帧才能正常滚动
        {
            // After a snap the counter keeps going negative, but the refresh methods reset it to 1
            // before the next use.
            if (0 >= delayBoyFrameCount)
            {
                isNeedRefreshBoy = false;
                boyTalk.verticalNormalizedPosition = 0;
            }
            --delayBoyFrameCount;
        }

        if (isNeedRefreshGirl)
        {
            if (0 >= delayGirlFrameCount)
            {
                isNeedRefreshGirl = false;
                girlTalk.verticalNormalizedPosition = 0;
            }
            --delayGirlFrameCount;
        }

        // The response timer only counts while stepNumber is a valid round; otherwise the flag
        // stays set and no time accumulates.
        if (isDelayShowResponse && 0 <= stepNumber && stepNumber < chatAction.Count)//延时回复
        {
            fTempTimeCalResponse += Time.deltaTime;
            float delayTime = 0.0f;
            // An empty delay list means zero delay, so the question shows on the first frame. A
            // non-empty list needs an entry for every girlQuestionStep reached.
            if (0 < chatAction[stepNumber].responseDelayTime.Count)
            {
                delayTime = chatAction[stepNumber].responseDelayTime[girlQuestionStep];
            }

            if (delayTime <= fTempTimeCalResponse)
            {
                fTempTimeCalResponse = 0.0f;
                isDelayShowResponse = false;

                if (0 < chatAction[stepNumber].questionGroup.Count)
                {
                    // isContinue stays true while more questions remain. Example: questionGroup
                    // [2, 3] shows item2 at step 0 and continues, then shows item3 at step 1 and
                    // moves to the answer stage.
                    bool isContinue = girlQuestionStep + 1 < chatAction[stepNumber].questionGroup.Count;
                    RefreshNextChat(chatAction[stepNumber].questionGroup[girlQuestionStep] - 1, isContinue);
                }
                else
                {
                    // A round without questions goes straight to the answer-group stage.
                    isDelayShowChoose = true;
                }

            }
        }

        if (isDelayShowChoose)
        {
            fTempTimeCalChoose += Time.deltaTime;
            if (0 <= stepNumber && stepNumber < chatAction.Count)
            {
                if (chatAction[stepNumber].chooseDelayTime <= fTempTimeCalChoose)
                {
                    fTempTimeCalChoose = 0.0f;
                    isDelayShowChoose = false;

                    // answerGroup is 1-based. A value of 0 or less means the round has no choice,
                    // so it ends by itself and the next round is checked without waiting for a
                    // click.
                    if (0 < chatAction[stepNumber].answerGroup)
                    {
                        RefreshAnswerOption(chatAction[stepNumber].answerGroup - 1);
                    }
                    else
                    {
                        ++stepNumber;

                        //是否到了最后一步
                        CheckNextChat();
                    }
                }

            }

        }

        // The mask stage hides every bubble, sets the text, moves the mask to the origin and
        // restarts its tween. The tween's completion, not Update, then starts the girl's
        // responses.
        if (isDelayShowMask)
        {
            fTempTimeCalMask += Time.deltaTime;
            if (0 <= stepNumber && stepNumber < chatAction.Count)
            {
                if (chatAction[stepNumber].maskDelayTime <= fTempTimeCalMask)
                {
                    fTempTimeCalMask = 0.0f;
                    isDelayShowMask = false;

                    HideAllBoyTalk();
                    HideAllGirlTalk();

                    if (null != txtMask)
                    {
                        txtMask.text = chatAction[stepNumber].maskContent;
                    }

                    if (null != recttranMask)
                    {
                        recttranMask.anchoredPosition = Vector2.zero;
                    }

                    if (null != tweenMask)
                    {
                        tweenMask.gameObject.SetActive(true);
                        tweenMask.DORestart(false);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Drops the item lists. The refresh and hide methods check for null, so later calls to them do
    /// nothing.
    /// </summary>
    public void OnClose()
    {
        if (null != lstAnswerOption)
        {
            lstAnswerOption.Clear();
            lstAnswerOption = null;
        }

        if (null != lstAnswerButton)
        {
            lstAnswerButton.Clear();
            lstAnswerButton = null;
        }


        if (null != lstGirlTalk)
        {
            lstGirlTalk.Clear();
            lstGirlTalk = null;
        }

        if (null != lstBoyTalk)
        {
            lstBoyTalk.Clear();
            lstBoyTalk = null;
        }
    }

    private void RefreshAnswerOption(int index)
    {
        if (null == lstAnswerOption)
        {
            return;
        }

        for (int i = 0; i < lstAnswerOption.Count; ++i)
        {
            // Shows only the group at index; any index out of range, such as int.MaxValue, hides
            // every group.
            lstAnswerOption[i].gameObject.SetActive(i == index);
        }
    }

    private void RefreshGirlTalk(int index)
    {
        // An index beyond the list is ignored, which also skips the sound and the scroll.
        if (null == lstGirlTalk || lstGirlTalk.Count <= index)
        {
            return;
        }

        AudioManager.Instance.PlayUISound(AudioConfig.girlChat, 0.5f);//这里播放音效，不在ShowSoundItemStart，因为等待时间过长

        lstGirlTalk[index].gameObject.SetActive(true);

        // Arms the one-frame-delayed scroll in Update so the new item is in view.
        delayGirlFrameCount = 1;

        isNeedRefreshGirl = true;

    }

    private void HideAllGirlTalk()
    {
        if (null == lstGirlTalk)
        {
            return;
        }

        for (int i = 0; i < lstGirlTalk.Count; ++i)
        {
            lstGirlTalk[i].gameObject.SetActive(false);
        }
    }

    private void RefreshBoyTalk(int index)
    {
        if (null == lstBoyTalk || lstBoyTalk.Count <= index)
        {
            return;
        }

        lstBoyTalk[index].gameObject.SetActive(true);

        delayBoyFrameCount = 1;
        isNeedRefreshBoy = true;
    }

    private void HideAllBoyTalk()
    {
        if (null == lstBoyTalk)
        {
            return;
        }

        for (int i = 0; i < lstBoyTalk.Count; ++i)
        {
            lstBoyTalk[i].gameObject.SetActive(false);
        }
    }

    private void OnAnswerButtonClick(int groupID, int answerID)
    {
        // Clicks are ignored while a girl response is pending.
        if (isDelayShowResponse)
        {
            return;
        }

        // Reveals the chosen boy item through the row-major layout built in Init.
        RefreshBoyTalk(groupID * optionNumber + answerID);
        // int.MaxValue matches no group, so this hides all answer groups.
        RefreshAnswerOption(int.MaxValue);

        ++stepNumber;//阶段加一
        CheckNextChat();

    }

    private void CheckNextChat()
    {
        // Example: with three rounds, answering round index 2 makes stepNumber 3, so the finish
        // callback runs here.
        if (stepNumber < chatAction.Count)//是否到了最后一步
        {

            // A round with empty maskContent starts its girl responses at once; otherwise the mask
            // stage runs first.
            if (string.IsNullOrEmpty(chatAction[stepNumber].maskContent))
            {
                isDelayShowResponse = true;
                girlQuestionStep = 0;
            }
            else
            {
                //黑幕
                isDelayShowMask = true;
            }

        }
        else
        {
            if (null != onChatFinish)//调用回调函数通知结束
            {
                onChatFinish();
            }
        }
    }

    public delegate void AnswerChooseDelegate(int groupID, int answerID);//选择回复的回调
    public class AnswerButton//每次选择的状态数据
    {

        public AnswerButton(Button btn, int nGroupID, int nAnswerID, AnswerChooseDelegate callback)
        {
            if (null == btn)
            {
                Debug.LogError("AswerGroup root is null.");
            }

            button = btn;
            groupID = nGroupID;
            answerID = nAnswerID;
            this.answerCallback = callback;
            // Each click reports the group and option fixed at construction, so a single handler
            // serves all buttons.
            button.onClick.AddListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            if (null != answerCallback)
            {
                answerCallback(groupID, answerID);
            }
        }

        public int optionNumber;

        public int groupID;

        public int answerID;

        private AnswerChooseDelegate answerCallback;

        public Button button;

    }

    #region chat girl action
    /// <summary>
    /// nIndex is 0-based into lstGirlTalk. If more questions remain, the response timer is rearmed
    /// for the next question; otherwise the answer-stage timer starts.
    /// </summary>
    private void RefreshNextChat(int nIndex, bool isContinue)
    {
        RefreshGirlTalk(nIndex);

        if (isContinue)
        {
            isDelayShowResponse = true;
            ++girlQuestionStep;//进入下一轮女孩的提问
        }
        else
        {
            isDelayShowChoose = true;
        }

    }

    #endregion

    #region black mask
    /// <summary>
    /// Restarts the current round from its first question once the mask tween ends.
    /// </summary>
    private void OnBlackMaskComplete()
    {
        isDelayShowResponse = true;
        girlQuestionStep = 0;
    }
    #endregion

}
