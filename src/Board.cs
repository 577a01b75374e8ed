/*
 * Drives the card-event flow of a level. Awake parses every card from a JSON TextAsset. Start
 * fills the named stacks, queues the first priority card and subscribes to day-pass events. Each
 * day counts down the timed cards; those that reach zero move into an immediate queue, which
 * Update shows one at a time while the player may run. Popups are built from prefabs by card
 * category, and gameState is kept as a bit set that pauses walking while a popup is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using fastJSON;
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour,IListener
{
    public PlayerController myPlayer;
    public UIController myUIFather;
    public RealEventController myEventController;
    public MoneyController myMoneyController;
    public TodoController myTodoController;
    public ChatController myChatController;
    public PropertyController myProprety;
    public TagController myTagController;
    public PhotoController myPhotoController;

    /// <summary>
    /// NotifyUIPopup and NotifyNoUIPopup combine this field as bit flags. Walking and the immediate
    /// queue only resume when it equals PLAYER_RUN exactly, so any other flag left set keeps them
    /// blocked.
    /// </summary>
    public GAME_STATE gameState = GAME_STATE.PLAYER_RUN;


    public TextAsset CardDataFile;
    [SerializeField]
    public JsonFile totalCard; // 这个用来解析 TextAsset
    public List<CardDataStruct> currentCardStack;
    public List<CardDataStruct> currentTalkStack;

    public List<CardDataStruct> doNothingCardStack;
    public List<CardDataStruct> priorityCardStack; // 里面有重复的 card!!
    public List<CardDataStruct> immediatelyCardStack;

    public List<CardDataStruct> timeImmeCardStack; // 时间 迟发卡片！
    /// <summary>
    /// Holds every card index ever passed to AddImme. Nothing in this class removes entries, so a
    /// given card is queued as immediate at most once for the life of this Board.
    /// </summary>
    public List<int> hasAddImmediatelyCardStack = new List<int>();

    [Header("imme 处理")]
    public float immeTimeInterval = 0.6f;
    public float immeTimer = 0f;
    ItemController lastController; // 这个是为了控制 UI 的 收集自己 和 状态机  不太好

    #region 是否失败了!
    /// <summary>
    /// Guards Fail so that the fail popup, the popup cleanup and the game-over switch happen only
    /// once.
    /// </summary>
    private bool isFail = false;
    public void Fail()
    {
        if (!isFail)
        {
            isFail = true;
            myUIFather.FailPopup();
            myUIFather.popupGoList.ForEach(x => Destroy(x));
            StartCoroutine(WaitAndShowGameOver());
        }
    }

    /// <summary>
    /// GAME_OVER is set 0.1 s after the fail popup is built, not in the same frame.
    /// </summary>
    IEnumerator WaitAndShowGameOver()
    {
        yield return new WaitForSeconds(0.1f);
        this.gameState = GAME_STATE.GAME_OVER;
    }
    #endregion

    #region 这个是临时的一些数据

    [Header("临时使用的一堆内容")]
    List<string> tmpMovieNameList = new List<string>()
    {
        "《猛虎落泪》",
        "《十二娘炮》",
        "《神奇狗狗》",
        "《超大星战》",
        "《天柱山伯爵》",
        "《狗王》",
        "《大后天》",
        "《桃花镇》",
        "《无垢将军》",
        "《地球往事》",
        "《幻觉》",
        "《城北的你》"
    };

    List<string> tmpPaidGameNameList = new List<string>()
    {
        "《小哥斗恶龙》",
        "《模拟狗生》",
        "《枪神传》",
        "《缺水》",
        "《如果可以回家早一点》",
        "《刚分手的24小时》",
        "《普通不过的世界》",
        "《刚分手的24小时2》",
        "《普通不过的世界2》"
    };

    List<string> tmpBookNameList = new List<string>()
    {
        "《大国王》",
        "《大哥能不能不忧伤》",
        "《狗狗的事故》",
        "《三国演义》",
        "《儒林外史》",
        "《飞啦少年》"
    };
    #endregion

    void Awake()
    {
        // Parsing happens in Awake so that totalCard is ready before Start looks cards up.
        LoadFromJsonFile();
    }

    void Start()
    {
        // 加入两个必须阅读的优先事件
        priorityCardStack.Add(totalCard.FindTargetIndexCard(30005));
        // Two fixed cards are queued in order. Start shows the first one right away and removes
        // it, which leaves the second for the first call to RandomACardToNextEvent.
        priorityCardStack.Add(totalCard.FindTargetIndexCard(30006));

		// currentCardStack and timeImmeCardStack are not created here. They rely on the lists
		// Unity creates for serialized public fields.
		currentCardStack.AddRange(totalCard.FindTargetStackCard("INIT"));
        currentTalkStack = new List<CardDataStruct>();
		currentTalkStack.AddRange(totalCard.FindTargetStackCard("TALK"));

        doNothingCardStack = new List<CardDataStruct>();
        doNothingCardStack.AddRange(totalCard.FindTargetStackCard("DONOTHING"));

        print(string.Format("#@@# the value is : {0} ", totalCard.FindTargetStackCard("TIME_IMME").Count));
        timeImmeCardStack.AddRange(totalCard.FindTargetStackCard("TIME_IMME"));

        // 开局的卡牌插入
        myEventController.InsertToCurrentEvent(priorityCardStack[0]);
        priorityCardStack.RemoveAt(0);

        // 添加 日期监听！
        EventManager.Instance.AddListener(EVENT_TYPE.ONE_DAY_PASS,this);
    }

    public void Update()
    {

        // Immediate cards show only while the state is PLAYER_RUN; PLAYER_STOP holds them back.
        if (gameState == GAME_STATE.PLAYER_RUN && immediatelyCardStack.Count > 0)
        {
            // Example: with immeTimeInterval 0.6, the first queued card appears once more than 0.6
            // s has built up in PLAYER_RUN. The timer resets only when this branch is left, so if
            // the state stays PLAYER_RUN the next queued card appears on the following frame.
            immeTimer += Time.deltaTime;
            if (immeTimer > immeTimeInterval)
            {
                // Immediate cards are always built as choose popups, whatever their category, and
                // use the lastController stored by the latest BuildUIPopup.
                BuildChoose(immediatelyCardStack[0]);
                immediatelyCardStack.RemoveAt(0);
            }
        }
        else
        {
            immeTimer = 0f;
        }
    }


    #region 从 JSON 中读取文件
    void LoadFromJsonFile()
    {
        string jsonString = CardDataFile.text;
        print(jsonString);
        totalCard = JSON.ToObject<JsonFile>(jsonString);
        print(string.Format("@@@@ the value is : {0} ", totalCard.cardList.Count));

    }
    #endregion


    /// <summary>
    /// 刷新下一个事件
    /// </summary>
    public void RandomACardToNextEvent()
    {
		print("i am prepare next event ...  ");
        if (priorityCardStack.Count > 0)
        {
            CardDataStruct myCard = priorityCardStack[0];
            myEventController.InsertToCurrentEvent(myCard);
            priorityCardStack.RemoveAt(0);
        }

        // 然后判断代办
        CardDataStruct? myTodo = myTodoController.GetFirstTodo();
        if (myTodo == null)
        {
            // 没有 任何代办！
            CardDataStruct myCard = doNothingCardStack[UnityEngine.Random.Range(0, doNothingCardStack.Count)];
            // Requires doNothingCardStack to be non-empty, because Range(0, 0) gives index 0.
            myEventController.InsertToCurrentEvent(myCard);
        }
        else
        {
            myEventController.InsertToCurrentEvent(myTodo.Value);
        }
    }

    /// <summary>
    /// A card index already queued before is skipped. A repeated request therefore neither shows
    /// the card again nor throws.
    /// </summary>
    public void AddImme(int cardIndex)
    {
        if (!hasAddImmediatelyCardStack.Contains(cardIndex))
        {
            immediatelyCardStack.Add(totalCard.FindTargetIndexCard(cardIndex));
            hasAddImmediatelyCardStack.Add(cardIndex);
        }
    }

    #region 替换ShortName
    /// <summary>
    /// Example: a card with shortName "A" and tagLevel2 MOVIE becomes "A / " followed by a title
    /// drawn from the movie list. Other tags leave shortName unchanged. The card is a struct passed
    /// by ref, so the caller's copy is the one changed.
    /// </summary>
    public void ChangeCardShortName(ref CardDataStruct inCard)
    {
        print(string.Format("@@@@ the value short name is : {0} ", inCard.tagLevel2));
        string spikeName = string.Empty;
        if (inCard.tagLevel2 == "MOVIE")
        {
            spikeName = FindANameFromList(ref tmpMovieNameList);
        }
        else if (inCard.tagLevel2 == "PAID_GAME")
        {
            spikeName = FindANameFromList(ref tmpPaidGameNameList);
        }
        else if (inCard.tagLevel2 == "BOOK")
        {
            spikeName = FindANameFromList(ref tmpBookNameList);
        }

        if (spikeName != string.Empty)
        {
            inCard.shortName = inCard.shortName + " / " + spikeName;
        }
    }

    /// <summary>
    /// The picked name is removed unless it is the last one left. Names therefore do not repeat
    /// until a list is down to one entry, which is then returned every time. An empty list would
    /// fail at the indexer.
    /// </summary>
    public string FindANameFromList(ref List<string> inList)
    {
        int rIndex = UnityEngine.Random.Range(0, inList.Count);
        string retString = inList[rIndex];
        if (inList.Count > 1)
        {
            inList.Remove(inList[rIndex]);
        }

        return retString;
    }
    #endregion

    #region UI 相关!
    /// <summary>
    /// 创建指定卡片
    /// </summary>
    public void BuildUIPopup(ItemController _lastController, CardDataStruct card)
    {
        // The stored controller is handed to every popup built here, including the immediate cards
        // shown later by Update.
        lastController = _lastController;
        // Info shares the choose popup with Choose, and EndInfo passes the end flag. ReadAir only
        // prints. Any other category builds nothing.
        switch (card.category)
        {
            case "Choose":
                BuildChoose(card);
                break;
            case "Roll":
                BuildRoll(card);
                break;
            case "Slider":
                BuildSlider(card);
                break;
            case "Info":
                BuildChoose(card);
                break;
            case "EndInfo":
                BuildChoose(card,true);
                break;
            case "Number":
                BuildNumber(card);
                break;
            case "ReadAir":
                BuildReadAir(card);
                break;
        }
    }

    public void BuildReadAir(CardDataStruct myCardDataStruct)
    {
        print("### i am fucking in read air");
    }
    /// <summary>
    /// 生成 数字卡
    /// </summary>
    public void BuildNumber(CardDataStruct myCardDataStruct)
    {
        // Loads the prefab through the Config path, then parents it under the UI root while
        // keeping its local layout. Init receives the card and the last controller.
        GameObject go = Instantiate(Resources.Load(Config.NumberPopup())) as GameObject;
        go.transform.SetParent(myUIFather.transform, false);
        go.GetComponent<NumberController>().Init(myCardDataStruct, lastController);
    }
    /// <summary>
    /// 生成 滑动条卡
    /// </summary>
    public void BuildSlider(CardDataStruct myCardDataStruct)
    {
        GameObject go = Instantiate(Resources.Load(Config.SliderPopup())) as GameObject;
        go.transform.SetParent(myUIFather.transform, false);
        go.GetComponent<SliderPopup>().Init(myCardDataStruct, lastController);
    }

    /// <summary>
    /// 生成 选择卡
    /// </summary>
    public void BuildChoose(CardDataStruct myCardDataStruct,bool isEndInfo = false)
    {
        GameObject go = Instantiate(Resources.Load(Config.ChooseCardPopup())) as GameObject;
        go.transform.SetParent(myUIFather.transform, false);
        go.GetComponent<ChoosePopup>().Init(myCardDataStruct, lastController,isEndInfo);
    }

    /// <summary>
    /// 生成 骰子卡
    /// </summary>
    public void BuildRoll(CardDataStruct myCardDataStruct)
    {
        GameObject go = Instantiate(Resources.Load(Config.RollCardPopup())) as GameObject;
        go.transform.SetParent(myUIFather.transform, false);
        go.GetComponent<RollPopupController>().Init(myCardDataStruct, lastController);
    }

    /// <summary>
    /// notify 有通知框 ！
    /// </summary>
    public void NotifyUIPopup()
    {
        // Adds the stop flag without clearing other flags, and halts the player.
        gameState |= GAME_STATE.PLAYER_STOP;
        myPlayer.EnableWalk(false);
    }

    /// <summary>
    /// 没有通知框 ！
    /// </summary>
    public void NotifyNoUIPopup()
    {
        // Clears only the stop flag. CheckWalk then resumes walking only if no other flag is set.
        gameState &= ~GAME_STATE.PLAYER_STOP;
        CheckWalk();
    }

    /// <summary>
    /// 检查walk ， 如果 GameState = 正常 的时候 移动！
    /// </summary>
    public void CheckWalk()
    {
        print(string.Format("~~~~ the value game State is : {0} ", gameState.ToString()));
        if (gameState == GAME_STATE.PLAYER_RUN)
        {
            myPlayer.EnableWalk(true);
        }
    }
    #endregion




	#region 日期监听

    /// <summary>
    /// Only ONE_DAY_PASS is handled; any other event type is ignored.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
	{
	    if (eventType == EVENT_TYPE.ONE_DAY_PASS)
	    {
            UpdateTimeImmeCard();
	    }
	}

	/// <summary>
	/// Runs once per day event in three passes: count each timed card down by one, queue every card
	/// at zero or below through AddImme, then remove the queued cards from the timed stack.
	/// Example: a card with lastTime 2 is queued and removed on the second day.
	/// </summary>
	void UpdateTimeImmeCard()
	{
        for (int i = 0; i < timeImmeCardStack.Count; i++)
        {
            CardDataStruct card = timeImmeCardStack[i];
            card.lastTime--;
            // The list indexer returns a copy of the struct, so the decremented card has to be
            // written back.
            timeImmeCardStack[i] = card;
        }

        List<int> tmpIntList = new List<int>();
        for (int i = 0; i < timeImmeCardStack.Count; i++)
        {
            if (timeImmeCardStack[i].lastTime <= 0)
            {
                // A card index that AddImme already recorded is not queued again, but it is still
                // removed from the timed stack below.
                AddImme(timeImmeCardStack[i].index);
                tmpIntList.Add(i);
            }
        }

        // Collects the cards whose position is among the recorded indices. Removal happens
        // afterwards, because removing while scanning would shift the indices.
        List<CardDataStruct> tmpList = timeImmeCardStack.FindAll(x => tmpIntList.Contains(timeImmeCardStack.IndexOf(x)));
        tmpList.ForEach(x =>
        {
            timeImmeCardStack.Remove(x);
        });
    }
    #endregion
}

/// <summary>
/// Derives from UnityEngine.Object so that it fits the event system's param argument. Card posts it
/// with CHOOSE_CARD_PANEL, carrying three candidate cards.
/// </summary>
[Serializable]
public class ChooseCardObject : UnityEngine.Object
{
    public GameObject choose1;
    public GameObject choose2;
    public GameObject choose3;

    public ChooseCardObject(GameObject inGo1, GameObject inGo2, GameObject inGo3)
    {
        choose1 = inGo1;
        choose2 = inGo2;
        choose3 = inGo3;
    }
}
