/*
 * Base behaviour for popups on the board. On Awake it takes the Board component of the object
 * tagged "Board" and registers the popup's GameObject with the board's UI parent; OnDestroy
 * unregisters it, so the registration lasts as long as the popup does. Card answers go through two
 * stages. PreProcessEffect first rewrites each effect's property, value or the answer name in
 * place, using a random choice or a random offset. ProcessEffect then sends one effect, chosen by
 * its property string, to the board's controllers and info popups. Subclasses share the protected
 * board, parent item and card fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and every effect handler goes through it, so calling a handler before Awake
    /// throws a NullReferenceException.
    /// </summary>
    protected Board myBoard;
    /// <summary>
    /// Passed on unchanged when ShowNextStaff builds the following popup, so chained popups share
    /// one parent item.
    /// </summary>
    protected ItemController fatherItem;
    /// <summary>
    /// Its index is the base that relative "next" effects are added to.
    /// </summary>
    protected CardDataStruct myCard;

    #region 
    
    public void Awake()
    {
        // If no object has the tag, FindWithTag returns null and the chained GetComponent throws.
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
        myBoard.myUIFather.RegisteredPopup(gameObject);
    }

    public void Start()
    {

    }

    public void OnDestroy()
    {
        myBoard.myUIFather.UnregisterPopup(gameObject);
    }

    void Update()
    {
        
    }

    public void Close()
    {
        print("i am in base closed");
        // WaitForSeconds counts scaled time, so while Time.timeScale is 0 the destroy waits until
        // time runs again.
        StartCoroutine(WaitAndClose());
    }


    IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }

    #endregion






    #region handle effect

    /// <summary>
    /// The answer is passed by ref so that a "preLoc" reassignment of answerName reaches the
    /// caller; rewritten effects are stored back into the effect list.
    /// </summary>
    public void PreProcessEffect(ref CardAnswerStruct inAnswerStruct)
    {
        List<CardAnswerEffectStruct> myEffect = inAnswerStruct.effect;
        for (var i = 0; i < myEffect.Count; ++i)
        {
            SinglePreProcess(i, ref inAnswerStruct);
        }
    }


    public void SinglePreProcess(int _index, ref CardAnswerStruct cardAnswer)
    {
        var singleEffect = cardAnswer.effect[_index];
        print(string.Format("~~~~ the value is : {0} ", singleEffect.proprety));
        // A "preThing" with a single integer keeps its value and only becomes "thing". A comma
        // list such as "3,7,9" is reduced to one random entry: Random.Range(0,3) returning 1 gives
        // "7". A "preLoc" of "5" moves a numeric answerName by an integer in [-5,5), because the
        // integer Range excludes its maximum, so "20" becomes anything from "15" to "24". Other
        // properties pass through untouched.
        switch (singleEffect.proprety)
        {
            case "preThing":
                int result;
                var transResult = int.TryParse(singleEffect.value, out result);
                if (transResult)
                {
                    singleEffect.proprety = "thing";
                    cardAnswer.effect[_index] = singleEffect;
                }
                else
                {
                    // Here the value must be a comma list of integers, since SplitToIntList throws
                    // on any piece that is not one.
                    var canBeChoose = SplitToIntList(singleEffect.value);
                    var todo = canBeChoose[UnityEngine.Random.Range(0, canBeChoose.Count)].ToString();
                    singleEffect.value = todo;
                    singleEffect.proprety = "thing";
                    cardAnswer.effect[_index] = singleEffect;
                }
                break;
            case "preLoc":
                var valueLoc = int.Parse(singleEffect.value);
                // Mathf.Abs makes "-5" give the same range as "5". A value of 0 gives Range(0,0),
                // which returns 0, so answerName is unchanged.
                var offest = Random.Range(-Mathf.Abs(valueLoc), Mathf.Abs(valueLoc));
                cardAnswer.answerName = (int.Parse(cardAnswer.answerName) + offest).ToString();
                break;

        }


    }




    public void ProcessEffect(CardAnswerEffectStruct inEffect, bool isShow = true)
    {
        var nameOfEffect = inEffect.proprety;
        var popString = string.Empty;
        #region analysys value
        float dparseValue;
        bool areDigital;
        // If parsing fails, TryParse leaves dparseValue at 0, so the numeric cases act on 0. The
        // cast truncates toward zero, so "2.7" becomes 2.
        areDigital = float.TryParse(inEffect.value, out dparseValue);
        var intParse = (int)dparseValue;
        #endregion
        switch (nameOfEffect)
        {
            case "money":
                if (isShow)
                {
                    OperateMoney((int)dparseValue);
                }
                break;
            case "stack":
                AddStackInCurrentBoard(inEffect.value);
                popString = "加入事件";
                myBoard.myUIFather.AddInfoShootList(popString);
                break;
            case "next":
                // The value is relative: "2" on a card with index 5 shows card 7.
                intParse += myCard.index;
                ShowNextStaff(intParse);
                break;
            case "day":
                // Day notifications are posted whether or not isShow is set; only the popup
                // depends on it.
                OperateDay(intParse);
                if (isShow)
                {
                    popString = "消耗" + dparseValue.ToString() + " 天";
                    myBoard.myUIFather.DayInfoPopup(popString);
                }
                break;
            case "health":
                if (isShow)
                {
                    popString = "健康状态 " + Config.AddOrReduce((int)dparseValue) + "";
                    myBoard.myUIFather.StateInfoPopup(popString);
                }
                break;
            case "emotional":
                if (isShow)
                {
                    popString = "情绪状态 " + Config.AddOrReduce((int)dparseValue) + "";
                    myBoard.myUIFather.StateInfoPopup(popString);
                }
                break;
            case "addCard":
                myBoard.RandomACardToNextEvent();
                break;
            case "things":
                var totalThing = SplitToIntList(inEffect.value);
                totalThing.ForEach((int x) =>
                {
                    myBoard.myTodoController.AddToCouldList(x);
                });
                break;
            case "thing":
                myBoard.myTodoController.AddToCouldList((int)dparseValue);
                break;
            case "mark":
                // Names that are not recognised map to MarkThing.None and are still registered.
                var thing = ChangeToMarkThing(inEffect.value);
                myBoard.myTagController.RegisterAMarkThing(thing);
                break;
            case "tag":
                myBoard.myTagController.ActiveTag((int)dparseValue);
                break;

            case "checkImme":
                var imme = SplitToIntList(inEffect.value);
                // A value of "30,4" adds immediate 4 when Random.Range(0,100), which gives 0 to
                // 99, is below 30. That is a 30 in 100 chance. The value needs at least two
                // entries.
                if ((Random.Range(0, 100) < imme[0]))
                {
                    myBoard.AddImme(imme[1]);
                }
                break;
            case "addTalker":
                myBoard.myChatController.ActiveOnePerson(intParse);
                break;
            case "setTarget":
                break;
            case "addPhoto":
                myBoard.myPhotoController.AddImageToMobile(intParse);
                break;

        }

    }

    /// <summary>
    /// The comparisons are exact and case-sensitive.
    /// </summary>
    public MarkThing ChangeToMarkThing(string inStr)
    {
        if (inStr == "movie")
        {
            return MarkThing.WatchMovie;
        }
        else if (inStr == "paidGame")
        {
            return MarkThing.PlayPaidGame;
        }
        else if (inStr == "book")
        {
            return MarkThing.ReadBook;
        }

        return MarkThing.None;


    }


    /// <summary>
    /// "1,2,3" gives [1,2,3]. int.Parse accepts surrounding spaces, but an empty piece such as the
    /// one in "1,,2" throws a FormatException.
    /// </summary>
    List<int> SplitToIntList(string inStr)
    {
        var resultStr = inStr.Split(',');
        List<int> resultInt = new List<int>();
        for (var i = 0; i < resultStr.Length; i++)
        {
            resultInt.Add(int.Parse(resultStr[i]));
        }
        return resultInt;
    }



    public void ShowNextStaff(int index)
    {
        print(string.Format("@@@@ the show next staff value is : {0} ", index));
        var nextCard = myBoard.totalCard.FindTargetIndexCard(index);
        print(string.Format("@@@@ the value nextCard is : {0} ", nextCard.content));
        // The next card's popup opens under the same parent item as this one.
        myBoard.BuildUIPopup(fatherItem, nextCard);

    }


    public void OperateMoney(int inValue)
    {
        // Only the popup text is built here, from Config.AddOrReduce's prefix, the amount and a
        // unit label; no stored amount is changed in this method.
        var popString = Config.AddOrReduce(inValue) + inValue.ToString() + "金钱";
        myBoard.myUIFather.MoneyInfoPopup(popString);
    }

    public void OperateDay(int value)
    {
        // One ONE_DAY_PASS notification is posted per day, so a value of 3 posts three and zero or
        // a negative value posts none.
        for (int i = 0; i < value; i++)
        {
            EventManager.Instance.PostNotification(EVENT_TYPE.ONE_DAY_PASS, this);
        }
    }

    public void OperateHealth(int value)
    {

    }

    public void AddStackInCurrentBoard(string value)
    {
        // AddRange does not remove duplicates, so adding the same stack twice queues its cards
        // twice.
        myBoard.currentCardStack.AddRange(myBoard.totalCard.FindTargetStackCard(value));
    }

    #endregion








}
