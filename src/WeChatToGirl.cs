/*
 * Plays a scripted chat in rounds. Init gathers the girl message objects, the boy reply objects
 * and the answer button groups by child name. Update then moves the current ChatAction through
 * timer stages, each switched on by a flag: an optional black mask with text, the girl messages
 * shown one at a time after their delays, and then an answer group after chooseDelayTime. Clicking
 * an answer shows the matching boy reply, hides the choices, advances stepNumber and calls
 * CheckNextChat. CheckNextChat starts the next round or, after the last round, calls the finish
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeChatToGirl : MonoBehaviour
{
    /// <summary>
    /// Both indices are zero-based as Init builds them: the group is the answer group and the
    /// answer is the choice within it.
    /// </summary>
    public delegate void AnswerChooseDelegate(int groupID, int answerID);

    /// <summary>
    /// Binds one button to its group and answer pair and forwards its clicks to the shared
    /// callback.
    /// </summary>
    public class AnswerButton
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
            answerCallback = callback;
            button.onClick.AddListener(OnButtonClick);
        }

        void OnButtonClick()
        {
            if (null != answerCallback)
            {
                answerCallback(groupID, answerID);
            }
        }

        public int optionNumber;
        public Button button;
        public int groupID;
        public int answerID;
        AnswerChooseDelegate answerCallback;
    }

	[Header("女孩对话次数")]
    public int girlChatNumber = 0;
    [Header("男孩对话次数")]
    public int boyChatNumber = 0;
    [Header("回复可选择数")]
    public int optionNumber = 0;
    [Header("每轮对话数据")]
    public List<ChatAction> chatAction;

    /// <summary>
    /// Index of the current round in chatAction.
    /// </summary>
    int stepNumber = 0;
    /// <summary>
    /// Index into the current round's questionGroup and responseDelayTime.
    /// </summary>
    int girlQuestionStep = 0;
    bool isNeedRefreshTalk = false;
    /// <summary>
    /// Frames to wait before the scroll view is moved to the bottom after a message appears.
    /// </summary>
    int delayFrameCount = 0;
    /// <summary>
    /// Stage flags read in Update. Each one runs its own timer and clears itself when that timer
    /// ends.
    /// </summary>
    bool isDelayShowResponse = false;
    bool isDelayShowChoose = false;
    bool isDelayShowMask = false;
    float fTempTimeCalResponse = 0f;
    float fTempTimeCalChoose = 0f;
    float fTempTimeCalMask = 0f;

    System.Action onChatFinish = null;

    Transform tranRoot = null;
    RectTransform recttranMask = null;
    DOTweenAnimation tweenMask = null;
    Text txtMask = null;
    ScrollRect srTalk = null;
    List<Transform> lstGirlTalk = null;
    List<Transform> lstBoyTalk = null;
    List<Transform> lstAnswerOption = null;
    List<AnswerButton> lstAnswerButton = null;

    /// <summary>
    /// Any exception in the lookups is caught and logged, which leaves the lists only partly
    /// filled. Boy replies are stored group by group, so with optionNumber 3, group 1 and answer 2
    /// land at index 1*3+2 = 5.
    /// </summary>
    public void Init(System.Action onFinish)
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
            delayFrameCount = 1;
            recttranMask = tranRoot.Find("mask").GetComponent<RectTransform>();
            tweenMask = tranRoot.Find("mask").GetComponent<DOTweenAnimation>();
            // hasOnComplete makes the tween raise onComplete, which starts the round's girl
            // messages once the mask animation ends.
            tweenMask.hasOnComplete = true;
            tweenMask.onComplete.AddListener(OnBlackMaskComplete);
            txtMask = tranRoot.Find("mask/txt").GetComponent<Text>();
            srTalk = tranRoot.Find("ScrollView").GetComponent<ScrollRect>();
            lstAnswerOption = new List<Transform>();
            lstAnswerButton = new List<AnswerButton>();
            lstGirlTalk = new List<Transform>();
            lstBoyTalk = new List<Transform>();
            for (int i = 0; i < girlChatNumber; ++i)
            {
                Transform tran = srTalk.transform.Find("Viewport/Content/girltalk" + (i + 1).ToString());
                lstGirlTalk.Add(tran);
            }
            for (int i = 0; i < boyChatNumber; ++i)
            {
                Transform tranGroup = tranRoot.Find("answergroup" + (i + 1).ToString());
                lstAnswerOption.Add(tranGroup);

                // build boy talk items
                for (int j = 0; j < optionNumber; ++j)
                {
                    Transform tran = srTalk.transform.Find("Viewport/Content/boytalk" + (i + 1).ToString() + "_" + (j + 1).ToString());
                    // Every boy reply starts hidden and appears only when its answer is clicked.
                    tran.gameObject.SetActive(false);
                    lstBoyTalk.Add(tran);
                    Button btn = tranGroup.Find("choose" + (j + 1).ToString()).GetComponent<Button>();
                    lstAnswerButton.Add(new AnswerButton(btn, i, j, OnAnswerButtonClick));
                }
            }
            
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    void Update()
    {
        if (isNeedRefreshTalk)
        {
            // With delayFrameCount at 1, the first frame lowers it to 0 and the next frame
            // scrolls. The one-frame wait gives the layout time to include the new message.
            // verticalNormalizedPosition 0 is the bottom of the scroll view.
            if(0 >= delayFrameCount)
            {
                isNeedRefreshTalk = false;
                srTalk.verticalNormalizedPosition = 0f;
            }
            --delayFrameCount;
        }

        if (isDelayShowResponse)
        {
            if (0 <= stepNumber && stepNumber < chatAction.Count)
            {
                fTempTimeCalResponse += Time.deltaTime;
                float fDelayTime = 0f;
                // An empty delay list means no wait. Otherwise it is indexed by girlQuestionStep,
                // so it needs one entry per question.
                if (0 < chatAction[stepNumber].responseDelayTime.Count)
                {
                    fDelayTime = chatAction[stepNumber].responseDelayTime[girlQuestionStep];
                }
                if (fTempTimeCalResponse >= fDelayTime)
                {
                    fTempTimeCalResponse = 0f;
                    isDelayShowResponse = false;
                    if (0 < chatAction[stepNumber].questionGroup.Count)
                    {
                        // questionGroup holds 1-based message numbers. [4,5] shows girltalk4 and
                        // continues, then girltalk5 and moves on to the choose stage.
                        bool isContinue = ((girlQuestionStep + 1) < chatAction[stepNumber].questionGroup.Count);
                        RefreshNextChat(chatAction[stepNumber].questionGroup[girlQuestionStep] - 1, isContinue);
                    }
                    else
                    {
                        // A round with no girl messages goes straight to the choose stage.
                        isDelayShowChoose = true;
                    }
                }
            }
        }
        if(isDelayShowChoose)
        {
            fTempTimeCalChoose += Time.deltaTime;
            if (0 <= stepNumber && stepNumber < chatAction.Count)
            {
                if (fTempTimeCalChoose >= chatAction[stepNumber].chooseDelayTime)
                {
                    fTempTimeCalChoose = 0f;
                    isDelayShowChoose = false;
                    // answerGroup is 1-based. A value of 0 or less means the round has no choice,
                    // so it ends on its own and the next round begins.
                    if (0 < chatAction[stepNumber].answerGroup)
                    {
                        RefreshAnswerOption(chatAction[stepNumber].answerGroup - 1);
                    }
                    else
                    {
                        stepNumber++;
                        CheckNextChat();
                    }
                }
            }
        }
        if(isDelayShowMask)
        {
            fTempTimeCalMask += Time.deltaTime;
            if (0 <= stepNumber && stepNumber < chatAction.Count)
            {
                if (fTempTimeCalMask >= chatAction[stepNumber].maskDelayTime)
                {
                    fTempTimeCalMask = 0f;
                    isDelayShowMask = false;
                    // The mask stage clears the whole chat history before it shows the mask text
                    // and replays the tween.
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
                        tweenMask.DORestart();
                    }
                }
            }
        }
    }

    /// <summary>
    /// With the lists set to null, the refresh and hide methods return early after close.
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

    void RefreshAnswerOption(int index)
    {
        if (null == lstAnswerOption)
        {
            return;
        }
        for (int i = 0; i < lstAnswerOption.Count; ++i)
        {
            // An index outside the list, such as int.MaxValue, hides every group.
            lstAnswerOption[i].gameObject.SetActive(i == index);
        }
    }

    void RefreshGirlTalk(int index)
    {
        if (null == lstGirlTalk || lstGirlTalk.Count <= index)
        {
            return;
        }
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.girlChat, 0.5f);
        lstGirlTalk[index].gameObject.SetActive(true);
        delayFrameCount = 1;
        isNeedRefreshTalk = true;
    }

    void HideAllGirlTalk()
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

    void RefreshBoyTalk(int index)
    {
        if (null == lstBoyTalk || lstBoyTalk.Count <= index)
        {
            return;
        }
        lstBoyTalk[index].gameObject.SetActive(true);
        delayFrameCount = 1;
        isNeedRefreshTalk = true;
    }

    void HideAllBoyTalk()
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

    void OnAnswerButtonClick(int groupID, int answerID)
    {
        // Clicks are ignored while a girl response is still pending.
        if (isDelayShowResponse)
        {
            return;
        }
        RefreshBoyTalk(groupID * optionNumber + answerID);
        RefreshAnswerOption(int.MaxValue);
        stepNumber++;
        CheckNextChat();
    }

    /// <summary>
    /// Rounds with mask text go through the mask stage first; the others begin their girl messages
    /// at the first question.
    /// </summary>
    void CheckNextChat()
    {
        if (stepNumber < chatAction.Count)
        {
            if (string.IsNullOrEmpty(chatAction[stepNumber].maskContent))
            {
                isDelayShowResponse = true;
                girlQuestionStep = 0;
            }
            else
            {
                isDelayShowMask = true;
            }
        }
        else
        {
            // This is reached once stepNumber passes the last round, and the callback may be null.
            if (null != onChatFinish)
            {
                onChatFinish();
            }
        }
    }

    void RefreshNextChat(int nIndex, bool isContinue)
    {
        RefreshGirlTalk(nIndex);
        if (isContinue)
        {
            isDelayShowResponse = true;
            ++girlQuestionStep;
        }
        else
        {
            isDelayShowChoose = true;
        }
    }

    /// <summary>
    /// Mask completion starts the girl messages of the same round; stepNumber is not changed.
    /// </summary>
    void OnBlackMaskComplete()
    {
        isDelayShowResponse = true;
        girlQuestionStep = 0;
    }
}
