/*
 * Runs one play of a card-based work game over four quarters, with season going from 0 to 3. It
 * tracks days left, KPI and heart, keeps a hand of up to three slots filled from cardFather, and
 * decides whether each quarter ends in dismissal, a grade popup or final success. Tapping a slot
 * either draws a card for one day or shows that card's three choice buttons. Card actions come
 * back as WorkEventManager events into OnEvent, which dispatches them to value changes, discards,
 * removals, redraws and a deck browser built from the nested row and item classes. The LeftDay,
 * KPI and Heart setters refresh the UI and can end the quarter, and isFinished limits that to one
 * result until ReStart clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start registers this component for thirteen WorkEventManager event types, and each of them
/// arrives in OnEvent.
/// </summary>
public class WorkController : MonoBehaviour, IWorkListener
{
    /// <summary>
    /// UI配置
    /// </summary>
    [Header("UI 配置")]
    public Text dayText;
    public Text seasonText;
    public Slider kpiSlider;
    public Slider heartSlider;
    public Text talkText;
    public Transform talkIcon;
    public Text heartText;
    public Animator heartAnim;
    /// <summary>
    /// Popup that shows the quarter grade text written by ShowEndDayPopup; WaitAndAutoDraw hides it
    /// again once the next quarter has started.
    /// </summary>
    public GameObject tmpEndPopup;
    public Button unusedBtn;
    public Button usedBtn;
    public Button continueBtn;
    /// <summary>
    /// Plain grade markers; RefreshKPILevel turns a marker off and turns on its counterpart in the
    /// second set (kpiS2, kpiA2, kpiB2) once KPI reaches that grade.
    /// </summary>
    public GameObject kpiS;
    public GameObject kpiA;
    public GameObject kpiB;
    public GameObject kpiS2;
    public GameObject kpiA2;
    public GameObject kpiB2;

    [Header("操作提示")]
    public Button optTipsBtn;
    public Button optTipsMask;

    [Header("人生规划")]
    public GameObject lifePlan;
    public Transform planPaper;
    public Button lifePlanMask;

    [Header("开场动画")]
    public Animator starAnim;
    public GameObject animObj;
    /// <summary>
    /// Length of the first clip on starAnim, set in OnClickPlanMask just before
    /// WaitForCloseStartAnim waits on it.
    /// </summary>
    private float fStartAnimLenght;

    [Header("剧场动画")]
    public List<Animator> lstScenarioAnim;

    [Header("结束动画")]
    public GameObject endAnimObj;
    public Button endBtn;

    [Header("死亡倒计时提示")]
    public GameObject deadTips;
    /// <summary>
    /// Its onComplete event is hooked in Start to hide deadTips once the tween ends.
    /// </summary>
    public DOTweenAnimation animDeadTime;

    /// <summary>
    /// One background per season index; RefreshBackground keeps only the one whose index equals
    /// season active.
    /// </summary>
    public List<GameObject> backgroundGroup;

    /// <summary>
    /// 卡牌面板
    /// </summary>
    // 总览卡牌面板
    public GameObject cardGroupView;
    // 卡牌滑动
    private ScrollRect srCardGroup;
    /// <summary>
    /// Parent of the browser rows; ResizeCardGroup clones the template item under it, one clone per
    /// row of four cards.
    /// </summary>
    private Transform tranCardShowContent;
    private GameObject goCardShowItem;
    /// <summary>
    /// Browser rows, created on demand and reused; a row's id equals its index in this list.
    /// </summary>
    private List<CardShowGroupItem> lstCardShowItem;
    // 辅助
    // 总牌堆
    private List<WorkCard> lstAllNoScenarioCard;
    // 卡牌描述
    private Text txtCardDesc;
    // 状态
    public enum ShowCardGroupStatus
    {
        Unused,     // 未用过
        Used,       // 用过
        AddCard,    // 替换操作面板
        DelCard,    // 删除牌堆
    }
    /// <summary>
    /// Set by ShowCardGroupView. It picks the list the browser shows and how item clicks act, and
    /// it makes closing the browser cost a day in AddCard and DelCard mode.
    /// </summary>
    private ShowCardGroupStatus curStatus;

    /// <summary>
    /// 传参
    /// </summary>
    [Header("参数")]
    public List<Button> chooseBtnList;
    /// <summary>
    /// Slot highlight objects; CardBtnClick shows only the tapped slot's highlight, and every
    /// OnEvent call hides them all.
    /// </summary>
    public List<GameObject> chooseList;
    /// <summary>
    /// The hand. Entry i holds the card parented to button i, or null when that slot is empty.
    /// Start sets it to three entries.
    /// </summary>
    public List<WorkCard> operateCardFatherList;
    public List<Button> operateCardFatherButton;
    public WorkCardFather cardFather;
    /// <summary>
    /// Upper bound for Heart, changed at run time by the HeartMax and ResetHeartMax value types.
    /// </summary>
    public int maxHeart;
    /// <summary>
    /// KPI cap of the current quarter; every grade threshold is a fraction of it.
    /// </summary>
    public float maxKpi;
    /// <summary>
    /// Days given at the start of each quarter; the ResetDay value type replaces it.
    /// </summary>
    public int maxDay;
    /// <summary>
    /// KPI cap per season index. ReStart copies the entry for the new season into maxKpi, while
    /// season 0 keeps the inspector value of maxKpi set in Start.
    /// </summary>
    public List<float> maxKpiList = new List<float>() { 80f, 100f, 140f, 180f };
    /// <summary>
    /// Seconds left before Update clears the talk text; Modify_value resets it to 3.
    /// </summary>
    public float textTimer = 0;
    /// <summary>
    /// Grade thresholds as fractions of maxKpi. With maxKpi 100, S starts at 95, A at 75 and B at
    /// 50, and anything below 50 is a C.
    /// </summary>
    public float Level_S = 0.95f;
    public float Level_A = 0.75f;
    public float Level_B = 0.50f;
    /// <summary>
    /// When heart is at or below this value, heartAnim is enabled as a warning.
    /// </summary>
    public int noticeHeart;

    /// <summary>
    /// dynamic数据
    /// </summary>
    [Header("玩家数值")]
    public float heartValue;
    public int day;
    public float kpiValue;
    /// <summary>
    /// Quarter index from 0 to 3; ReStart advances it.
    /// </summary>
    public int season = 0;
    /// <summary>
    /// Number of active hand slots. It bounds the slot scans and sets how many draw coroutines
    /// AutoDraw starts.
    /// </summary>
    public int cardNum = 3;
    /// <summary>
    /// Star data per PEOPLE card name. RemoveCard saves it, and AddCardToEmptyPosition and
    /// AddCardToStack copy it back onto a card with the same name.
    /// </summary>
    public Dictionary<string, PeopleCardStarInfo> peopleStarDic = new Dictionary<string, PeopleCardStarInfo>();

    /// <summary>
    /// inner params
    /// </summary>
    Transform tranTalkIcon;
    /// <summary>
    /// Count of pending automatic draws. While it is above zero, tapping an empty slot does
    /// nothing. It is raised before each delayed draw and lowered by the draw methods, but never
    /// below zero.
    /// </summary>
    int nAutoDrawCount = 0;
    /// <summary>
    /// Set when ReStart begins and cleared by WaitAndAutoDraw, so repeated continue taps in the
    /// one-second gap start only one new quarter.
    /// </summary>
    bool isResetting;
    /// <summary>
    /// Set by ShowEndDayPopup or OnGameOver. While set, the day, KPI and heart triggers produce no
    /// further result in this quarter.
    /// </summary>
    bool isFinished;
    /// <summary>
    /// Becomes true when the plan paper tween finishes; OnClickPlanMask ignores taps until then.
    /// </summary>
    bool isCanClickPaper;
    /// <summary>
    /// Enables the countdown in Update; Modify_value sets it and CardBtnClick clears it.
    /// </summary>
    bool isHideTalkCounting;
    /// <summary>
    /// Set when a scenario clip has played its full length; a click on the scenario then hides
    /// every scenario animator and clears it.
    /// </summary>
    bool isCanClickScenario;

    #region private parameter
    /// <summary>
    /// Days left. The setter clamps the value at zero and, in season 3, at one, so days alone never
    /// end the last quarter (season 3, day 1, then LeftDay-- gives 0, clamped to 1). In seasons 0
    /// to 2, reaching zero calls CheckReasonSuccess.
    /// </summary>
    public int LeftDay
    {
        get { return day; }
        set
        {
            day = value;
            day = day >= 0 ? day : 0;

            if (season >= 3)
            {
                day = day <= 1 ? 1 : day;
            }

            dayText.text = day.ToString();

            if (day <= 0)
            {
                CheckReasonSuccess();
            }
        }
    }

    /// <summary>
    /// The setter stores the value unclamped, mirrors it on the slider and refreshes the grade
    /// markers. In seasons 0 to 2, reaching the S threshold ends the quarter early: with maxKpi 80,
    /// any KPI of 76 or more calls CheckReasonSuccess.
    /// </summary>
    public float KPI
    {
        get { return kpiValue; }
        set
        {
            kpiValue = value;
            kpiSlider.value = value;

            RefreshKPILevel();

            if (season < 3 && maxKpi * Level_S <= kpiValue)
            {
                CheckReasonSuccess();
            }
        }
    }

    /// <summary>
    /// The getter reads the slider, but the setter clamps to 0 through maxHeart first and writes
    /// the same value there, so the two match.
    /// </summary>
    public float Heart
    {
        get { return heartSlider.value; }
        set
        {
            heartValue = value > maxHeart ? maxHeart : value;
            heartValue = 0f > heartValue ? 0f : heartValue;
            heartSlider.value = heartValue;
            // Shown as the clamped value over the cap, for example 7/10.
            heartText.text = heartValue.ToString() + "/" + maxHeart;
            if (heartValue <= noticeHeart)
            {
                heartAnim.enabled = true;
            }
            else
            {
                if (heartAnim.enabled)
                {
                    heartAnim.Update(0);
                    heartAnim.enabled = false;
                }
            }
            // Runs after the clamp, so any value of zero or below ends the game through
            // DeadCaseHeart.
            if (heartValue <= 0f)
            {
                DeadCaseHeart();
            }
        }
    }

    public string TalkText
    {
        get
        {
            return talkText.text;
        }
        set
        {
            talkText.text = value;
        }
    }
    #endregion

    /// <summary>
    /// Start wires the UI, deals the opening hand, sets the starting values through the property
    /// setters so the sliders and text refresh, shows the life plan sheet and registers for events
    /// last.
    /// </summary>
    void Start()
    {
        // The music stays paused until WaitForCloseStartAnim starts the level track.
        SingletonForMono<AudioManager>.Instance.PauseBackgroundSound();

        // 总览卡牌面板
        lstCardShowItem = new List<CardShowGroupItem>();
        lstAllNoScenarioCard = new List<WorkCard>();
        // 初始化点空白弹窗关闭按钮
        cardGroupView.GetComponent<Button>().onClick.AddListener(OnClickCloseCardGroupView);
        srCardGroup = cardGroupView.transform.Find("ScrollView").GetComponent<ScrollRect>();
        tranCardShowContent = cardGroupView.transform.Find("ScrollView/Viewport/Content");
        goCardShowItem = tranCardShowContent.Find("item").gameObject;
        // 描述
        Transform desc = cardGroupView.transform.Find("desc");
        txtCardDesc = desc.Find("1").GetComponent<Text>();

        // Three slots; AddCardToEmptyPosition leaves a slot null when cardFather.GetCard has no
        // card to give.
        operateCardFatherList = new List<WorkCard>() { null, null, null };
        operateCardFatherButton.ForEach(x => x.gameObject.SetActive(false));
        for (int i = 0; i < cardNum; i++)
        {
            AddCardToEmptyPosition(i);
            operateCardFatherButton[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < operateCardFatherButton.Count; i++)
        {
            // Copies the loop index so each listener keeps its own slot number and not the final
            // value of i.
            int tmp = i;
            operateCardFatherButton[tmp].onClick.AddListener(() =>
            {
                CardBtnClick(tmp);
            });
        }

        continueBtn.onClick.AddListener(ReStart);
        usedBtn.onClick.AddListener(OnClickUsedBtn);
        unusedBtn.onClick.AddListener(OnClickUnuseBtn);

        optTipsBtn.onClick.AddListener(OnClickBtnOptTips);
        optTipsMask.onClick.AddListener(OnClickOptTipsMask);

        endBtn.onClick.AddListener(OnClickEndBtn);

        lifePlanMask.onClick.AddListener(OnClickPlanMask);

        // The KPI slider cap is set before KPI = 0 below, which also refreshes the grade markers
        // against maxKpi.
        kpiSlider.maxValue = maxKpi;
        kpiSlider.value = 0;
        isCanClickPaper = false;
        // Cleared before the setters below run, since those setters can call the end-of-quarter
        // checks.
        isFinished = false;
        isCanClickScenario = false;
        Heart = maxHeart;
        KPI = 0;
        LeftDay = maxDay;
        season = 0;
        RefreshSeason();

        // Analytics take a level number from 1, so season 0 is reported as level 1.
        SolvoRioManager.AddLevelStageEvent(season + 1, SingletonForMono<GameScene>.Instance.sceneID);
        UMengSDKManager.AddLevelStartEvent(season + 1, SingletonForMono<GameScene>.Instance.sceneID);

        RefreshBackground();

        lifePlan.SetActive(true);
        // Slides the plan paper to local Y -45 over 1.5 s; completion makes the plan mask
        // clickable.
        planPaper.DOLocalMoveY(-45, 1.5f).SetEase(Ease.Linear).OnComplete(OnPlanPaperTweenComplete);

        // Turns on the component's onComplete event so the listener added next is invoked.
        animDeadTime.hasOnComplete = true;
        animDeadTime.onComplete.AddListener(OnDeadTimeShowComplete);

        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.MODIFY_VALUE, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.DROP_CEMETERY, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.CHANGE_CARD, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.FILL_ALL_CARD, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.REMOVE_CARD, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.ADD_CARD_TO_STACK, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.AUTO_DRAW, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.CHANGE_OPERATE_CARD_LENGTH, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.DEL_CARD, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.ADD_CARD_FROM_CEMETERY, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.PLAY_SCENARIO_ANIMATION, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.FINALLY_PLOT, this);
        WorkEventManager.Instance.AddListener(WORK_EVENT_TYPE.GAME_OVER, this);
    }

    /// <summary>
    /// Counts textTimer down only while isHideTalkCounting is set. The flag stays on after expiry,
    /// so the text and icon are cleared every frame until CardBtnClick turns counting off.
    /// </summary>
    void Update()
    {
        if (isHideTalkCounting)
        {
            textTimer -= Time.deltaTime;
            if (textTimer <= 0)
            {
                TalkText = string.Empty;
                if (null != tranTalkIcon)
                {
                    tranTalkIcon.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Waits one length of the opening clip, then hides the opening animation and starts the first
    /// level's music, which Start paused.
    /// </summary>
    IEnumerator WaitForCloseStartAnim()
    {
        yield return new WaitForSeconds(fStartAnimLenght);
        animObj.SetActive(false);
        SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(AudioBackgroundConfig.level1);
        SingletonForMono<AudioManager>.Instance.UnPauseBackgroundSound();
    }

    // 刷新背景
    private void RefreshBackground()
    {
        for (int i = 0; i < backgroundGroup.Count; ++i)
        {
            backgroundGroup[i].SetActive(i == season);
        }
    }

    private void OnDeadTimeShowComplete()
    {
        deadTips.SetActive(false);
    }

    /// <summary>
    /// Called by ReStart with season still set to the quarter just played. Seasons 0 and 1 need
    /// grade B and seasons 2 and 3 need grade A to continue; a higher season counts as success. For
    /// example, season 2 with maxKpi 140 needs KPI of at least 105. Returns true when the game has
    /// ended.
    /// </summary>
    private bool CheckGameOver()
    {
        if (season <= 1)
        {
            if (Level_B * maxKpi > KPI)
            {
                OnGameOver(false, "绩效小于B");

                return true;
            }
        }
        else if (season == 2 || season == 3)
        {
            if (Level_A * maxKpi > KPI)
            {
                OnGameOver(false, "绩效小于A");

                return true;
            }
        }
        else
        {
            OnGameOver(true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Any season of 3 or more shows the fourth quarter label.
    /// </summary>
    void RefreshSeason()
    {
        if (season == 0)
        {
            seasonText.text = "第一季度";
        }
        else if (season == 1)
        {
            seasonText.text = "第二季度";
        }
        else if (season == 2)
        {
            seasonText.text = "第三季度";
        }
        else
        {
            seasonText.text = "第四季度";
        }
    }

    /// <summary>
    /// Starts the next quarter. isFinished is cleared before CheckGameOver so its OnGameOver call
    /// is not skipped. If the game ends there, isResetting stays set and later continue taps do
    /// nothing. Otherwise it advances season, loads the new KPI cap, resets the values, discards
    /// the hand, restarts cardFather for the new season and deals a hand after a delay.
    /// </summary>
    void ReStart()
    {
        if (isResetting)
        {
            return;
        }
        isResetting = true;
        isFinished = false;
        if (CheckGameOver())
        {
            return;
        }

        season++;
        RefreshSeason();

        SolvoRioManager.AddLevelStageEvent(season + 1, SingletonForMono<GameScene>.Instance.sceneID);
        UMengSDKManager.AddLevelStartEvent(season + 1, SingletonForMono<GameScene>.Instance.sceneID);

        RefreshBackground();

        // Both the slider and maxKpi must take the new cap before KPI = 0, so the markers and the
        // S check use it.
        kpiSlider.maxValue = maxKpiList[season];
        maxKpi = maxKpiList[season];
        KPI = 0;
        Heart = maxHeart;
        // Runs after season++, so entering season 3 already applies that season's one-day floor.
        LeftDay = maxDay;
        DropAllCard();
        cardFather.ReStart(season);
        StartCoroutine(WaitAndAutoDraw());

        if (season == 3)
        {
            deadTips.SetActive(true);
        }
    }

    /// <summary>
    /// Raises nAutoDrawCount before the one-second wait, which stops taps on empty slots from
    /// drawing in that gap. It then restores three slots, hides the grade popup, deals and clears
    /// isResetting.
    /// </summary>
    IEnumerator WaitAndAutoDraw()
    {
        nAutoDrawCount++;
        yield return new WaitForSeconds(1);

        ChangeOperateCardNum(3);

        tmpEndPopup.SetActive(false);
        AutoDraw();
        isResetting = false;
    }

    /// <summary>
    /// Discards the whole hand while cardNum still covers every active slot, then narrows to one
    /// slot and passes control to cardFather.
    /// </summary>
    public void FinallyPlot()
    {
        DropAllCard();
        ChangeOperateCardNum(1);

        cardFather.FinallyPlot();
    }

    /// <summary>
    /// Only the first cardNum slots are checked; cards in slots beyond cardNum stay where they are.
    /// </summary>
    void DropAllCard()
    {
        for (int i = 0; i < cardNum; i++)
        {
            if (operateCardFatherList[i] != null)
            {
                DropCard(operateCardFatherList[i]);
            }
        }
    }

    /// <summary>
    /// Only shows or hides slot buttons; cards stay in operateCardFatherList even when their button
    /// is hidden.
    /// </summary>
    void ChangeOperateCardNum(int targetNum)
    {
        cardNum = targetNum;
        operateCardFatherButton.ForEach(x => x.gameObject.SetActive(false));
        for (int i = 0; i < cardNum; i++)
        {
            operateCardFatherButton[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Takes the next card object from cardFather and parents it to slot inPosition at the local
    /// origin, replacing whatever the entry held. A PEOPLE card whose name is in peopleStarDic gets
    /// its saved stars back, so a returning card keeps its upgrades.
    /// </summary>
    void AddCardToEmptyPosition(int inPosition)
    {
        GameObject go = cardFather.GetCard();
        if (null == go)
        {
            return;
        }
        go.transform.SetParent(operateCardFatherButton[inPosition].transform, false);
        go.transform.localPosition = Vector3.zero;

        operateCardFatherList[inPosition] = go.GetComponent<WorkCard>();

        var wc = go.GetComponent<WorkCard>();
        if (wc.cardCategory == WORK_CARD_CATEGORY.PEOPLE)
        {
            // 老朋友检查
            if (peopleStarDic.TryGetValue(wc.cardName, out PeopleCardStarInfo info))
            {
                wc.Star = info.star;
                wc.seekHelpNeedStar = info.seekHelpNeedStar;
            }
        }
    }

    /// <summary>
    /// An empty slot draws a card for one day, but only when no automatic draw is pending. A filled
    /// slot shows the card's long text, or its short text when the long text is empty, stops the
    /// talk countdown, shows the card's icon and rebinds the three choice buttons to this card.
    /// </summary>
    void CardBtnClick(int _index)
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        WorkCard chooseCard = operateCardFatherList[_index];
        if (null == chooseCard)
        {
            if (nAutoDrawCount <= 0)
            {
                GetCardClicked(_index);
            }
            return;
        }
        if (chooseCard.longContent != string.Empty)
        {
            TalkText = chooseCard.longContent;
        }
        else
        {
            TalkText = chooseCard.content;
        }

        // Keeps the text on screen while the card is selected; the next Modify_value restarts the
        // 3 s countdown.
        isHideTalkCounting = false;

        // 显示卡牌对应TalkIcon
        ShowTalkIcon(chooseCard.cardName);

        chooseBtnList.ForEach(x => x.interactable = true);
        chooseBtnList.ForEach(x => x.gameObject.SetActive(true));
        // Clears the earlier card's listeners first, or one tap would also run the actions of
        // earlier selections.
        chooseBtnList.ForEach(x => x.onClick.RemoveAllListeners());

        chooseBtnList[0].onClick.AddListener(() =>
        {
            // A tapped choice shuts all three buttons, so a card takes one choice per selection,
            // also while an upgrade waits 0.2 s before it discards the card.
            chooseBtnList.ForEach(x => x.interactable = false);
            chooseCard.ButtonOneClicked();
        });
        chooseBtnList[1].onClick.AddListener(() =>
        {
            chooseBtnList.ForEach(x => x.interactable = false);
            chooseCard.ButtonTwoClicked();
        });
        chooseBtnList[2].onClick.AddListener(() =>
        {
            chooseBtnList.ForEach(x => x.interactable = false);
            chooseCard.ButtonThreeClicked();
        });

        chooseBtnList[0].GetComponentInChildren<Text>().text = chooseCard.GetBtnOneDesc();
        chooseBtnList[1].GetComponentInChildren<Text>().text = chooseCard.GetBtnTwoDesc();
        chooseBtnList[2].GetComponentInChildren<Text>().text = chooseCard.GetBtnThreeDesc();

        // 检查按钮可点性
        for (int i = 0; i < chooseBtnList.Count; i++)
        {
            if (!chooseCard.CheckClickable(i))
            {
                chooseBtnList[i].interactable = false;
            }
        }

        for (int i = 0; i < chooseList.Count; i++)
        {
            chooseList[i].SetActive(i == _index);
        }
    }

    /// <summary>
    /// Called at the start of every OnEvent call, so any card action removes the slot highlight.
    /// </summary>
    void ClearCardChooseEffect()
    {
        for (int i = 0; i < chooseList.Count; i++)
        {
            chooseList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hides the earlier icon, then looks for a talkIcon child named exactly like the card and
    /// falls back to the child named default. If neither exists, tranTalkIcon ends up null.
    /// </summary>
    void ShowTalkIcon(string strName)
    {
        if (null != tranTalkIcon)
        {
            tranTalkIcon.gameObject.SetActive(false);
        }
        tranTalkIcon = talkIcon.Find(strName);
        if (null != tranTalkIcon)
        {
            tranTalkIcon.gameObject.SetActive(true);
        }
        else
        {
            tranTalkIcon = talkIcon.Find("default");
            if (null != tranTalkIcon)
            {
                tranTalkIcon.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the browser on cardFather.currentCardList, the cards not yet drawn.
    /// </summary>
    void OnClickUnuseBtn()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        ShowCardGroupView(ShowCardGroupStatus.Unused);
    }

    /// <summary>
    /// Opens the browser on cardFather.dropCardList, the discarded cards.
    /// </summary>
    void OnClickUsedBtn()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        ShowCardGroupView(ShowCardGroupStatus.Used);
    }

    /// <summary>
    /// Also bound to the browser's background button. Closing after add or delete mode costs a day
    /// whether or not a card was picked, and OnClickCardAdd and OnClickCardDel call this after
    /// acting, so a confirmed pick costs exactly one day.
    /// </summary>
    void OnClickCloseCardGroupView()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        txtCardDesc.text = string.Empty;
        cardGroupView.SetActive(false);

        // 费时间
        if (curStatus == ShowCardGroupStatus.AddCard || curStatus == ShowCardGroupStatus.DelCard)
        {
            LeftDay--;
        }
    }

    // 操作提示
    void OnClickBtnOptTips()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        optTipsMask.gameObject.SetActive(true);
    }

    void OnClickOptTipsMask()
    {
        optTipsMask.gameObject.SetActive(false);
    }

    // 游戏内点击出口
    void OnClickEndBtn()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        SingletonForMono<GameScene>.Instance.ChangeNormalScene("home");
    }

    // 游戏完成动画
    void OnEndSuccess()
    {
        endAnimObj.SetActive(true);
    }

    void OnPlanPaperTweenComplete()
    {
        isCanClickPaper = true;
    }

    /// <summary>
    /// Ignored until the paper tween completes. The coroutine is started before animObj is
    /// activated, so the hide timer counts from this tap.
    /// </summary>
    void OnClickPlanMask()
    {
        if (!isCanClickPaper)
        {
            return;
        }
        lifePlan.SetActive(false);

        // 显示开场动画
        fStartAnimLenght = starAnim.runtimeAnimatorController.animationClips[0].length;
        StartCoroutine(WaitForCloseStartAnim());
        animObj.SetActive(true);
    }

    // 显示牌组视图
    void ShowCardGroupView(ShowCardGroupStatus status)
    {
        curStatus = status;
        ResizeCardGroup();
        ClearCardGroup();
        if (curStatus == ShowCardGroupStatus.Unused)
        {
            for (int i = 0; i < lstCardShowItem.Count * CardShowGroupItem.totalCount; ++i)
            {
                int nIndexGroup = i / CardShowGroupItem.totalCount;
                int nIndexItem = i % CardShowGroupItem.totalCount;
                if (i < cardFather.currentCardList.Count)
                {
                    var goItem = GameObject.Instantiate(cardFather.currentCardList[i].gameObject);
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(goItem, nIndexItem);
                }
                else
                {
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(null, nIndexItem);
                }
            }
        }
        else if (curStatus == ShowCardGroupStatus.Used)
        {
            for (int i = 0; i < lstCardShowItem.Count * CardShowGroupItem.totalCount; ++i)
            {
                int nIndexGroup = i / CardShowGroupItem.totalCount;
                int nIndexItem = i % CardShowGroupItem.totalCount;
                if (i < cardFather.dropCardList.Count)
                {
                    var goItem = GameObject.Instantiate(cardFather.dropCardList[i].gameObject);
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(goItem, nIndexItem);
                }
                else
                {
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(null, nIndexItem);
                }
            }
        }
        else if (curStatus == ShowCardGroupStatus.AddCard)
        {
            for (int i = 0; i < lstCardShowItem.Count * CardShowGroupItem.totalCount; ++i)
            {
                int nIndexGroup = i / CardShowGroupItem.totalCount;
                int nIndexItem = i % CardShowGroupItem.totalCount;
                if (i < cardFather.chooseCardList.Count)
                {
                    var goItem = GameObject.Instantiate(cardFather.chooseCardList[i].gameObject);
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(goItem, nIndexItem);
                }
                else
                {
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(null, nIndexItem);
                }
            }
        }
        else if (curStatus == ShowCardGroupStatus.DelCard)
        {
            for (int i = 0; i < lstCardShowItem.Count * CardShowGroupItem.totalCount; ++i)
            {
                int nIndexGroup = i / CardShowGroupItem.totalCount;
                int nIndexItem = i % CardShowGroupItem.totalCount;
                if (i < lstAllNoScenarioCard.Count)
                {
                    var goItem = GameObject.Instantiate(lstAllNoScenarioCard[i].gameObject);
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(goItem, nIndexItem);
                }
                else
                {
                    lstCardShowItem[nIndexGroup].RefreshShowCardItem(null, nIndexItem);
                }
            }
        }
        else
        {
            Debug.LogError("Wrong status! " + curStatus);
        }
        // 设置范围
        srCardGroup.verticalNormalizedPosition = 1;
        cardGroupView.SetActive(true);
    }

    // 根据情况资源数量
    void ResizeCardGroup()
    {
        int nAllCardCount = 0;
        if (curStatus == ShowCardGroupStatus.Unused)
        {
            nAllCardCount = cardFather.currentCardList.Count;
        }
        else if (curStatus == ShowCardGroupStatus.Used)
        {
            nAllCardCount = cardFather.dropCardList.Count;
        }
        else if (curStatus == ShowCardGroupStatus.AddCard)
        {
            nAllCardCount = cardFather.chooseCardList.Count;
        }
        else if (curStatus == ShowCardGroupStatus.DelCard)
        {
            // Delete mode lists cards that are not scenario cards, draw pile first and then
            // discard pile; OnClickCardDel indexes this same order.
            lstAllNoScenarioCard.Clear();
            for (int i = 0; i < cardFather.currentCardList.Count; ++i)
            {
                if (!cardFather.currentCardList[i].scenarioCard)
                {
                    nAllCardCount++;
                    lstAllNoScenarioCard.Add(cardFather.currentCardList[i]);
                }
                
            }
            for (int i = 0; i < cardFather.dropCardList.Count; ++i)
            {
                if (!cardFather.dropCardList[i].scenarioCard)
                {
                    nAllCardCount++;
                    lstAllNoScenarioCard.Add(cardFather.dropCardList[i]);
                }
            }
        }
        else
        {
            Debug.LogError("Wrong status! " + curStatus);
        }
        int nNeedCount = nAllCardCount / CardShowGroupItem.totalCount + (0 < (nAllCardCount % CardShowGroupItem.totalCount) ? 1 : 0);
        nNeedCount -= lstCardShowItem.Count;
        
        for (; 0 < nNeedCount; --nNeedCount)
        {
            var goItem = GameObject.Instantiate(goCardShowItem, tranCardShowContent);
            // The new row's id is its index in lstCardShowItem, and the click handlers use it to
            // rebuild flat indexes.
            var item = new CardShowGroupItem(lstCardShowItem.Count, goItem.transform, OnClickCardShowItem, OnClickCardAdd, OnClickCardDel);
            lstCardShowItem.Add(item);
        }
    }

    // 隐藏所有卡牌
    void ClearCardGroup()
    {
        for (int i = 0; i < lstCardShowItem.Count; ++i)
        {
            lstCardShowItem[i].ClearShowCardItem();
            lstCardShowItem[i].ShowGroupItem(false);
        }
    }
    
    // 点击卡牌
    private void OnClickCardShowItem(int nGroupIndex, int nItemIndex)
    {
        if (curStatus == ShowCardGroupStatus.Unused)
        {
            int nIndex = nGroupIndex * CardShowGroupItem.totalCount + nItemIndex;
            if (nIndex < cardFather.currentCardList.Count)
            {
                var card = cardFather.currentCardList[nIndex];
                txtCardDesc.text = card.content;
            }
        }
        else if (curStatus == ShowCardGroupStatus.Used)
        {
            int nIndex = nGroupIndex * CardShowGroupItem.totalCount + nItemIndex;
            if (nIndex < cardFather.dropCardList.Count)
            {
                var card = cardFather.dropCardList[nIndex];
                txtCardDesc.text = card.content;
            }
        }
        else if (curStatus == ShowCardGroupStatus.AddCard)
        {
            for (int i = 0; i < lstCardShowItem.Count; ++i)
            {
                if (i == nGroupIndex)
                {
                    lstCardShowItem[i].ShowCardItemAdd(nItemIndex);
                }
                else
                {
                    lstCardShowItem[i].ShowCardItemAdd(int.MinValue);
                }
            }
            if (nGroupIndex * CardShowGroupItem.totalCount + nItemIndex < cardFather.chooseCardList.Count)
            {
                txtCardDesc.text = "确定要选这个吗？选了就不能换哦~";
            }
        }
        else if (curStatus == ShowCardGroupStatus.DelCard)
        {
            for (int i = 0; i < lstCardShowItem.Count; ++i)
            {
                if (i == nGroupIndex)
                {
                    lstCardShowItem[i].ShowCardItemDel(nItemIndex);
                }
                else
                {
                    lstCardShowItem[i].ShowCardItemDel(int.MinValue);
                }
            }
            if (nGroupIndex * CardShowGroupItem.totalCount + nItemIndex < lstAllNoScenarioCard.Count)
            {
                txtCardDesc.text = "确定要删除吗？不能后悔哦~";
            }
        }
    }

    /// <summary>
    /// Gets the flat index from CardShowGroupItem. The mode check drops clicks that arrive after
    /// the browser has switched mode. The card leaves chooseCardList and goes through
    /// AddCardToStack so its saved stars apply.
    /// </summary>
    private void OnClickCardAdd(int nIndex)
    {
        if (curStatus != ShowCardGroupStatus.AddCard)
        {
            return;
        }
        if (nIndex < cardFather.chooseCardList.Count)
        {
            var card = cardFather.chooseCardList[nIndex];
            cardFather.chooseCardList.RemoveAt(nIndex);
            AddCardToStack(card.gameObject);
            OnClickCloseCardGroupView();
        }
    }

    /// <summary>
    /// Finds the chosen card in the draw pile first and then the discard pile. RemoveCard saves
    /// PEOPLE stars and destroys the object, then the entry is removed from the list that held it
    /// and cardFather recounts.
    /// </summary>
    private void OnClickCardDel(int nIndex)
    {
        if (curStatus != ShowCardGroupStatus.DelCard)
        {
            return;
        }
        if (nIndex < lstAllNoScenarioCard.Count)
        {
            var card = lstAllNoScenarioCard[nIndex];
            int nIndexList = cardFather.currentCardList.IndexOf(card);
            if (0 <= nIndexList)
            {
                RemoveCard(card);
                cardFather.currentCardList.RemoveAt(nIndexList);
                cardFather.ReCalcNum();
                OnClickCloseCardGroupView();
                return;
            }
            nIndexList = cardFather.dropCardList.IndexOf(card);
            if (0 <= nIndexList)
            {
                RemoveCard(card);
                cardFather.dropCardList.RemoveAt(nIndexList);
                cardFather.ReCalcNum();
                OnClickCloseCardGroupView();
                return;
            }
        }
    }

    // *<---------------------------------游戏内功能------------------------------------
    public void DeadCaseHeart()
    {
        if (isFinished)
        {
            return;
        }
        OnGameOver(false, "啊，心情没有了！");
    }

    /// <summary>
    /// Gives the quarter result when days run out or when KPI reaches S early. Season 0 needs B,
    /// and seasons 1 and 2 need A. Example: season 1, maxKpi 100, KPI 70 is below A (75), so the
    /// player is dismissed with grade B. In season 3 neither setter calls this, so the last quarter
    /// ends by another route such as the GAME_OVER event.
    /// </summary>
    void CheckReasonSuccess()
    {
        if (isFinished)
        {
            return;
        }
        switch (season)
        {
            case 0:
                if (KPI < maxKpi * Level_B)
                {
                    OnGameOver(false, "第一季度结束。你的绩效是C。不好意思，你被辞退了。");
                }
                else
                {
                    ShowEndDayPopup();
                }
                break;
            case 1:
                if (KPI < maxKpi * Level_B)
                {
                    OnGameOver(false, "第二季度结束。你的绩效是C。不好意思，你被辞退了。");
                }
                else if (KPI < maxKpi * Level_A)
                {
                    OnGameOver(false, "第二季度结束。你的绩效是B。不好意思，你被辞退了。");
                }
                else
                {
                    ShowEndDayPopup();
                }
                break;
            case 2:
                if (KPI < maxKpi * Level_B)
                {
                    OnGameOver(false, "第三季度结束。你的绩效是C。不好意思，你被辞退了。");
                }
                else if (KPI < maxKpi * Level_A)
                {
                    OnGameOver(false, "第三季度结束。你的绩效是B。不好意思，你被辞退了。");
                }
                else
                {
                    ShowEndDayPopup();
                }
                break;
            case 3:
                OnGameOver(true);
                break;
        }
    }

    /// <summary>
    /// Setting isFinished blocks further triggers until ReStart. A season above 2 leaves the text
    /// empty.
    /// </summary>
    private void ShowEndDayPopup()
    {
        if (isFinished)
        {
            return;
        }
        isFinished = true;
        string strTips = string.Empty;
        if (season <= 0)
        {
            strTips = GetSeasonOneEndTips();
        }
        else if (season == 1)
        {
            strTips = GetSeasonTwoEndTips();
        }
        else if (season == 2)
        {
            strTips = GetSeasonThreeEndTips();
        }
        tmpEndPopup.GetComponentInChildren<Text>().text = strTips;
        tmpEndPopup.SetActive(true);
    }

    /// <summary>
    /// Reached only when KPI is at least B, so the grade is B, A or S. Example: maxKpi 80 and KPI
    /// 60 is not below 60, so the grade is A; 76 or more is S.
    /// </summary>
    private string GetSeasonOneEndTips()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("第一季度结束");
        sb.AppendLine();
        if (KPI < maxKpi * Level_A)
        {
            sb.AppendLine(" 你的绩效是 B");
            sb.AppendLine("下次还是B会被辞退哦。请努力。");
        }
        else if (KPI < maxKpi * Level_S)
        {
            sb.AppendLine(" 你的绩效是 A");
            sb.AppendLine("请继续保持噢！");
        }
        else
        {
            sb.AppendLine(" 你的绩效是 S");
            sb.AppendLine("太棒了！！！");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reached only when KPI is at least A, so only A or S can appear.
    /// </summary>
    private string GetSeasonTwoEndTips()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("第二季度结束");
        sb.AppendLine();
        if (KPI < maxKpi * Level_S)
        {
            sb.AppendLine(" 你的绩效是 A");
            sb.AppendLine("请继续保持噢！");
        }
        else
        {
            sb.AppendLine(" 你的绩效是 S");
            sb.AppendLine("太棒了！！！");
        }
        return sb.ToString();
    }

    private string GetSeasonThreeEndTips()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("第三季度结束");
        sb.AppendLine();
        if (KPI < maxKpi * Level_S)
        {
            sb.AppendLine(" 你的绩效是 A");
            sb.AppendLine("请继续保持噢！");
        }
        else
        {
            sb.AppendLine(" 你的绩效是 S");
            sb.AppendLine("太棒了！！！");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Runs once per quarter through isFinished. On success it picks one of three closing lines
    /// from cardFather.xiaojiejieStar: up to 2, up to 4, or above. It reports the level end with
    /// the 1-based level, sets up UI_End to return home with OnEndSuccess as its callback, and
    /// opens the child EndPopup.
    /// </summary>
    void OnGameOver(bool isSuccess = false, string strTips = null)
    {
        if (!isFinished)
        {
            isFinished = true;

            //------Tips------
            string strSuccess = string.Empty;
            if (isSuccess)
            {
                if (cardFather.xiaojiejieStar <= 2)
                {
                    strSuccess = "职场如战场，终不是我久留之地。";
                }
                else if (cardFather.xiaojiejieStar <= 4)
                {
                    strSuccess = "今日一惜别，有缘千里会。";
                }
                else
                {
                    strSuccess = "人之所以逃避，是假装可以不痛苦。";
                }
            }
            UMengSDKManager.AddLevelEndEvent(SingletonForMono<GameScene>.Instance.sceneID, season + 1, isSuccess);
            UI_End.RefreshNextScene(GameScene.SceneType.Normal, "home", 6, false, isSuccess, strTips, strSuccess, OnEndSuccess);
            transform.Find("EndPopup").gameObject.SetActive(true);
        }
    }

    #region --------------------------------------------------- IWorkListener接口 - 功能操作区
    /// <summary>
    /// Compares kpiValue with each threshold from the lowest up. Example: maxKpi 100 and KPI 80 is
    /// past A (75) but below S (95), so kpiS stays on while kpiA2 and kpiB2 replace kpiA and kpiB.
    /// </summary>
    private void RefreshKPILevel()
    {
        if (maxKpi * Level_B > kpiValue)
        {
            kpiS.SetActive(true);
            kpiA.SetActive(true);
            kpiB.SetActive(true);
            kpiS2.SetActive(false);
            kpiA2.SetActive(false);
            kpiB2.SetActive(false);
        }
        else if (maxKpi * Level_A > kpiValue)
        {
            kpiS.SetActive(true);
            kpiA.SetActive(true);
            kpiB.SetActive(false);
            kpiS2.SetActive(false);
            kpiA2.SetActive(false);
            kpiB2.SetActive(true);
        }
        else if (maxKpi * Level_S > kpiValue)
        {
            kpiS.SetActive(true);
            kpiA.SetActive(false);
            kpiB.SetActive(false);
            kpiS2.SetActive(false);
            kpiA2.SetActive(true);
            kpiB2.SetActive(true);
        }
        else
        {
            kpiS.SetActive(false);
            kpiA.SetActive(false);
            kpiB.SetActive(false);
            kpiS2.SetActive(true);
            kpiA2.SetActive(true);
            kpiB2.SetActive(true);
        }
    }

    /// <summary>
    /// param is cast with as, so a sender that passes the wrong object type hands null to the
    /// handler.
    /// </summary>
    public void OnEvent(WORK_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        // 清除选择
        ClearCardChooseEffect();

        switch (eventType)
        {
            case WORK_EVENT_TYPE.MODIFY_VALUE:
                Modify_value(param as ModifyValuePara);
                break;
            case WORK_EVENT_TYPE.DROP_CEMETERY:
                DropCard(param as WorkCard);
                break;
            case WORK_EVENT_TYPE.CHANGE_CARD:
                ChangeCard(param as WorkCard);
                break;
            case WORK_EVENT_TYPE.FILL_ALL_CARD:
                FillAllCard();
                break;
            case WORK_EVENT_TYPE.REMOVE_CARD:
                RemoveCard(param as WorkCard);
                break;
            case WORK_EVENT_TYPE.ADD_CARD_TO_STACK:
                AddCardToStack(param as GameObject);
                break;
            case WORK_EVENT_TYPE.AUTO_DRAW:
                nAutoDrawCount++;
                AutoDraw();
                break;
            case WORK_EVENT_TYPE.CHANGE_OPERATE_CARD_LENGTH:
                ChangeOperateCardNum((param as ChangeLengthObj).length);
                break;
            case WORK_EVENT_TYPE.DEL_CARD:
                DelCardFromGame();
                break;
            case WORK_EVENT_TYPE.ADD_CARD_FROM_CEMETERY:
                AddCardFromCemetery();
                break;
            case WORK_EVENT_TYPE.PLAY_SCENARIO_ANIMATION:
                // Scenario numbers start at 1 while the animator list starts at 0.
                PlayScenarioAnimation((param as ScenarioObj).index - 1);
                break;
            case WORK_EVENT_TYPE.FINALLY_PLOT:
                FinallyPlot();
                break;
            case WORK_EVENT_TYPE.GAME_OVER:
                OnGameOver(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Indexes beyond the list are ignored. Clicks on the scenario take effect only after the first
    /// clip's length has passed.
    /// </summary>
    private void PlayScenarioAnimation(int nIndex)
    {
        if (nIndex < lstScenarioAnim.Count)
        {
            lstScenarioAnim[nIndex].gameObject.SetActive(true);
            lstScenarioAnim[nIndex].GetComponent<Button>().onClick.AddListener(OnClickScenarioAnimation);
            var anim = lstScenarioAnim[nIndex];
            float fAnimationTime = anim.runtimeAnimatorController.animationClips[0].length;

            StartCoroutine(WaitForHideScenarioAnimation(fAnimationTime));
        }
    }

    /// <summary>
    /// Hides every scenario animator, not only the one that was played.
    /// </summary>
    private void OnClickScenarioAnimation()
    {
        if (!isCanClickScenario)
        {
            return;
        }
        isCanClickScenario = false;
        for (int i = 0; i < lstScenarioAnim.Count; ++i)
        {
            lstScenarioAnim[i].gameObject.SetActive(false);
        }
    }

    IEnumerator WaitForHideScenarioAnimation(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        isCanClickScenario = true;
    }

    /// <summary>
    /// Starts one coroutine per active slot. Each fills the first empty slot it finds, so with a
    /// full hand nothing is drawn.
    /// </summary>
    public void AutoDraw()
    {
        for (int i = 0; i < cardNum; ++i)
        {
            StartCoroutine(AutoDrawCor());
        }
    }

    private IEnumerator AutoDrawCor()
    {
        yield return new WaitForSeconds(0.2f);
        // Waits, without a time limit, until the draw pile or the discard pile (which GetCard
        // reshuffles into it) has a card.
        yield return new WaitUntil(() => cardFather.currentCardList.Count > 0 || cardFather.dropCardList.Count > 0);

        // Passes true, so an automatic draw costs no day.
        GetCardClicked(true);
    }

    /// <summary>
    /// Saved stars are applied before cardFather takes the card, so a PEOPLE card added to the pile
    /// keeps its earlier stars.
    /// </summary>
    public void AddCardToStack(GameObject inParam)
    {
        var wc = inParam.GetComponent<WorkCard>();
        if (wc.cardCategory == WORK_CARD_CATEGORY.PEOPLE)
        {
            // 老朋友检查
            if (peopleStarDic.TryGetValue(wc.cardName, out PeopleCardStarInfo info))
            {
                wc.Star = info.star;
                wc.seekHelpNeedStar = info.seekHelpNeedStar;
            }
        }
        cardFather.AddCardToStack(inParam);
    }

    /// <summary>
    /// Scans all three entries, not only the active ones, and schedules a delayed refill for each
    /// slot that is empty now.
    /// </summary>
    public void FillAllCard()
    {
        for (int i = 0; i < operateCardFatherList.Count; i++)
        {
            if (operateCardFatherList[i] == null)
            {
                StartCoroutine(waitAndAdd(i));
            }
        }
    }

    public void UpdateTalkText(string instr)
    {
        TalkText = instr;
    }

    /// <summary>
    /// Discards the card and refills the same slot after one second.
    /// </summary>
    public void ChangeCard(WorkCard inCard)
    {
        int position = DropCard(inCard);
        StartCoroutine(waitAndAdd(position));
    }

    /// <summary>
    /// Permanent removal. It empties the slot, saves a PEOPLE card's stars under its name, copies
    /// them to same-named cards, hides the choice buttons and destroys the object. The card is not
    /// taken out of cardFather's lists here; OnClickCardDel does that itself.
    /// </summary>
    public void RemoveCard(WorkCard inCard)
    {
        int position = operateCardFatherList.IndexOf(inCard);
        if (-1 < position)
        {
            operateCardFatherList[position] = null;
        }

        // PEOPLE类卡牌数据同步
        if (inCard.cardCategory == WORK_CARD_CATEGORY.PEOPLE)
        {
            if (peopleStarDic.TryGetValue(inCard.cardName, out PeopleCardStarInfo info))
            {
                info.star = inCard.Star;
                info.seekHelpNeedStar = inCard.seekHelpNeedStar;
            }
            else
            {
                info = new PeopleCardStarInfo();
                info.star = inCard.Star;
                info.seekHelpNeedStar = inCard.seekHelpNeedStar;
                peopleStarDic.Add(inCard.cardName, info);
            }

            SynPeopleCardStar(inCard);
        }

        GameObject go = inCard.gameObject;
        chooseBtnList.ForEach(x => x.gameObject.SetActive(false));
        Destroy(go);
    }

    /// <summary>
    /// Moves the card under cardFather, hands it to DropToCemetery and deactivates it. Returns the
    /// slot it left, or -1 when it was not in the hand.
    /// </summary>
    public int DropCard(WorkCard inCard)
    {
        int position = operateCardFatherList.IndexOf(inCard);
        if (-1 < position)
        {
            operateCardFatherList[position] = null;
        }

        GameObject go = inCard.gameObject;

        go.transform.SetParent(this.cardFather.transform, false);
        go.transform.localPosition = Vector3.zero;
        cardFather.DropToCemetery(inCard);

        go.SetActive(false);
        chooseBtnList.ForEach(x => x.gameObject.SetActive(false));
        return position;
    }

    /// <summary>
    /// Holds nAutoDrawCount up during the one-second wait so a tap on the empty slot cannot draw
    /// into it first.
    /// </summary>
    IEnumerator waitAndAdd(int _pos)
    {
        nAutoDrawCount++;
        yield return new WaitForSeconds(1);
        AddCardToEmptyPosition(_pos);

        if (0 < nAutoDrawCount)
        {
            nAutoDrawCount--;
        }
    }

    // 如果 isAuto = false，说明点击产生  ， = true 自动产生
    public void GetCardClicked(bool isAuto = false)
    {
        int number = -1;
        for (int i = 0; i < cardNum; i++)
        {
            if (operateCardFatherList[i] == null)
            {
                number = i;
                break;
            }
        }
        if (number != -1)
        {
            if (isAuto == false)
            {
                LeftDay--;
            }
            AddCardToEmptyPosition(number);
        }

        if (0 < nAutoDrawCount)
        {
            nAutoDrawCount--;
        }
    }
    
    /// <summary>
    /// Used by CardBtnClick for an empty slot; it always costs a day.
    /// </summary>
    private void GetCardClicked(int nPos)
    {
        LeftDay--;
        AddCardToEmptyPosition(nPos);
        
        if (0 < nAutoDrawCount)
        {
            nAutoDrawCount--;
        }
    }

    /// <summary>
    /// Day, Heart and the maximum types cast modifyValue to int, which drops the fraction toward
    /// zero (2.7 gives 2, -1.5 gives -1), while KPI keeps it as a float. Every type, Text included,
    /// restarts the 3 s countdown that clears the talk text.
    /// </summary>
    public void Modify_value(ModifyValuePara inPara)
    {
        switch (inPara.workValueType)
        {
            case Work_Value_Type.Day:
                LeftDay += (int)inPara.modifyValue;
                break;
            case Work_Value_Type.Kpi:
                KPI += inPara.modifyValue;
                break;
            case Work_Value_Type.Heart:
                Heart += (int)inPara.modifyValue;
                break;
            case Work_Value_Type.Text:
                TalkText = inPara.str;
                break;
            case Work_Value_Type.HeartMax:
                maxHeart += (int)inPara.modifyValue;
                heartSlider.maxValue = maxHeart;
                // Runs the setter again so the clamp, text and warning use the new cap; lowering
                // the cap from 10 to 8 with heart at 9 gives 8/8.
                Heart = Heart;

                break;
            case Work_Value_Type.ResetHeartMax:
                maxHeart = (int)inPara.modifyValue;
                heartSlider.maxValue = maxHeart;
                Heart = maxHeart;
                break;
            case Work_Value_Type.ResetDay:
                maxDay = (int)inPara.modifyValue;
                LeftDay = maxDay;
                break;
            default:
                break;
        }
        textTimer = 3f;
        isHideTalkCounting = true;
    }

    /// <summary>
    /// Opens the browser in delete mode; closing it costs a day.
    /// </summary>
    private void DelCardFromGame()
    {
        ShowCardGroupView(ShowCardGroupStatus.DelCard);
    }

    private void AddCardFromCemetery()
    {
        ShowCardGroupView(ShowCardGroupStatus.AddCard);
    }

    // 同步同名PEOPLE卡牌的星级
    private void SynPeopleCardStar(WorkCard inCard)
    {
        if (inCard.cardCategory != WORK_CARD_CATEGORY.PEOPLE || null == inCard)
        {
            return;
        }
        for (int i = 0; i < operateCardFatherList.Count; i++)
        {
            var card = operateCardFatherList[i];
            if (null != card && card.cardCategory == WORK_CARD_CATEGORY.PEOPLE && card.cardName.CompareTo(inCard.cardName) == 0)
            {
                card.Star = inCard.Star;
                card.seekHelpNeedStar = inCard.seekHelpNeedStar;
            }
        }
        for (int i = 0; i < cardFather.currentCardList.Count; i++)
        {
            var card = cardFather.currentCardList[i];
            if (null != card && card.cardCategory == WORK_CARD_CATEGORY.PEOPLE && card.cardName.CompareTo(inCard.cardName) == 0)
            {
                card.Star = inCard.Star;
                card.seekHelpNeedStar = inCard.seekHelpNeedStar;
            }
        }
    }
    #endregion

    /// <summary>
    /// 老朋友卡牌相关
    /// </summary>

    public class PeopleCardStarInfo
    {
        /// <summary>
        /// Stars of a PEOPLE card and its seekHelpNeedStar value, kept by name across removals.
        /// </summary>
        public int star;
        public int seekHelpNeedStar;
    }

    // 卡牌归来相关
    public class CardShowGroupItem
    {
        /// <summary>
        /// Cards per browser row; it matches the child names 1 to 4 looked up in the constructor.
        /// </summary>
        public static readonly int totalCount = 4;

        private int id;

        private Action<int, int> onClickItem;
        private Action<int> onClickAdd;
        private Action<int> onClickDel;

        private Transform root;
        // 卡牌
        private GameObject card;
        // 相关的4个ShowCardItem
        private List<CardShowItem> lstItem;

        /// <summary>
        /// Wraps one cloned row. Each of its four items reports clicks through this row's handlers,
        /// which add the row id before calling the controller.
        /// </summary>
        public CardShowGroupItem(int nID, Transform tranRoot, Action<int, int> clickItem, Action<int> clickAdd, Action<int> clickDel)
        {
            id = nID;
            onClickItem = clickItem;
            onClickAdd = clickAdd;
            onClickDel = clickDel;

            root = tranRoot;
            lstItem = new List<CardShowItem>();
            for (int i = 0; i < totalCount; ++i)
            {
                Transform tranItem = root.Find((i + 1).ToString());
                var item = new CardShowItem(i, tranItem, OnClickItem, OnClickAdd, OnClickDel);
                lstItem.Add(item);
            }
            root.gameObject.SetActive(true);
        }

        /// <summary>
        /// A null card hides only this item. A real card shows both the item and its whole row,
        /// which ClearCardGroup hid.
        /// </summary>
        public void RefreshShowCardItem(GameObject goItem, int nIndex)
        {
            if (null == goItem)
            {
                lstItem[nIndex].ShowItem(false);
            }
            else
            {
                lstItem[nIndex].SetCardToItem(goItem);
                goItem.SetActive(true);
                lstItem[nIndex].ShowItem(true);
                ShowGroupItem(true);
            }
        }

        public void ClearShowCardItem()
        {
            for (int i = 0; i < lstItem.Count; ++i)
            {
                lstItem[i].ClearCard();
                lstItem[i].ShowAddBtn(false);
                lstItem[i].ShowDelBtn(false);
            }
        }

        // 显示该组
        public void ShowGroupItem(bool isShow)
        {
            root.gameObject.SetActive(isShow);
        }

        // 显示添加
        public void ShowCardItemAdd(int nIndex)
        {
            for (int i = 0; i < lstItem.Count; ++i)
            {
                lstItem[i].ShowAddBtn(i == nIndex);
            }
        }

        // 显示删除
        public void ShowCardItemDel(int nIndex)
        {
            for (int i = 0; i < lstItem.Count; ++i)
            {
                lstItem[i].ShowDelBtn(i == nIndex);
            }
        }

        private void OnClickItem(int nIndex)
        {
            onClickItem?.Invoke(id, nIndex);
        }

        /// <summary>
        /// Turns the column into a flat list index, id * 4 + column, so row 2, column 3 gives 11.
        /// </summary>
        private void OnClickAdd(int nIndex)
        {
            onClickAdd?.Invoke(id * totalCount + nIndex);
        }

        private void OnClickDel(int nIndex)
        {
            onClickDel?.Invoke(id * totalCount + nIndex);
        }
    }

    public class CardShowItem
    {
        // 控件
        private int id;
        private Action<int> onClickSelf;
        private Action<int> onClickAdd;
        private Action<int> onClickDel;

        private Transform root;
        private Button btnSelf;
        private Button btnAdd;
        private Button btnDel;

        // 卡牌
        private GameObject card;



        /// <summary>
        /// Expects the root to carry a Button and to have children named add and del, each with a
        /// Button.
        /// </summary>
        public CardShowItem(int nID, Transform tranRoot, Action<int> clickSelfCallback, Action<int> clickAddCallback, Action<int> clickDelCallback)
        {
            id = nID;
            onClickSelf = clickSelfCallback;
            onClickAdd = clickAddCallback;
            onClickDel = clickDelCallback;

            root = tranRoot;
            btnSelf = root.GetComponent<Button>();
            btnAdd = root.Find("add").GetComponent<Button>();
            btnDel = root.Find("del").GetComponent<Button>();

            btnSelf.onClick.AddListener(OnClickBtnSelf);
            btnAdd.onClick.AddListener(OnClickBtnAdd);
            btnDel.onClick.AddListener(OnClickBtnDel);
        }

        public void ShowItem(bool isShow)
        {
            root.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// Moving the card to the first sibling makes it draw beneath the item's add and delete
        /// buttons, which come later in the hierarchy.
        /// </summary>
        public void SetCardToItem(GameObject goCard)
        {
            if (null == goCard)
            {
                return;
            }
            card = goCard;
            card.transform.SetParent(root, false);
            card.transform.SetAsFirstSibling();
            card.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Destroys the cloned card held by this item; the real card in cardFather's lists is not
        /// touched.
        /// </summary>
        public void ClearCard()
        {
            if (null == card)
            {
                return;
            }
            GameObject.Destroy(card);
        }

        public void ShowAddBtn(bool isShow)
        {
            if (null == btnAdd)
            {
                return;
            }
            btnAdd.gameObject.SetActive(isShow);
        }

        public void ShowDelBtn(bool isShow)
        {
            if (null == btnDel)
            {
                return;
            }
            btnDel.gameObject.SetActive(isShow);
        }

        private void OnClickBtnSelf()
        {
            onClickSelf?.Invoke(id);
        }

        private void OnClickBtnAdd()
        {
            onClickAdd?.Invoke(id);
        }

        private void OnClickBtnDel()
        {
            onClickDel?.Invoke(id);
        }
    }
}
