/*
 * Plays a fixed-length, strictly alternating chat from prebuilt scene items. In each round the
 * girl's item shows, that round's answer group appears after a delay, and the chosen option
 * reveals the boy's item. Init takes the round and option counts, per-round delays, a list of
 * wrong choices and a finish callback, and finds all items by name. OnStart shows round 0; after
 * that, timers in Update indexed by stepNumber pace the rounds. When stepNumber reaches
 * chatNumber, the callback receives whether any chosen option was listed as wrong.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatToGirlItem : MonoBehaviour
{
    private int chatNumber;

    private int optionNumber;

    private int stepNumber = 0;

    private bool isNeedRefreshBoy = false;

    private bool isNeedRefreshGirl = false;

    private int delayBoyFrameCount;

    private int delayGirlFrameCount;

    private bool isDelayShowResponse = false;

    private bool isDelayShowChoose = false;

    private float fTempTimeCalResponse;
    private float fTempTimeCalChoose;

    private Action<bool> onChatFinish;

    private List<float> lstGirlResponseDelayTime;

    private List<float> lstBoyChooseItemDelayTime;

    /// <summary>
    /// Set to true by the first wrong choice and only reset by Init, so a single wrong answer marks
    /// the whole chat.
    /// </summary>
    private bool isAnswerWrong = false;

    private Transform tranRoot;

    private ScrollRect girlTalk;

    private ScrollRect boyTalk;

    private List<Transform> lstGirlTalk;

    private List<Transform> lstBoyTalk;

    private List<Transform> lstAnswerOption;

    private List<AnswerButton> lstAnswerButton;

    /// <summary>
    /// Held by reference; each click's group and option are compared against its groupID and
    /// chooseID.
    /// </summary>
    private List<WrongAnswer> lstWrongChoose;

    /// <summary>
    /// Delay lists shorter than nChatNumber are padded with 0 in place, so the caller's lists grow
    /// as well, and are then copied. Example: chatNumber 3 with girl delays [1.5] becomes [1.5, 0,
    /// 0].
    /// </summary>
    public void Init(int nChatNumber, int nOptionNumber, List<float> lstGirlResponse, List<float> lstBoyChoose, List<WrongAnswer> lstWrongAnswer, Action<bool> onFinish)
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

            chatNumber = nChatNumber;
            optionNumber = nOptionNumber;
            onChatFinish = onFinish;
            stepNumber = 0;
            delayBoyFrameCount = 1;
            delayGirlFrameCount = 1;
            isAnswerWrong = false;
            lstWrongChoose = lstWrongAnswer;


            while (lstGirlResponse.Count < chatNumber)
            {
                lstGirlResponse.Add(0.0f);
            }

            while (lstBoyChoose.Count < chatNumber)
            {
                lstBoyChoose.Add(0.0f);
            }

            lstGirlResponseDelayTime = new List<float>(lstGirlResponse.ToArray());
            lstBoyChooseItemDelayTime = new List<float>(lstBoyChoose.ToArray());

            girlTalk = tranRoot.Find("ScrollViewTop").GetComponent<ScrollRect>();
            boyTalk = tranRoot.Find("ScrollViewBottom").GetComponent<ScrollRect>();
            lstAnswerOption = new List<Transform>();
            lstAnswerButton = new List<AnswerButton>();
            lstGirlTalk = new List<Transform>();
            lstBoyTalk = new List<Transform>();

            for (int i = 0; i < chatNumber; i++)
            {
                Transform tranGirlTalkItem = girlTalk.transform.Find("Viewport/Content/item" + (i + 1));
                // Girl items start hidden and are turned on one per round by RefreshGirlTalk.
                tranGirlTalkItem.gameObject.SetActive(false);
                lstGirlTalk.Add(tranGirlTalkItem);

                Transform tranAnswerGroup = tranRoot.Find("answergroup" + (i + 1));
                lstAnswerOption.Add(tranAnswerGroup);

                for (int j = 0; j < optionNumber; ++j)
                {
                    // Boy items are stored row-major, so round i, option j sits at
                    // i*optionNumber+j. There is one answer group per round, so the group index
                    // equals the round index.
                    Transform tranBoyTalkItem = boyTalk.transform.Find("Viewport/Content/item" + (i + 1) + "_" + (j + 1));
                    tranBoyTalkItem.gameObject.SetActive(false);
                    lstBoyTalk.Add(tranBoyTalkItem);

                    Button btnChoose = tranAnswerGroup.Find("choose" + (j + 1)).GetComponent<Button>();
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
        if (isNeedRefreshBoy)
        {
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

        if (isDelayShowResponse)
        {
            fTempTimeCalResponse += Time.deltaTime;
            // After a click, this waits for the delay of the round just answered, then advances.
            // Once stepNumber passes the list end, the check never holds and the flag stays set.
            if (0 <= stepNumber && stepNumber < lstGirlResponseDelayTime.Count && lstGirlResponseDelayTime[stepNumber] <= fTempTimeCalResponse)
            {
                fTempTimeCalResponse = 0.0f;
                isDelayShowResponse = false;
                RefreshNextChat();
            }
        }

        if (isDelayShowChoose)
        {
            fTempTimeCalChoose += Time.deltaTime;
            // Indexed by the round whose girl item just appeared, because RefreshNextChat
            // increments stepNumber before showing it.
            if (0 <= stepNumber && stepNumber < lstBoyChooseItemDelayTime.Count && lstBoyChooseItemDelayTime[stepNumber] <= fTempTimeCalChoose)
            {
                fTempTimeCalChoose = 0.0f;
                isDelayShowChoose = false;
                RefreshAnswerOption(stepNumber);
            }
        }
    }

    /// <summary>
    /// Shows round 0's girl item and its answers at once. RefreshGirlTalk also arms the choose
    /// timer, which shows the same group again after its delay.
    /// </summary>
    public void OnStart()
    {
        RefreshGirlTalk(stepNumber);
        RefreshAnswerOption(stepNumber);
    }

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

    /// <summary>
    /// Shows only the group at index; int.MaxValue hides them all.
    /// </summary>
    private void RefreshAnswerOption(int index)
    {
        if (null == lstAnswerOption)
        {
            return;
        }

        for (int i = 0; i < lstAnswerOption.Count; ++i)
        {
            lstAnswerOption[i].gameObject.SetActive(i == index);
        }
    }

    private void RefreshGirlTalk(int index)
    {
        if (null == lstGirlTalk || lstGirlTalk.Count <= index)
        {
            return;
        }

        AudioManager.Instance.PlayUISound(AudioConfig.girlChat, 0.5f);//这里播放音效，不在ShowSoundItemStart，因为等待时间过长

        lstGirlTalk[index].gameObject.SetActive(true);

        delayGirlFrameCount = 1;

        isNeedRefreshGirl = true;

        // Every shown girl item arms the answer timer, so each round's options follow that round's
        // choose delay.
        isDelayShowChoose = true;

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

    public delegate void AnswerChooseDelegate(int groupID, int answerID);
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
            this.answerCallback = callback;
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

    private void OnAnswerButtonClick(int groupID, int answerID)
    {
        if (isDelayShowResponse)
        {
            return;
        }

        // Only the current round's buttons count; clicks on other groups are ignored.
        if (stepNumber != groupID)
        {
            return;
        }

        // A null wrong-answer list means no choice can be wrong.
        if (null != lstWrongChoose)
        {
            for (int i = 0; i < lstWrongChoose.Count; ++i)
            {
                if (lstWrongChoose[i].groupID == groupID && lstWrongChoose[i].chooseID == answerID)
                {
                    isAnswerWrong = true;
                    break;
                }
            }
        }

        // Arms the response timer and cancels any pending option display, so the hidden group does
        // not reappear.
        isDelayShowResponse = true;
        isDelayShowChoose = false;
        fTempTimeCalChoose = 0.0f;

        RefreshBoyTalk(groupID * optionNumber + answerID);
        RefreshAnswerOption(int.MaxValue);

    }

    private void RefreshNextChat()
    {
        ++stepNumber;
        RefreshGirlTalk(stepNumber);
        // Example: with chatNumber 2, the second answer moves stepNumber to 2. RefreshGirlTalk
        // ignores index 2, the callback fires, and later clicks no longer match stepNumber.
        if (chatNumber <= stepNumber && null != onChatFinish)
        {
            onChatFinish(isAnswerWrong);
        }
    }

}
