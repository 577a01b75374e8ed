/*
 * Runs one writing session: it holds the days, inspiration and writing values, the hand of card
 * objects and the list of novel parts, and it ends the game when the days run out. Cards talk to
 * it through CreateEventManager. Start registers it for check, modify-value, add-card and
 * delete-card events, and OnEvent casts each payload to the type that event carries. A card
 * usually posts a check first, and the check runs the card's callback only when its condition
 * holds; otherwise it shows a short popup. Moving to the next part swaps the current NovelPart and
 * resets the days and goal text, and game over judges every part reached so far.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class CreateController : MonoBehaviour, ICreateListener
{
    #region value

    /// <summary>
    /// Backing field for Day; writing it directly skips the text update and the game-over test that
    /// the property runs.
    /// </summary>
    public int days;

    public int inspire;

    /// <summary>
    /// Multiplier for quality gains, since ModifyValue scales every Quality change by it. With the
    /// starting 5, a quality change of 2 adds 10.
    /// </summary>
    public int write = 5;

    public NovelPart myNovelPart;

    /// <summary>
    /// Indexed by currentPart, and MoveToNextPart stops at its last entry.
    /// </summary>
    public List<NovelPart> myNovelPartList;

    public Text currentPartText;
    //record the card number, in the beginning give the first and second.
    public List<GameObject> cardList;

    public GameObject cardPosGo;

    /// <summary>
    /// Live clones on the table, in order. An index here matches the delete button at the same
    /// index in deleteCardBtnList.
    /// </summary>
    public List<GameObject> currentCardList;

    public int operateCardIndex;

    /// <summary>
    /// Hand limit: the HandCardNum check passes only while the hand holds fewer cards than this.
    /// With 5, a check at 4 cards passes and a check at 5 shows the hand-full message.
    /// </summary>
    public int maxOperateCard;

    /// <summary>
    /// One goal line per part, picked by currentPart in Init, so there must be an entry for each
    /// part that can be reached.
    /// </summary>
    public List<string> targetStringList = new List<string>()
    {
        "完成启部分, 品质到达C",
        "完成承部分，承部分品质到达B",
        "完成转部分，所有部分品质达到B",
        "完成合部分，所有部分品质达到A"
    };

    #region UI
    [Header("UI")]
    public Text dayText;

    public Text inspireText;

    public Text writeText;

    public List<Button> deleteCardBtnList;

    public GameObject gameOverGo;

    #endregion UI
    #endregion value

    #region variable

    public int currentPart; //0, qi; 1, cheng; 2, zhuan; 3, he
    /// <summary>
    /// Setting any of these three properties also refreshes its on-screen text.
    /// </summary>
    public int Write
    {
        get { return write; }
        set
        {
            write = value;
            writeText.text = write.ToString();
        }
    }

    /// <summary>
    /// Reaching zero or below through this setter triggers GameOver. For example, with 1 day left,
    /// a card that costs 1 day ends the game.
    /// </summary>
    public int Day
    {
        get { return days; }
        set
        {
            days = value;
            dayText.text = days.ToString();
            if (days <= 0)
            {
                GameOver();
            }
        }
    }

    public int Inspire
    {
        get { return inspire; }
        set
        {
            print("change inspire");
            inspire = value;
            inspireText.text = inspire.ToString();
            print(inspire);
        }
    }

    public Text targetText;
    #endregion variable

    #region cm
    public GameObject changePartGo;
    public GameObject popInfoGo;

    public Button trashBtn;

    /// <summary>
    /// True while the delete buttons are shown; TrashBtnClicked flips it.
    /// </summary>
    public bool isDeleteBtnOoen;

    public GameObject deleteFatherGo;

    /// <summary>
    /// Stays set for the life of a popup, so PopInfo shows one message at a time.
    /// </summary>
    public bool isPopNow;
    #endregion cm

    #region start

    private void Start()
    {
        // Goes through the setter so the inspiration text shows 0 from the start; Init then sets
        // the days and the goal text.
        Inspire = 0;
        Init();

        for (int i = 0; i < deleteCardBtnList.Count; i++)
        {
            // A copy for each iteration, because a lambda that captured i directly would see the
            // loop's final value, and every button would delete the same index.
            var tmpI = i;
            deleteCardBtnList[tmpI].onClick.AddListener(() => { DeleteIndexCard(tmpI); });
        }

        deleteCardBtnList.ForEach(x => { x.gameObject.SetActive(false); });
        trashBtn.onClick.AddListener(TrashBtnClicked);

        // The hand starts with clones of the first two card prefabs, at indexes 0 and 1, which
        // never get a delete button shown.
        AddCard(cardList[0]);
        AddCard(cardList[1]);
        //listener
        CreateEventManager.Instance.AddListener(CREATE_EVENT_TYPE.CHECK, this);
        CreateEventManager.Instance.AddListener(CREATE_EVENT_TYPE.MODIFY_VALUE, this);
        CreateEventManager.Instance.AddListener(CREATE_EVENT_TYPE.ADD_CARD_TO_TABLE, this);
        CreateEventManager.Instance.AddListener(CREATE_EVENT_TYPE.DELETE_CARD, this);
    }

    public void Update()
    {
    }
    #endregion start

    #region init

    /// <summary>
    /// Also runs after every part change, so each part gets a fresh 30 days instead of the days
    /// left over.
    /// </summary>
    public void Init()
    {
        targetText.text = targetStringList[currentPart];
        Day = 30;
    }
    
    #endregion init

    #region CreatEventCallback

    /// <summary>
    /// The payload is cast without a check, so each event type must be posted with its matching
    /// parameter class. The sender is not used.
    /// </summary>
    public void OnEvent(CREATE_EVENT_TYPE eventType, Component sender, Object param = null)
    {
        switch (eventType)
        {
            case CREATE_EVENT_TYPE.MODIFY_VALUE:
                ModifyValue((CModifyValuePara)param);
                break;
            case CREATE_EVENT_TYPE.CHECK:
                Check((CheckValuePara) param);
                break;
            case CREATE_EVENT_TYPE.ADD_CARD_TO_TABLE:
                AddCard(((OperateCardPara) param).addGo);
                break;
            case CREATE_EVENT_TYPE.DELETE_CARD:
                DeleteCard(((OperateCardPara)param).addGo);
                break;
            default:
                break;
        }
    }
    #endregion CreatEventCallback


    #region main opeate function

    /// <summary>
    /// Runs para.afterCheckFunc only when the condition for checkType holds, and otherwise shows a
    /// popup. Types without a case do nothing.
    /// </summary>
    public void Check(CheckValuePara para)
    {
        switch (para.checkType)
        {
            case Create_Value_Type.Inspire:
                if (Inspire >= para.checkValue)
                {
                    para.afterCheckFunc();
                }
                else
                {
                    PopInfo("没有足够灵感");
                }

                break;
            case Create_Value_Type.Process:
                print("check vale is process");
                print(para.checkValue);
                // A checkValue of 100 means the action needs room to grow (progress under 100),
                // and 0 means it needs progress to remove. Any other value ends in the last
                // message.
                if (para.checkValue == 100 && myNovelPart.process<100)
                {
                    para.afterCheckFunc();
                }
                else if (para.checkValue == 100 )
                {
                    PopInfo("进度已满，无法操作");
                }

                else if (para.checkValue == 0 && myNovelPart.process > 0)
                {
                    para.afterCheckFunc();
                }
                else
                {
                    PopInfo("进度为零，无法操作");
                }

                break;
            case Create_Value_Type.HandCardNum:
                if (currentCardList.Count < this.maxOperateCard)
                {
                    para.afterCheckFunc();
                }
                else
                {
                    PopInfo("手牌已满");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds modifyValue to the named value through the setters, so text updates and the game-over
    /// test run. A negative value lowers it.
    /// </summary>
    public void ModifyValue(CModifyValuePara inPara)
    {
        switch (inPara.createValueType)
        {
            case Create_Value_Type.Process:
                myNovelPart.Process += (int)inPara.modifyValue;
                break;
            case Create_Value_Type.Quality:
                myNovelPart.Quality += (int)inPara.modifyValue*Write;
                break;
            case Create_Value_Type.Day:
                // Subtracts, so a positive modifyValue spends days, and the Day setter may end the
                // game here.
                Day-= (int)inPara.modifyValue;
                break;
            case Create_Value_Type.Inspire:
                Inspire += (int)inPara.modifyValue;
                break;
            case Create_Value_Type.Write:
                Write += (int)inPara.modifyValue;
                break;
            default:
                break;
        }
    }

    public void Use()
    {
    }

    public void PopInfo(string inStr)
    {
        // A message sent while another is showing is dropped, not queued.
        if (isPopNow)
        {
            return;
        }

     
            StartCoroutine(WaitAndDestroyPop(inStr));
    }
    IEnumerator WaitAndDestroyPop(string inStr)
    {
        isPopNow = true;
        var tmpGo = GameObject.Instantiate(popInfoGo);
        tmpGo.GetComponentInChildren<Text>().text = inStr;

        // Passing false keeps the popup's local layout under this object instead of its world
        // position.
        tmpGo.transform.SetParent(transform, false);

        tmpGo.SetActive(true);
        // The popup stays 0.8 seconds; then it is destroyed and the flag is cleared.
        yield return new WaitForSeconds(0.8f);
        GameObject.Destroy(tmpGo);
        isPopNow = false;
    }
    
    #endregion

    #region CardController

    /// <summary>
    /// Puts a new clone of inGo on the table at cardPosGo's origin and records it. The hand holds
    /// clones, so DeleteCard expects the clone, not the prefab.
    /// </summary>
    public void AddCard(GameObject inGo)
    {
        print("add Card");
        var clone = Instantiate(inGo);
        clone.transform.SetParent(cardPosGo.transform,false);
        clone.transform.localPosition = Vector3.zero;
        currentCardList.Add(clone);
        clone.GetComponent<BaseCreateCard>().AddTablePrepare();
    }

    /// <summary>
    /// Removes and destroys the card at inIndex, then refreshes the delete buttons from index 2 on,
    /// because later cards shift down one index. For example, deleting index 3 of 4 cards leaves
    /// button 2 on and button 3 off.
    /// </summary>
    public void DeleteIndexCard(int inIndex)
    {
        var tmpGo = currentCardList[ inIndex];
        currentCardList.RemoveAt(inIndex);
        Destroy(tmpGo);
        deleteCardBtnList[inIndex].gameObject.SetActive(false);

        // This refresh runs whether or not delete mode is open.
        for (int i = 2; i < deleteCardBtnList.Count; i++)
        {
            if (currentCardList.Count > i)
            {
                deleteCardBtnList[i].gameObject.SetActive(true);
            }
            else
            {
                deleteCardBtnList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Finds the clone's position in the hand and deletes by that index.
    /// </summary>
    public void DeleteCard(GameObject inGo)
    {
        var index = currentCardList.IndexOf(inGo);
        DeleteIndexCard(index);
    }

    /// <summary>
    /// Toggles delete mode. Opening shows a button for each card from index 2 upward, so the two
    /// starting slots have none.
    /// </summary>
    public void TrashBtnClicked()
    {
        isDeleteBtnOoen = !isDeleteBtnOoen;
        if (!isDeleteBtnOoen)
        {
            deleteFatherGo.SetActive(false);
            deleteCardBtnList.ForEach(x => { x.gameObject.SetActive(false); });
        }
        else
        {
            deleteFatherGo.SetActive(true);
            for (int i = 2; i < currentCardList.Count; i++)
            {
                deleteCardBtnList[i].gameObject.SetActive(true);
            }
        }
    }
    #endregion CardController

    #region part Move

    /// <summary>
    /// Opens the part-change panel and passes it the number of the next part.
    /// </summary>
    public void OpenChangePart()
    {
        changePartGo.SetActive(true);
        changePartGo.GetComponent<MovePartControl>().InsertValue(currentPart+1);
    }

    public void MoveToNextPart()
    {
        // The part index is raised before the lookups below; after the last part there is none to
        // move to.
        if (currentPart >= myNovelPartList.Count - 1)
        {
            return;
        }
        this.currentPart++;
        MoveNovelPart(currentPart);
        myNovelPartList[currentPart].gameObject.SetActive(true);
        Init();
    }
    
    /// <summary>
    /// All parts are cleared before the new one is marked, so the new current part ends up marked.
    /// The label shows the raw index.
    /// </summary>
    public void MoveNovelPart(int inIndex)
    {
        this.myNovelPart = myNovelPartList[inIndex];
        currentPartText.text = inIndex.ToString();

        myNovelPartList.ForEach(x => { x.SetNoCurrent(); });
        myNovelPart.SetCurrent();
    }

    #endregion
    #region GameOverLogic

    /// <summary>
    /// Shows the result panel with the text and the failure flag from CheckFail.
    /// </summary>
    public void GameOver()
    {
        gameOverGo.SetActive(true);
        string resultText = string.Empty;
        var isFail = CheckFail(ref resultText);
        gameOverGo.GetComponent<GameOverCtrl>().setCotnent(resultText, isFail);
    }

    /// <summary>
    /// Returns true when the goals were not met, and that value is passed on as isFail.
    /// </summary>
    public bool CheckFail(ref string retText)
    {
        var isFail = false;
        // Only parts 0 through currentPart count; parts not yet reached are ignored.
        var partCount = currentPart + 1;
        retText = string.Empty;
        // Any reached part with progress under 100 fails the run, and the loop stops at the first
        // such part.
        for (int i = 0; i < partCount; i++)
        {
            if (myNovelPartList[i].Process < 100)
            {
                isFail = true;
                retText = "进度未完成";
                break;
            }
        }
        if (retText == string.Empty)
        {
            retText = "进度完成";
        }
        //qi
        if (this.currentPart == 0)
        {
            // Parts 0 and 1 are judged only on their own rank, at least 1 (C) and 2 (B); parts 2
            // and 3 need every part so far at rank 2 and 3.
            if (myNovelPartList[0].Rank < 1)
            {
                isFail = true;
                retText += "\n 品质未达到";
            }
            else
            {
                retText += "\n 品质达到";
            }
            print("i am here");
            return isFail;
        }

        //cheng transform
        if (this.currentPart == 1)
        {
            if (myNovelPartList[1].Rank < 2)
            {
                isFail = true;
                retText += "\n 品质未达到";
            }
            else
            {
                retText += "\n 品质达到";
            }
            return isFail;
        }

        if (this.currentPart == 2)
        {
            // One failure line is added for each part below the rank, so two weak parts add two
            // lines.
            for (int i = 0; i < partCount; i++)
            {
                if (myNovelPartList[i].Rank < 2)
                {
                    isFail = true;
                    retText += "\n 品质未达到";
                }
            }
            if (!isFail)
            {
                retText += "\n 品质达到";
            }
        }

        if (this.currentPart == 3)
        {
            for (int i = 0; i < partCount; i++)
            {
                if (myNovelPartList[i].Rank < 3)
                {
                    isFail = true;
                    retText += "\n 品质未达到";
                }
            }
            if (!isFail)
            {
                retText += "\n 品质达到";
            }
        }

        return isFail;
    }
    #endregion

}
