/*
 * Runs one level of a card game. A per-frame day loop in Update counts the day down, lets each
 * state card act in turn, then calls ConsumeTime on currentCard and releases any scheduled builds
 * that are due. Card events arrive through OnEvent and do one of three things: change the three
 * stat properties, create or destroy state and operate cards, or advance the GameStage. Each stat
 * setter and the Day setter redraws its own UI and ends the level through TriggerFail when its
 * limit is reached, and SetGameOver makes the ending happen only once. Operate cards are capped by
 * operateCardMaximum, scenario cards are counted without a cap, and a failure counter is kept in
 * PlayerPrefs between attempts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CardGameController : MonoBehaviour, ICardListener
{
    #region 关卡进度
    /// <summary>
    /// Moved forward by one enum step in PreIntoNextStage; IntoNextStage then picks which stage
    /// setup to run from its value.
    /// </summary>
    public GameStage myGameStage;

    /// <summary>
    /// Drives the Update state machine: None, then DayEffect, Time, StateCard, ProcessCard and
    /// Finish. Finish falls to the default case, so the loop idles until processStatus is set back
    /// to None.
    /// </summary>
    public ProcessStatus processStatus;
    public Card currentCard;

    [Header("操作卡最大数量")]
    public int operateCardMaximum;

    [Header("每段剧情卡数量")]
    public int eachStageNumber;

    /// <summary>
    /// Length in seconds of the DayEffect phase. timer builds up toward it and is reset to 0 when
    /// the day ticks.
    /// </summary>
    public float timeInterval;
    public float timer;

    public int currentDay;
    /// <summary>
    /// A day above 0 and at or below this count shows a countdown digit, taken from the dayCDRoot
    /// children named "1" up to this number.
    /// </summary>
    public int startCDNumber;
    public GameObject dayCDRoot;
    public string dayFailTips;

    [Header("数字缩放动画的速度")]
    public float numAnimSpeed;

    #endregion

    #region state

    [Header("沮丧")] public int currentDepression;
    public int maxDepression;
    public int maxDepressionDiff2;
    public int maxDepressionDiff3;
    public Text depressionText;
    public Text depressMaxTex;
    public GameObject depressionGo;
    public GameObject depressionEffect;
    public int depressionThresholdLevel1;
    public int depressionThresholdLevel2;
    public int depressionThresholdDiff2Level1;
    public int depressionThresholdDiff2Level2;
    public int depressionThresholdDiff3Level1;
    public int depressionThresholdDiff3Level2;
    public GameObject depressionEffect1;
    public GameObject depressionEffect2;
    public string depressionFailTips;
    /// <summary>
    /// Set by DismissFromPeace. The Depression setter then returns at once, so the value, its
    /// display and its fail check stay frozen.
    /// </summary>
    private bool notCareDepression;

    [Header("恐惧")] public int currentFear;
    public int maxFear;
    public int maxFearDiff2;
    public int maxFearDiff3;
    public Text fearText;
    public Text fearMaxTex;
    public GameObject fearGo;
    public GameObject firstFearCardGo;
    public GameObject fearEffect;
    public int fearThresholdLevel1;
    public int fearThresholdLevel2;
    public int fearThresholdDiff2Level1;
    public int fearThresholdDiff2Level2;
    public int fearThresholdDiff3Level1;
    public int fearThresholdDiff3Level2;
    public GameObject fearEffect1;
    public GameObject fearEffect2;
    public string fearFailTips;
    private bool notCareFear;

    public int Depression
    {
        get { return currentDepression; }
        set
        {
            if (notCareDepression)
            {
                return;
            }
            // Negative results are clamped to 0; for example 2 + (-5) gives 0.
            value = value > 0 ? value : 0;
            if (currentDepression != value)
            {
                // Turning the effect off and on again re-triggers whatever runs when it is
                // enabled. This only happens when the value really changes, so setting the same
                // value plays no effect.
                depressionEffect.SetActive(false);
                depressionEffect.SetActive(true);
                animDepression.Play("scale");
            }
            currentDepression = value;
            depressionText.text = currentDepression.ToString();
            depressMaxTex.text = maxDepression.ToString();
            // There are three bands. Below Level1 no effect shows; from Level1 up to but not
            // including Level2 only effect1 shows; at Level2 or more only effect2 shows. With
            // Level1 5 and Level2 8, a value of 6 shows effect1 and 8 shows effect2. Each
            // SetActive is guarded by activeSelf, so an effect already in the right state is not
            // reset.
            if (depressionThresholdLevel1 <= currentDepression)
            {
                if (currentDepression < depressionThresholdLevel2)
                {
                    if (!depressionEffect1.activeSelf)
                    {
                        depressionEffect1.SetActive(true);
                    }
                    if (depressionEffect2.activeSelf)
                    {
                        depressionEffect2.SetActive(false);
                    }
                }
                else
                {
                    if (depressionEffect1.activeSelf)
                    {
                        depressionEffect1.SetActive(false);
                    }
                    if (!depressionEffect2.activeSelf)
                    {
                        depressionEffect2.SetActive(true);
                    }
                }
            }
            else
            {
                if (depressionEffect1.activeSelf)
                {
                    depressionEffect1.SetActive(false);
                }
                if (depressionEffect2.activeSelf)
                {
                    depressionEffect2.SetActive(false);
                }
            }

            // Reaching the maximum ends the level. Finish stops the Update loop, and TriggerFail
            // shows the end popup with this stat's tips.
            if (currentDepression >= maxDepression)
            {
                processStatus = ProcessStatus.Finish;
                TriggerFail(depressionFailTips);
            }
        }
    }

    public int Fear
    {
        get { return currentFear; }
        // Works like Depression, with the same clamp, effect bands and fail limit, but uses the
        // fear fields and is frozen by notCareFear.
        set
        {
            if (notCareFear)
            {
                return;
            }
            value = value > 0 ? value : 0;
            if (currentFear != value)
            {
                fearEffect.SetActive(false);
                fearEffect.SetActive(true);
                animFear.Play("scale");
            }
            currentFear = value;
            fearText.text = currentFear.ToString();
            fearMaxTex.text = maxFear.ToString();
            if (fearThresholdLevel1 <= currentFear)
            {
                if (currentFear < fearThresholdLevel2)
                {
                    if (!fearEffect1.activeSelf)
                    {
                        fearEffect1.SetActive(true);
                    }
                    if (fearEffect2.activeSelf)
                    {
                        fearEffect2.SetActive(false);
                    }
                }
                else
                {
                    if (fearEffect1.activeSelf)
                    {
                        fearEffect1.SetActive(false);
                    }
                    if (!fearEffect2.activeSelf)
                    {
                        fearEffect2.SetActive(true);
                    }
                }
            }
            else
            {
                if (fearEffect1.activeSelf)
                {
                    fearEffect1.SetActive(false);
                }
                if (fearEffect2.activeSelf)
                {
                    fearEffect2.SetActive(false);
                }
            }

            if (currentFear >= maxFear)
            {
                processStatus = ProcessStatus.Finish;
                TriggerFail(fearFailTips);
            }
        }
    }

    [Header("愤怒")] public int currentAngry;
    public int maxAngry;
    public int maxAngryDiff2;
    public int maxAngryDiff3;
    public Text angryText;
    public Text angryMaxTex;
    public GameObject angryGo;
    public GameObject firstAngryCardGo;
    public GameObject angryEffect;
    public int angryThresholdLevel1;
    public int angryThresholdLevel2;
    public int angryThresholdDiff2Level1;
    public int angryThresholdDiff2Level2;
    public int angryThresholdDiff3Level1;
    public int angryThresholdDiff3Level2;
    public GameObject angryEffect1;
    public GameObject angryEffect2;
    public string angryFailTips;
    private bool notCareAngry;

    public int Angry
    {
        get { return currentAngry; }
        // Works like Depression, with the same clamp, effect bands and fail limit, but uses the
        // angry fields and is frozen by notCareAngry.
        set
        {
            if (notCareAngry)
            {
                return;
            }
            value = value > 0 ? value : 0;
            if (currentAngry != value)
            {
                angryEffect.SetActive(false);
                angryEffect.SetActive(true);
                animAngry.Play("scale");
            }
            currentAngry = value;
            angryText.text = currentAngry.ToString();
            angryMaxTex.text = maxAngry.ToString();
            if (angryThresholdLevel1 <= currentAngry)
            {
                if (currentAngry < angryThresholdLevel2)
                {
                    if (!angryEffect1.activeSelf)
                    {
                        angryEffect1.SetActive(true);
                    }
                    if (angryEffect2.activeSelf)
                    {
                        angryEffect2.SetActive(false);
                    }
                }
                else
                {
                    if (angryEffect1.activeSelf)
                    {
                        angryEffect1.SetActive(false);
                    }
                    if (!angryEffect2.activeSelf)
                    {
                        angryEffect2.SetActive(true);
                    }
                }
            }
            else
            {
                if (angryEffect1.activeSelf)
                {
                    angryEffect1.SetActive(false);
                }
                if (angryEffect2.activeSelf)
                {
                    angryEffect2.SetActive(false);
                }
            }

            if (currentAngry >= maxAngry)
            {
                processStatus = ProcessStatus.Finish;
                TriggerFail(angryFailTips);
            }
        }
    }

    public int Day
    {
        get { return currentDay; }
        set
        {
            // A negative value is ignored and the current day is kept. 0 is accepted and fails the
            // level below.
            currentDay = value >= 0 ? value : currentDay;
            // The day shows as two digit objects. For example 40 gives tenNum 4 and oneNum 0, so
            // only child "4" under bg1 and child "0" under bg2 stay active.
            int tenNum = currentDay / 10;
            for (int i = 0; i < lstDayTenNum.Count; i++)
            {
                lstDayTenNum[i].SetActive(tenNum == i);
            }
            int oneNum = currentDay % 10;
            for (int i = 0; i < lstDayOneNum.Count; i++)
            {
                lstDayOneNum[i].SetActive(oneNum == i);
            }
            // In the final countdown the matching digit shows. With startCDNumber 5 and day 3,
            // lstDayCDNum[2] (the child named "3") is enabled, the tween restarts and the device
            // vibrates; OnDayCDTweenComplete hides it again.
            if (0 < currentDay && currentDay <= startCDNumber)
            {
                lstDayCDNum[currentDay - 1].gameObject.SetActive(true);
                dayCDRoot.SetActive(true);
                dayCDRoot.GetComponent<DOTweenAnimation>().DORestart();
                Handheld.Vibrate();
            }

            // Running out of days ends the level the same way a stat reaching its maximum does.
            if (currentDay <= 0)
            {
                processStatus = ProcessStatus.Finish;
                TriggerFail(dayFailTips);
            }
        }
    }

    #endregion

    private void Start()
    {
        // Background music stays paused until the opening animation ends in WaitForCloseStartAnim.
        SingletonForMono<AudioManager>.Instance.PauseBackgroundSound();

        SingletonForMono<GameScene>.Instance.TrySaveSceneID(0);
        SolvoRioManager.AddLevelStageEvent(1, SingletonForMono<GameScene>.Instance.sceneID);
        UMengSDKManager.AddLevelStartEvent(1, SingletonForMono<GameScene>.Instance.sceneID);

        // Digits are looked up by child name "0", "1" and so on, so lstDayTenNum[i] is the digit i
        // that the Day setter enables.
        lstDayTenNum = new List<GameObject>();
        Transform bg1 = transform.Find("bg/head/day/bg1");
        for (int i = 0; i < bg1.childCount; i++)
        {
            lstDayTenNum.Add(bg1.Find(i.ToString()).gameObject);
        }
        lstDayOneNum = new List<GameObject>();
        Transform bg2 = transform.Find("bg/head/day/bg2");
        for (int i = 0; i < bg2.childCount; i++)
        {
            lstDayOneNum.Add(bg2.Find(i.ToString()).gameObject);
        }

        // Assigning through the setters refreshes the text, the effects and the day digits at
        // once.
        Depression = 0;
        Day = currentDay;
        processStatus = ProcessStatus.None;
        curOperateCardNumber = 0;
        // The scenario counter starts at 1, and RefreshNumber adds it to curOperateCardNumber to
        // choose which counter digit to show.
        curScenarioCardNumber = 1;
        scenarioCardAppearNumber = 0;
        isHaveIdleCard = false;
        isPlayReduceStageNumber = false;

        goDelMask.GetComponent<Button>().onClick.AddListener(OnClickDelMask);
        btnDel = goDelMask.transform.Find("btn").GetComponent<Button>();
        btnDel.onClick.AddListener(OnClickBtnDelete);
        animDepression = depressionText.GetComponent<Animator>();
        animFear = fearText.GetComponent<Animator>();
        animAngry = angryText.GetComponent<Animator>();
        animDepression.speed = numAnimSpeed;
        animFear.speed = numAnimSpeed;
        animAngry.speed = numAnimSpeed;
        operateCardEffect.GetComponent<Animator>().speed = optCardEffectSpeed;

        // Counter children are named from "1", so lstOptNum[i] holds the digit i + 1.
        Transform father = transform.Find("bg/operatebg/num");
        lstOptNum = new List<GameObject>();
        for (int i = 1; i <= father.childCount; i++)
        {
            lstOptNum.Add(father.Find(i.ToString()).gameObject);
        }

        // When the countdown tween completes, OnDayCDTweenComplete hides the digit again.
        DOTweenAnimation daycd = dayCDRoot.GetComponent<DOTweenAnimation>();
        daycd.hasOnComplete = true;
        daycd.onComplete.AddListener(OnDayCDTweenComplete);
        lstDayCDNum = new List<GameObject>();
        for (int i = 1; i <= startCDNumber; i++)
        {
            lstDayCDNum.Add(dayCDRoot.transform.Find(i.ToString()).gameObject);
        }

        // When the dead-time tween completes, OnDeadTimeShowComplete hands control back to the
        // mobile controller during the Peace stage.
        animDeadTime.hasOnComplete = true;
        animDeadTime.onComplete.AddListener(OnDeadTimeShowComplete);

        // Registers for every event type that OnEvent handles.
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.DESTORY_OTHER_CARD, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.DESTORY_MYSELF, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.DESTORY_SELF_OPERATE, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.BUILD_STATE_CARD, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.INTO_NEXT_STAGE, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.BUILD_OPERATE_CARD, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.CHOOSE_CARD_PANEL, this);
        CardEventManager.Instance.AddListener(CARD_EVENT_TYPE.DISMISS_VALUE, this);

        RefreshStageNumber();

        // The mobile controller's finish callback runs the setup for the stage that
        // PreIntoNextStage moved to.
        mobileController.onFinish = IntoNextStage;

        // A stored count above 0 means an earlier attempt failed and was not cleared by a success,
        // a return home or quitting. In that case the controller gets ResetThreshold(1, 0.1f).
        curFailCount = PlayerPrefs.GetInt(cardFailKey);
        if (0 < curFailCount)
        {
            mobileController.GetComponent<MobileInHouseController>().ResetThreshold(1, 0.1f);
        }

        // Each button applies its level's limits and then closes the chooser.
        chooseDiff1.onClick.AddListener(delegate () { SwitchDifficultyLevel(1);});
        chooseDiff2.onClick.AddListener(delegate () { SwitchDifficultyLevel(2);});
        chooseDiff3.onClick.AddListener(delegate () { SwitchDifficultyLevel(3);});

        // Only the first clip's length is used as the wait before the opening animation is hidden.
        fStartAnimLenght = starAnim.runtimeAnimatorController.animationClips[0].length;
        StartCoroutine(WaitForCloseStartAnim());

        // The level waits on the difficulty chooser; the mobile controller stays hidden until
        // SwitchDifficultyLevel enables it.
        difficultyChoose.gameObject.SetActive(true);

        mobileController.gameObject.SetActive(false);
        animObj.SetActive(true);

        optTipsBtn.onClick.AddListener(OnClickBtnOptTips);
        optTipsMask.onClick.AddListener(OnClickOptTipsMask);

        var _systemSettings = GameObject.Find("UI_Settings").GetComponent<UI_SystemSettings>();
        _systemSettings.RegisterGoHomeCallback(ClearCardKey);
    }

    private void Update()
    {
        // After a stage change the progress fill drains from 1 to 0 over sliderPlayTime. With
        // sliderPlayTime 2, after 0.5 s the fill is (2 - 0.5) / 2 = 0.75. This runs before the
        // early return, so it finishes even with no current card or after the game ends.
        if (isPlayReduceStageNumber)
        {
            fStageTimer += Time.deltaTime;
            scenarioSlider.fillAmount = (sliderPlayTime - fStageTimer) / sliderPlayTime;
            if (sliderPlayTime <= fStageTimer)
            {
                fStageTimer = 0.0f;
                isPlayReduceStageNumber = false;
                scenarioSlider.fillAmount = 0.0f;
            }
        }

        // Nothing in the day loop advances without a current card or after the game has ended.
        if (null == currentCard || isFinished)
            return;

        switch (processStatus)
        {
            // Start of a day: the countdown sound plays and the operate-card effect is shown for
            // the DayEffect phase.
            case ProcessStatus.None:
                SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.dayCD, 0.5f);
                EnableOperateCradEffect(true);
                processStatus = ProcessStatus.DayEffect;
                break;

            // After timeInterval seconds the effect is hidden and Day drops by one. Time is set
            // before Day-- so that a Day setter that fails the level can overwrite it with Finish.
            case ProcessStatus.DayEffect:
                timer += Time.deltaTime;
                if (timeInterval < timer)
                {
                    timer = 0;
                    EnableOperateCradEffect(false);
                    processStatus = ProcessStatus.Time;
                    Day--;
                }
                break;

            // The state-card pass begins at index 0. If stateList is empty, HandleState moves
            // straight on to ProcessCard.
            case ProcessStatus.Time:
                //时间走完，开始处理状态卡
                processStatus = ProcessStatus.StateCard;
                stateCardIndex = 0;
                HandleState();

                break;

            // A day ends here. Finish is set before ConsumeTime and CheckBuildCardList, so the
            // loop stops after this frame until processStatus is set back to None.
            case ProcessStatus.ProcessCard:
                //正常操作卡牌，本帧不动

                processStatus = ProcessStatus.Finish;
                //正常处理时间流逝
                currentCard.ConsumeTime();
                CheckBuildCardList();
                break;
            default:
                break;
        }
    }

    private IEnumerator WaitForCloseStartAnim()
    {
        // Waits the length of the first opening clip before hiding the animation and starting the
        // level music.
        yield return new WaitForSeconds(fStartAnimLenght);
        animObj.SetActive(false);
        SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(AudioBackgroundConfig.level1);
        SingletonForMono<AudioManager>.Instance.UnPauseBackgroundSound();
    }

    /// <summary>
    /// Hides the countdown root and the digit for currentDay, which is the digit the Day setter
    /// showed if the day has not changed in between.
    /// </summary>
    private void OnDayCDTweenComplete()
    {
        if (null != dayCDRoot)
        {
            dayCDRoot.SetActive(false);
        }
        if (0 < currentDay && currentDay <= startCDNumber)
        {
            lstDayCDNum[currentDay - 1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Together with ProcessStateCardFinish this forms a callback-driven loop. Each state card
    /// receives ProcessStateCardFinish as its finish callback, which advances stateCardIndex and
    /// calls HandleState again. Once the index passes the end, a status that is still StateCard
    /// moves on to ProcessCard.
    /// </summary>
    private void HandleState()
    {
        if (stateCardIndex < stateList.Count)
        {
            //逐个处理状态卡
            stateList[stateCardIndex].StartProcessState(ProcessStateCardFinish);
        }
        else
        {
            if (ProcessStatus.StateCard == processStatus)
                processStatus = ProcessStatus.ProcessCard;
        }
    }

    /// <summary>
    /// A card removed at or before the one being processed moves the rest down a place, so the
    /// index moves back with them and the next card of the day is not skipped.
    /// </summary>
    private void RemoveState(StateCard card)
    {
        int index = stateList.IndexOf(card);
        if (index < 0)
        {
            return;
        }
        stateList.RemoveAt(index);
        if (index <= stateCardIndex)
        {
            stateCardIndex--;
        }
    }

    /// <summary>
    /// Drops callbacks that arrive after the status has left StateCard, for example after a stat
    /// setter has failed the level.
    /// </summary>
    private void ProcessStateCardFinish()
    {
        if (ProcessStatus.StateCard != processStatus)
            return;

        stateCardIndex++;
        HandleState();
    }

    public List<StateCard> stateList;
    public GameObject stateCardFather;

    /// <summary>
    /// New state cards go to the end of stateList, so a card built during a pass is handled in that
    /// same pass once the index reaches it.
    /// </summary>
    public void BuildStateCard(GameObject stateCardGo)
    {
        GameObject tmpCard = Instantiate(stateCardGo);

        tmpCard.transform.SetParent(stateCardFather.transform, false);
        tmpCard.SetActive(true);

        stateList.Add(tmpCard.GetComponent<StateCard>());
    }

    public List<BuildCardStruct> myBuildCardStructList;
    public GameObject operateCardFather;

    public void BuildCard(GameObject inCard)
    {
        // A card refused by CheckOperateCardMaximum is never instantiated; the refusal also shows
        // the limit tip.
        if (!CheckOperateCardMaximum(inCard.GetComponent<Card>()))
        {
            return;
        }

        GameObject tmpCard = Instantiate(inCard);

        tmpCard.transform.SetParent(operateCardFather.transform, false);
        tmpCard.SetActive(true);

        tmpCard.GetComponent<Card>().enabled = true;

        // Scenario cards go to the front and raise the scenario counter. They are not checked
        // against operateCardMaximum.
        if (tmpCard.GetComponent<Card>().scenarioCard)
        {
            //剧情卡处理
            tmpCard.transform.SetAsFirstSibling();
            curScenarioCardNumber++;
            RefreshNumber();
        }
        else if (0 == tmpCard.tag.CompareTo(Card.idleCardTag))
        {
            //待机卡处理
            isHaveIdleCard = true;
            tmpCard.transform.SetAsLastSibling();
        }
        else
        {
            // SetParent placed the new card last, and moving it back one place keeps the previous
            // last child at the end. For example, [A, B, Idle] plus X gives X index 3, which is
            // moved to 2, giving [A, B, X, Idle].
            int tmpIndex = tmpCard.transform.GetSiblingIndex();
            tmpCard.transform.SetSiblingIndex(tmpIndex - 1);
        }

        RefreshDelBtnPos();
    }

    public void AddBuildCard(BuildCardStruct tmpCard)
    {
        myBuildCardStructList.Add(tmpCard);
    }

    /// <summary>
    /// Handles scheduled builds. Each call counts every entry down one day and builds the entries
    /// that reach 0, so an entry with passDay 2 is built on the second call.
    /// </summary>
    public void CheckBuildCardList()
    {
        List<int> indexList = new List<int>();

        for (var i = 0; i < myBuildCardStructList.Count; i++)
        {
            var tmpCard = myBuildCardStructList[i];

            tmpCard.passDay--;

            if (tmpCard.passDay <= 0)
            {
                // The entry is removed once it is due, even if BuildCard refuses it at the card
                // limit.
                BuildCard(tmpCard);

                indexList.Add(i);
            }
            else
            {
                // The decremented copy is written back so the new count is kept even when the
                // element is a value type.
                myBuildCardStructList[i] = tmpCard;
            }
        }

        // Indexes are removed in reverse, so each removal leaves the indexes still to be removed
        // unchanged.
        for (var i = indexList.Count - 1; i >= 0; i--)
        {
            myBuildCardStructList.RemoveAt(indexList[i]);
        }
    }

    /// <summary>
    /// Unlike the GameObject overload, ordinary cards stay at the end where SetParent placed them.
    /// A scenario card also sets the scenarioDesc text.
    /// </summary>
    public void BuildCard(BuildCardStruct tmpCard)
    {
        if (!CheckOperateCardMaximum(tmpCard.card.GetComponent<Card>()))
        {
            return;
        }

        GameObject tmpObj = Instantiate(tmpCard.card);

        tmpObj.transform.SetParent(operateCardFather.transform, false);
        tmpObj.SetActive(true);

        if (tmpObj.GetComponent<Card>().scenarioCard)
        {
            scenarioDesc.text = tmpObj.GetComponent<Card>().scenarioDesc;
            //剧情卡处理
            tmpObj.transform.SetAsFirstSibling();
            curScenarioCardNumber++;
            RefreshNumber();
        }
        else if (0 == tmpObj.tag.CompareTo(Card.idleCardTag))
        {
            //待机卡处理
            isHaveIdleCard = true;
            tmpObj.transform.SetAsLastSibling();
        }

        RefreshDelBtnPos();
    }

    private bool TryAddOperateCard(bool isIdleCard)
    {
        // While an idle card exists, another idle card passes without being counted, so idle cards
        // take at most one slot.
        if (isHaveIdleCard && isIdleCard)
        {
            return true;
        }
        // At the limit a timed tip is shown and the card is refused; otherwise the count rises and
        // the counter display refreshes.
        if (operateCardMaximum <= curOperateCardNumber)
        {
            StartCoroutine(ShowTips());
            return false;
        }
        curOperateCardNumber++;
        RefreshNumber();
        return true;
    }

    public void RefreshIdle(bool isIdle)
    {
        // Once the flag is false, the next idle card is counted against the limit again.
        isHaveIdleCard = isIdle;
    }

    public bool CheckOperateCardMaximum(Card card)
    {
        // A null card or a scenario card passes without being counted.
        if (null != card && !card.scenarioCard)
        {
            return TryAddOperateCard(0 == card.gameObject.tag.CompareTo(Card.idleCardTag));
        }
        return true;
    }

    [Header("剧情卡进度")]
    public Image scenarioSlider;
    public float sliderPlayTime;

    public Text scenarioDesc;

    private List<GameObject> lstOptNum;
    private List<GameObject> lstDayCDNum;
    private List<GameObject> lstDayTenNum;
    private List<GameObject> lstDayOneNum;
    private Animator animDepression;
    private Animator animFear;
    private Animator animAngry;

    [Header("开场动画")] public Animator starAnim;
    public GameObject animObj;

    [Header("操作提示")] public Button optTipsBtn;
    public Button optTipsMask;

    [Header("死亡倒计时提示")] public GameObject deadTips;
    public DOTweenAnimation animDeadTime;

    #region mask config

    [Header("操作卡起作用时特效物件")]
    public GameObject operateCardEffect;
    public float optCardEffectSpeed;

    [Header("操作卡遮罩")]
    public GameObject operateMask;

    [HideInInspector]
    public Button btnDel;

    public GameObject goDelMask;

    private System.Action onClickDelMask;
    private System.Action onClickDelBtn;

    #endregion

    #region new operate logic

    [Header("Choose Card ctrl")]
    public GameObject chooseCardCtrlGo;

    #endregion

    #region new Mobile Ctrl

    [Header("Mobile Ctrl")]
    public MobileInHouseController mobileController;

    #endregion

    [Header("难度选择")]
    public GameObject difficultyChoose;
    public Button chooseDiff1;
    public Button chooseDiff2;
    public Button chooseDiff3;

    public GameObject goTips;
    public float tipsTime;
    public bool isFinished;

    #region cardKey

    private int curFailCount;
    private readonly string cardFailKey = "cardfail";

    #endregion cardKey

    [Header("idle卡")]
    public ChangeCardRandomBuildCtrl changeIdleBuilder;

    [Header("平静")]
    public GameObject firstPeaceCardGo;

    private int stateCardIndex;

    private int curOperateCardNumber;
    private int curScenarioCardNumber;
    private bool isHaveIdleCard;
    private int scenarioCardAppearNumber;
    private bool isPlayReduceStageNumber;
    private float fStageTimer;
    private float fStartAnimLenght;

    public void TriggerSuccess()
    {
        // Clearing the key means the next attempt starts with no recorded failures.
        ClearCardKey();
        SetGameOver(true);
    }

    public void TriggerFail(string strFailTips)
    {
        // The failure count is saved before the end screen opens and is read back in the next
        // Start.
        curFailCount++;
        PlayerPrefs.SetInt(cardFailKey, curFailCount);
        PlayerPrefs.Save();
        SetGameOver(false, strFailTips);
    }

    private void SetGameOver(bool isSuccess, string strFailTips = null)
    {
        // isFinished makes the end event and the popup happen only once, even when several limits
        // are reached in the same frame.
        if (!isFinished)
        {
            isFinished = true;
            UMengSDKManager.AddLevelEndEvent(1, (int)myGameStage, isSuccess);
            UI_End.RefreshNextScene(GameScene.SceneType.Horizontal, "horizontal", 2, false, isSuccess, strFailTips);
            transform.Find("EndPopup").gameObject.SetActive(true);
        }
    }

    private IEnumerator ShowTips()
    {
        // Shows the limit tip for tipsTime seconds, then hides it.
        goTips.SetActive(true);
        yield return new WaitForSeconds(tipsTime);
        goTips.SetActive(false);
    }

    /// <summary>
    /// 更新操作卡数量/阶段卡数量
    /// </summary>
    private void RefreshNumber()
    {
        if (null == lstOptNum)
        {
            return;
        }

        // Only one counter child is shown, chosen by the sum. For example, 1 scenario card and 2
        // operate cards give 3, so lstOptNum[2] (child "3") shows. A sum of 0, or one larger than
        // the list, hides every child.
        int nSum = curScenarioCardNumber + curOperateCardNumber;

        for (int i = 0; i < lstOptNum.Count; i++)
        {
            lstOptNum[i].SetActive(i == (nSum - 1));
        }
    }

    public void RegisterClickDelMask(Action callback)
    {
        // Only one callback is kept; a new registration replaces the previous one.
        onClickDelMask = callback;
    }

    public void RegisterClickDelButton(Action callback, Vector3 pos)
    {
        onClickDelBtn = callback;
        if (null != btnDel)
        {
            btnDel.transform.position = pos;
        }
    }

    private void OnClickBtnDelete()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        // The callback is cleared after it runs, so a second click does nothing until something
        // registers again.
        if (null != onClickDelBtn)
        {
            onClickDelBtn();
            onClickDelBtn = null;
        }
    }

    private void OnClickDelMask()
    {
        if (null != onClickDelMask)
        {
            onClickDelMask();
            onClickDelMask = null;
        }
    }

    private void EnableOperateCradEffect(bool isEnable)
    {
        if (null != operateCardEffect)
        {
            operateCardEffect.SetActive(isEnable);
        }
    }

    private void RefreshStageNumber()
    {
        // The fill is appeared / eachStageNumber; for example 3 of 4 gives 0.75. The zero check
        // avoids dividing by zero.
        if ((null == scenarioSlider) || eachStageNumber == 0)
        {
            return;
        }
        scenarioSlider.fillAmount = (float)scenarioCardAppearNumber / eachStageNumber;
    }

    private void PlayEffectReduceStageNumber()
    {
        isPlayReduceStageNumber = true;
    }

    /// <summary>
    /// Levels 2 and 3 swap in their own maxima and thresholds. Any other level keeps the values set
    /// in the inspector.
    /// </summary>
    private void SwitchDifficultyLevel(int nLevel)
    {
        if (nLevel == 2)
        {
            maxDepression = maxDepressionDiff2;
            depressionThresholdLevel1 = depressionThresholdDiff2Level1;
            depressionThresholdLevel2 = depressionThresholdDiff2Level2;
            maxFear = maxFearDiff2;
            fearThresholdLevel1 = fearThresholdDiff2Level1;
            fearThresholdLevel2 = fearThresholdDiff2Level2;
            maxAngry = maxAngryDiff2;
            angryThresholdLevel1 = angryThresholdDiff2Level1;
            angryThresholdLevel2 = angryThresholdDiff2Level2;

            // Only the maximum labels refresh here. Current values and their threshold effects
            // update the next time each stat is set.
            depressMaxTex.text = maxDepression.ToString();
            fearMaxTex.text = maxFear.ToString();
            angryMaxTex.text = maxAngry.ToString();
        }
        else if (nLevel == 3)
        {
            maxDepression = maxDepressionDiff3;
            depressionThresholdLevel1 = depressionThresholdDiff3Level1;
            depressionThresholdLevel2 = depressionThresholdDiff3Level2;
            maxFear = maxFearDiff3;
            fearThresholdLevel1 = fearThresholdDiff3Level1;
            fearThresholdLevel2 = fearThresholdDiff3Level2;
            maxAngry = maxAngryDiff3;
            angryThresholdLevel1 = angryThresholdDiff3Level1;
            angryThresholdLevel2 = angryThresholdDiff3Level2;

            depressMaxTex.text = maxDepression.ToString();
            fearMaxTex.text = maxFear.ToString();
            angryMaxTex.text = maxAngry.ToString();
        }

        SolvoRioManager.AddLevelChooseDifficulty(SingletonForMono<GameScene>.Instance.sceneID, nLevel);
        UMengSDKManager.AddLevelChooseDifficulty(SingletonForMono<GameScene>.Instance.sceneID, nLevel);

        // Closing the chooser and enabling the mobile controller is what lets play begin after
        // Start.
        difficultyChoose.gameObject.SetActive(false);
        mobileController.gameObject.SetActive(true);
    }

    private void ClearCardKey()
    {
        PlayerPrefs.DeleteKey(cardFailKey);
    }

    private void OnClickBtnOptTips()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        optTipsMask.gameObject.SetActive(true);
    }

    private void OnClickOptTipsMask()
    {
        optTipsMask.gameObject.SetActive(false);
    }

    public void RefreshDelBtnPos()
    {
        // Every card in click status schedules a reposition of the delete button. If several cards
        // are in that state, the last coroutine to run decides the position.
        if (null == btnDel)
        {
            return;
        }
        Card[] cardList = operateCardFather.GetComponentsInChildren<Card>();
        if (null != cardList && 0 < cardList.Length)
        {
            for (int i = 0; i < cardList.Length; i++)
            {
                if (cardList[i].isClickStatus)
                {
                    //由于概编辑器特效物体，可能会出现等最上层卡片特效脚本执行完后 删除卡片按钮位置才赋值的情况
                    StartCoroutine(WaitForResetPos(cardList[i]));
                }
            }
        }
    }

    private IEnumerator WaitForResetPos(Card card)
    {
        // Waiting for the end of the frame lets the card's own effect scripts finish before its
        // delete position is read.
        yield return new WaitForEndOfFrame();
        btnDel.transform.position = card.GetDelButPos();
    }

    #region   implements ICardListener
    // Implement ICardListener interface method

    public void OnEvent(CARD_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        // Each event casts param to that event's object type, so a param of the wrong type throws
        // InvalidCastException.
        switch (eventType)
        {
            case CARD_EVENT_TYPE.UPDATE_STATE_VALUE:

                UpdateArgs((UpdateValueObject)param);

                break;
            case CARD_EVENT_TYPE.DESTORY_OTHER_CARD:
                DestoryOther((DestoryOtherStateObject)param);

                break;
            case CARD_EVENT_TYPE.DESTORY_MYSELF:
                DestroySingleCard((DestoryCurrentCardObject)param);

                break;
            case CARD_EVENT_TYPE.DESTORY_SELF_OPERATE:
                DestroyOperateCard((DestoryCurrentOperateCardObject)param);
                break;
            case CARD_EVENT_TYPE.BUILD_STATE_CARD:
                BuildStateCard((GameObject)param);

                break;
            case CARD_EVENT_TYPE.INTO_NEXT_STAGE:
                PreIntoNextStage();

                break;
            case CARD_EVENT_TYPE.BUILD_OPERATE_CARD:
                BuildCard((GameObject)param);
                break;
            case CARD_EVENT_TYPE.CHOOSE_CARD_PANEL:
                ChooseCardBuild((ChooseCardObject)param);
                break;
            case CARD_EVENT_TYPE.DISMISS_VALUE:
                DismissFromPeace((DissmissObject)param);
                break;
            default:
                break;
        }
    }

    private void DismissFromPeace(DissmissObject dismissObj)
    {
        // Index 1 dismisses anger, 2 dismisses fear and 3 dismisses depression. Each hides the
        // stat's panel and effects and sets the notCare flag that freezes that stat; any other
        // index does nothing.
        if (1 == dismissObj.index)
        {
            angryGo.SetActive(false);
            notCareAngry = true;
            if (angryEffect1.activeSelf)
            {
                angryEffect1.SetActive(false);
            }
            if (angryEffect2.activeSelf)
            {
                angryEffect2.SetActive(false);
            }
        }
        else if (2 == dismissObj.index)
        {
            fearGo.SetActive(false);
            notCareFear = true;

            if (fearEffect1.activeSelf)
            {
                fearEffect1.SetActive(false);
            }

            if (fearEffect2.activeSelf)
            {
                fearEffect2.SetActive(false);
            }
        }
        else if (3 == dismissObj.index)
        {
            depressionGo.SetActive(false);
            notCareDepression = true;

            if (depressionEffect1.activeSelf)
            {
                depressionEffect1.SetActive(false);
            }

            if (depressionEffect2.activeSelf)
            {
                depressionEffect2.SetActive(false);
            }
        }
    }

    private void ChooseCardBuild(ChooseCardObject inParam)
    {
        // The three choices are passed to ChooseCardCtrl.Init in order before its panel is shown.
        List<GameObject> chooseLst = new List<GameObject>();
        chooseLst.Add(inParam.choose1);
        chooseLst.Add(inParam.choose2);
        chooseLst.Add(inParam.choose3);
        chooseCardCtrlGo.GetComponent<ChooseCardCtrl>().Init(chooseLst);
        chooseCardCtrlGo.SetActive(true);
    }

    private void OnDeadTimeShowComplete()
    {
        // Outside the Peace stage the tween completion does nothing.
        if (GameStage.Peace == myGameStage)
        {
            deadTips.SetActive(false);
            mobileController.gameObject.SetActive(true);
        }
    }

    private void PreIntoNextStage()
    {
        // Moves to the next GameStage value in declaration order. Entering Peace first shows the
        // dead-time tips, and OnDeadTimeShowComplete later re-enables the mobile controller; every
        // other stage re-enables it at once.
        myGameStage = myGameStage + 1;

        if (GameStage.Peace == myGameStage)
        {
            deadTips.SetActive(true);
        }
        else
        {
            mobileController.gameObject.SetActive(true);
        }
    }

    private void IntoNextStage()
    {
        print("进入下一个阶段");

        // The Deny stage only opens the operation tips.
        if (myGameStage == GameStage.Deny)
        {
            optTipsMask.gameObject.SetActive(true);
        }
        else if (myGameStage == GameStage.Fear)
        {
            // Fear stage setup. Its first scenario card is counted, and stage progress drops by
            // one stage with the rest carried over: with eachStageNumber 4 and 5 cards appeared, 1
            // remains. The drain effect plays, fear is shown and reset, idle cards switch to their
            // fear form, and the day count restarts at 40.
            SolvoRioManager.AddLevelStageEvent(2, SingletonForMono<GameScene>.Instance.sceneID);
            UMengSDKManager.AddLevelStartEvent(2, SingletonForMono<GameScene>.Instance.sceneID);
            firstFearCardGo.SetActive(true);
            curScenarioCardNumber++;
            scenarioCardAppearNumber -= eachStageNumber;
            PlayEffectReduceStageNumber();
            RefreshNumber();
            fearGo.SetActive(true);
            Fear = 0;
            changeIdleBuilder.ChangeCardToFear();
            Day = 40;
            RefreshDelBtnPos();
        }
        else if (myGameStage == GameStage.Angry)
        {
            // Angry stage setup, with the same steps as the fear stage but for anger.
            SolvoRioManager.AddLevelStageEvent(3, SingletonForMono<GameScene>.Instance.sceneID);
            UMengSDKManager.AddLevelStartEvent(3, SingletonForMono<GameScene>.Instance.sceneID);
            firstAngryCardGo.SetActive(true);
            curScenarioCardNumber++;
            scenarioCardAppearNumber -= eachStageNumber;
            PlayEffectReduceStageNumber();
            RefreshNumber();
            angryGo.SetActive(true);
            Angry = 0;
            changeIdleBuilder.ChangeCardToAngry();
            Day = 40;
            RefreshDelBtnPos();
        }
        else if (myGameStage == GameStage.Peace)
        {
            // Peace stage setup, with the same progress and day reset but no new stat panel.
            SolvoRioManager.AddLevelStageEvent(4, SingletonForMono<GameScene>.Instance.sceneID);
            UMengSDKManager.AddLevelStartEvent(4, SingletonForMono<GameScene>.Instance.sceneID);
            firstPeaceCardGo.SetActive(true);
            curScenarioCardNumber++;
            scenarioCardAppearNumber -= eachStageNumber;
            PlayEffectReduceStageNumber();
            RefreshNumber();
            changeIdleBuilder.ChangeCardToPeace();
            Day = 40;
            RefreshDelBtnPos();
        }
    }

    private void UpdateArgs(UpdateValueObject inArgs)
    {
        print("~~~~~update args value that ... ");

        //刷新界面的显示
        Depression += inArgs.depress;
        Fear += inArgs.fear;
        Angry += inArgs.angry;
    }

    private void DestroySingleCard(DestoryCurrentCardObject inArgs)
    {
        print("~~~~~ catch destory single that ... ");

        StateCard target = inArgs.card;
        // The card leaves stateList before it is destroyed, so stateCardIndex stays aligned with
        // the remaining cards.
        RemoveState(target);
        Destroy(target.gameObject);
    }

    private void DestroyOperateCard(DestoryCurrentOperateCardObject inArgs)
    {
        Card target = inArgs.card;
        print("DestroyOperateCard " + target.gameObject.name);
        // Destroying an operate card frees a slot under operateCardMaximum.
        Destroy(target.gameObject);
        ReduceOperateCardNumber();
    }

    public void ReduceOperateCardNumber()
    {
        // The count never goes below 0, so an extra call leaves it unchanged.
        if (0 < curOperateCardNumber)
        {
            curOperateCardNumber--;
            RefreshNumber();
        }
    }

    /// <summary>
    /// The scenario counter goes down (never below 0) while stage progress goes up by one
    /// appearance.
    /// </summary>
    public void ReduceScenarioCardNumber()
    {
        if (0 < curScenarioCardNumber)
        {
            curScenarioCardNumber--;
            RefreshNumber();
        }
        scenarioCardAppearNumber++;
        RefreshStageNumber();
    }

    private void DestoryOther(DestoryOtherStateObject inArgs)
    {
        print("~~~~catch destory other that ... ");

        // Finds the first state card whose cardName matches, then removes both it and the sender's
        // current card from stateList before they destroy themselves. Nothing happens if no name
        // matches.
        int targetInt = -1;

        //寻找指定的卡片
        for (int i = 0; i < stateList.Count; i++)
        {
            print(string.Format("### the value stateList[i] is : {0} ", stateList[i]));
            print(string.Format(" ###  the value is inArgs : {0} ", inArgs.stateName));

            if (stateList[i].cardName == inArgs.stateName)
            {
                targetInt = i;
                break;
            }
        }

        print(string.Format("@@@@ the value targetInt is : {0} ", targetInt));

        //销毁该卡片
        if (-1 != targetInt)
        {
            StateCard tmpState1 = stateList[targetInt];

            RemoveState(tmpState1);
            //调用保留参数的销毁
            tmpState1.DestroySelf();
            
            StateCard tmpState2 = inArgs.currentCard;
            RemoveState(tmpState2);
            //调用保留参数的销毁
            tmpState2.DestroySelf();
        }
    }

    private void OnApplicationQuit()
    {
        // Quitting clears the stored failure count, so the next launch starts without one.
        ClearCardKey();
    }

    #endregion
}
