/*
 * Runs a timed arithmetic quiz popup. Init picks study or exam mode, and LoadPlayerValue sets how
 * many digit boxes and operator slots the level needs and binds the 1–9 keypad. ResetAll runs from
 * Start and after every question; it builds a new expression and shows its operators and answer,
 * and the player must fill in the digits. Digits go in through ClickNum and come out through
 * Clear; CheckAnswer evaluates them with the shown operators through Calc, and both a checked
 * answer and an empty slider lead to ClickNextQuestion. While the hint coroutines wait, isPause
 * stops the timer and blocks further advances; after the last question or a break, ClickEndCor
 * applies the end or break effects and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public enum Calc_Level
{
    LEVEL_ONE, LEVEL_TWO, LEVEL_THREE // hard code 写 难度 的范围
}

/// <summary>
/// Used by BoundNumButton: EASY keeps the keypad in order 1 to 9, any other value shuffles it, and
/// UNKONW also gives each operator a randomly assigned sprite.
/// </summary>
public enum Calc_Difficult
{
    UNKONW, NORMAL, EASY
}

public enum Calc_Play_Mode
{
    STUDY, EXAM
}


public class NumberController : UIPopupBase,IListener {

#region 图片显示

    [Header("图片～")]

    public Sprite addSpr;
    public Sprite subSpr;
    public Sprite multiSpr;
    public Sprite divSpr;
    public Sprite equalSpr;
    /// <summary>
    /// SetOperateAndAnswerUI uses positions 0 to 3 for +, -, * and /; in UNKONW difficulty
    /// BoundNumButton replaces the list with those four entries in random order.
    /// </summary>
    public List<Sprite> strangeSprList; // 开头是加减乘除

    /// <summary>
    /// Legend images: entry i shows the sprite currently used for operator i, so there can be at
    /// most four.
    /// </summary>
    public List<Image> hardTargetSprite;

    public GameObject changeSprGo;

    #endregion 图片显示

    #region 算术题

    [Header("上面显示")]

    public List<Text> inputNumList;

    public List<Image> operateImgList;

    public Text resultText;

    #endregion 算术题

    #region 数字键盘操作

    /// <summary>
    /// Set by DesignAccordingLevel; each level sets numOperate to numInput minus one.
    /// </summary>
    public int numInput;
    public int numOperate;

    [Header("操作")]
    public List<Button> numBtnList;
    public Button finishBtn;

    public Button clearBtn;

    public Button nextBtn;
    public Button endBtn;

    #endregion 数字键盘操作

    #region 算法部分

    /// <summary>
    /// Operators FindASolution draws from.
    /// </summary>
    private List<string> operateList = new List<string>() { "+", "-", "*", "/" };

    // 用来随机打乱顺序的拿来用的列表
    private List<int> orderList;

    /// <summary>
    /// Generated expression as alternating tokens, digits at even indexes and operators at odd
    /// ones, e.g. 6 / 3 + 2 is ["6", "/", "3", "+", "2"].
    /// </summary>
    private List<string> oneSulotion;

    /// <summary>
    /// Value of oneSulotion, from 1 to 9 because FindASolution rejects anything else; shown in
    /// resultText and used as the target in CheckAnswer.
    /// </summary>
    int result;

    #endregion 算法部分

    /// <summary>
    /// Digits entered so far, in order; it matches the first inputIndex boxes and Clear pops from
    /// its end.
    /// </summary>
    public List<string> inputList; // 输入数字的记录

    [Header("输入时的控制")]
    public int inputIndex = 0;


    #region 题目进度条

    [Header("进度条")]
    public Slider mySlider;
    /// <summary>
    /// Subtracted once per frame, so the time per question depends on frame rate: with maxValue 100
    /// and 0.1 a question lasts 1000 frames.
    /// </summary>
    public float sliderV = 0.1f;

    #endregion 题目进度条

    #region 题目模式选择

    [Header("各种模式")]
    public Calc_Play_Mode playMode = Calc_Play_Mode.STUDY; // 默认是学习模式
    public Calc_Level level;
    public Calc_Difficult difficult=Calc_Difficult.EASY;
    /// <summary>
    /// Writing through the property keeps playModelText in step with the mode; assigning the field
    /// directly leaves the label unchanged.
    /// </summary>
    private Calc_Play_Mode PlayMode
    {
        set
        {
            playMode = value;
            if (playMode == Calc_Play_Mode.EXAM)
            {
                playModelText.text = "毕业考试";
            }
            else
            {
                playModelText.text = "学习";
            }
        }
        get { return playMode; }
    }

    /// <summary>
    /// Same pattern for levelText; there is no getter, so the code reads the level field.
    /// </summary>
    private Calc_Level Level
    {
        set
        {
            this.level = value;
            if (level == Calc_Level.LEVEL_ONE)
            {
                levelText.text = "难度一";
            }
            else if (level == Calc_Level.LEVEL_TWO)
            {
                levelText.text = "难度二";
            }
            else
            {
                levelText.text = "难度三";
            }
        }
    }

    private Calc_Difficult Difficult
    {
        set
        {
            this.difficult = value;
            if (difficult == Calc_Difficult.UNKONW)
            {
                difficultText.text = "掌握程度：不会";
            }
            else if (difficult == Calc_Difficult.NORMAL)
            {
                difficultText.text = "掌握程度：了解";
            }
            else if(difficult==Calc_Difficult.EASY)
            {
                difficultText.text = "掌握程度：熟悉";
            }
        }
        get { return difficult; }
    }

    public Text levelText;
    public Text difficultText;
    public Text playModelText;

    #endregion 题目模式选择

    #region 题目量控制

    [Header("题目的控制")]

    public int maxQuestion=5;
    public int currentQuestion=1;

    /// <summary>
    /// Writing through the property refreshes the counter text as current / max.
    /// </summary>
    public int CurrentQuestion
    {
        set
        {
            this.currentQuestion = value;
            numQuestionText.text = currentQuestion.ToString() + " / " + maxQuestion.ToString();
        }
        get { return currentQuestion; }
    }


    public bool isPause = false; // 游戏是否暂停

    public Text numQuestionText;

    #endregion 题目量控制

    #region 提示控制

    [Header("提示")]
    public GameObject hintGo;
    public string hintStr;

#endregion 提示控制

    #region 退出事件处理

    [Header("End & Break 的事件")]
    public List<CardAnswerEffectStruct> breakEffect;
    public List<CardAnswerEffectStruct> endEffect;

    #endregion

    /// <summary>
    /// ResetAll builds the first question from numInput and numOperate, which LoadPlayerValue sets,
    /// so Init must have run before Start.
    /// </summary>
    void Start()
    {
        base.Start();


        clearBtn.onClick.AddListener(Clear);
        finishBtn.onClick.AddListener(CheckAnswer);

        nextBtn.onClick.AddListener(() => { ClickNextQuestion(); });

        endBtn.onClick.AddListener(ClickBreak);

        ResetAll();

        EventManager.Instance.AddListener(EVENT_TYPE.LEARN_VALUE_CHANGE, this);

    }

    /// <summary>
    /// Drains the slider each frame unless paused; at zero the question is skipped with a timeout
    /// hint.
    /// </summary>
    void Update()
    {
        if (isPause)
        {
            return;
        }

        if (mySlider.value > 0)
        {
            mySlider.value -= sliderV;
        }
        else
        {

            // ClickNextQuestion sets isPause before returning, through the synchronous first step
            // of ClickNextCor or ClickEndCor, so this branch runs only once per empty slider.
            string tmp="时间到，下一题！";
            ClickNextQuestion(tmp);

        }
    }

    /// <summary>
    /// Takes the mode from the card's is_once flag and the effect lists from the answers named
    /// break and end, then lays out the quiz.
    /// </summary>
    public void Init(CardDataStruct _inCardData, ItemController _item)
    {
        myCard = _inCardData;
        if(_inCardData.is_once)
        {
            PlayMode = Calc_Play_Mode.EXAM;
        }
        else
        {
            PlayMode = Calc_Play_Mode.STUDY;
        }
        fatherItem = _item;
        breakEffect=_inCardData.answerList.Find(x => x.answerName == "break").effect;
        endEffect = _inCardData.answerList.Find(x => x.answerName == "end").effect;
        LoadPlayerValue();

    }

    /// <summary>
    /// Exam mode hides the level and difficulty labels and cuts the quiz to four questions; study
    /// mode hides the mode label. OnEvent calls this again.
    /// </summary>
    void LoadPlayerValue()
    {

        if (PlayMode == Calc_Play_Mode.EXAM)
        {
            levelText.gameObject.SetActive(false);
            difficultText.gameObject.SetActive(false);
            maxQuestion = 4;
        }
        else
        {
            playModelText.gameObject.SetActive(false);
        }



        DesignAccordingLevel();

        BoundNumButton();
    }

    void BoundNumButton()
    {
        orderList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        // Any difficulty but EASY shuffles the keypad by repeatedly taking a random remaining
        // value.
        if(difficult!= Calc_Difficult.EASY)
        {
            List<int> tmpList2 = new List<int>();
            for(int i=0;i<9;i++)
            {
                int tmpIndex= UnityEngine.Random.Range(0, orderList.Count);
                tmpList2.Add(orderList[tmpIndex]);
                orderList.RemoveAt(tmpIndex);
            }
            orderList = tmpList2;
        }

       

        // UNKONW also shuffles the four operator sprites, so the sign for each operation changes
        // on every load, and hardTargetSprite shows the current mapping.
        if (this.Difficult == Calc_Difficult.UNKONW)
        {
            List<int> indexList = new List<int>() { 0, 1, 2, 3 };
            

            List<int> targetIntList = new List<int>();

            // Takes each index from 0 to 3 once, in random order.
            for (int i=0;i<4;i++)
            {
                int tmpInt = indexList[UnityEngine.Random.Range(0, indexList.Count)];
                targetIntList.Add(tmpInt);
                indexList.Remove(tmpInt);
            }

            Debug.print(string.Format("@@~@~~~~~@ the value targetIntList 0  is : {0} ", targetIntList[0]));

            List<Sprite> targetSpriteList = new List<Sprite>();

            

            for (int i=0;i<targetIntList.Count;i++)
            {
                Debug.print(string.Format("#####@@@@ the value is : {0} ", targetIntList[i]));
                Debug.print(string.Format("@@@@ the value is : {0} ", strangeSprList.Count));

                targetSpriteList.Add(strangeSprList[targetIntList[i]]);

            }
            strangeSprList = targetSpriteList;

            for (int i = 0; i < hardTargetSprite.Count; i++)
            {
                hardTargetSprite[i].sprite = strangeSprList[i];
            }


            changeSprGo.SetActive(true);
        }
        else
        {
            changeSprGo.SetActive(false);
        }
        

        // Old listeners are removed because this method runs again through OnEvent, and each
        // button must call ClickNum only once.
        numBtnList.ForEach(x => x.onClick.RemoveAllListeners());

        for (int i = 0; i < numBtnList.Count; i++)
        {
            // Copying into a local gives each closure its own digit; capturing i would make every
            // button use the loop's final value.
            int tmp = orderList[i];
            numBtnList[i].onClick.AddListener(() => { ClickNum(tmp); });
            // Button i shows orderList[i], so ClickNum and Clear find a digit's button by its
            // index in orderList; numBtnList may hold at most nine buttons.
            numBtnList[i].GetComponentInChildren<Text>().text = orderList[i].ToString();
        }

        numBtnList.ForEach(x => x.interactable = true);
    }

    /// <summary>
    /// Everything is shown first so a rerun with a higher level restores boxes hidden earlier; then
    /// boxes from index numInput on and operator slots from numOperate on are hidden.
    /// </summary>
    void DesignAccordingLevel() // 根据级别显示具体的按钮数量
    {
        inputNumList.ForEach(x => x.transform.parent.gameObject.SetActive(true));
        operateImgList.ForEach(x => x.gameObject.SetActive(true));
        switch (level)
        {
            case Calc_Level.LEVEL_ONE:
                numInput = 2;
                numOperate = 1;
                break;
            case Calc_Level.LEVEL_TWO:
                numInput = 3;
                numOperate = 2;
                break;
            case Calc_Level.LEVEL_THREE:
                numInput = 4;
                numOperate = 3;
                break;
            default:
                break;
        }

        foreach (var item in inputNumList)
        {
            if (inputNumList.IndexOf(item) >= numInput)
            {
                print(item.name);
                item.transform.parent.gameObject.SetActive(false);
            }
        }

        foreach (var item in operateImgList)
        {
            if (operateImgList.IndexOf(item) >= numOperate)
            {
                item.gameObject.SetActive(false);
            }
        }


    }

    /// <summary>
    /// Operators sit at odd indexes, so i / 2 is the slot: 1 maps to 0, 3 to 1, 5 to 2.
    /// </summary>
    public void SetOperateAndAnswerUI()
    {
        for (int i = 1; i < oneSulotion.Count; i += 2)
        {
            switch (oneSulotion[i])
            {
                case "+":
                    if (this.Difficult == Calc_Difficult.UNKONW)
                    {
                        operateImgList[i / 2].sprite = strangeSprList[0];
                    }
                    else
                    {
                        operateImgList[i / 2].sprite = addSpr;
                    }

                    break;
                case "-":
                    if (this.Difficult == Calc_Difficult.UNKONW)
                    {
                        operateImgList[i / 2].sprite = strangeSprList[1];
                    }
                    else
                    {
                        operateImgList[i / 2].sprite = subSpr;
                    }

                    break;
                case "*":
                    if (this.Difficult == Calc_Difficult.UNKONW)
                    {
                        operateImgList[i / 2].sprite = strangeSprList[2];
                    }
                    else
                    {
                        operateImgList[i / 2].sprite = multiSpr;
                    }

                    break;
                case "/":
                    if (this.Difficult == Calc_Difficult.UNKONW)
                    {
                        operateImgList[i / 2].sprite = strangeSprList[3];
                    }
                    else
                    {
                        operateImgList[i / 2].sprite = divSpr;
                    }

                    break;
                default:
                    break;
            }
        }

        resultText.text = result.ToString();
    }

    public void ClearAllInput()
    {
        inputNumList.ForEach(x => x.text = string.Empty);
    }

    /// <summary>
    /// The loop runs once per filled box, counted from the inputIndex at entry, so Clear empties
    /// every box and re-enables every used digit before the new question is built.
    /// </summary>
    void ResetAll()
    {
        hintGo.SetActive(false);
        
        for (int i = inputIndex,k=0; k < i; k+=1)
        {
            Clear();
        }
        FindASolution();
        inputList = new List<string>();
        mySlider.maxValue = 100;
        mySlider.value = mySlider.maxValue;

    }

    void SetHint(string hintStr)
    {
        hintGo.GetComponentInChildren<Text>().text = hintStr;
        hintGo.SetActive(true);
    }

    /// <summary>
    /// With maxQuestion 5, calls during questions 1 to 4 advance the counter, and the call during
    /// question 5 ends the quiz.
    /// </summary>
    public void ClickNextQuestion(string hintStr="")
    {
        print("next click ");
        // A press during the pause of a question change or the end is ignored.
        if (isPause)
        {
            return;
        }
        if (CurrentQuestion < maxQuestion)
        {
            CurrentQuestion++;
            StartCoroutine(ClickNextCor(hintStr));
        }
        else
        {
            EndAll("结束！", false);
        }
        
    }

    /// <summary>
    /// The hint shows for half a second while isPause stops the timer and further advances; the
    /// next question is built before the pause ends.
    /// </summary>
    IEnumerator ClickNextCor(string inStr)
    {
        if(inStr==string.Empty)
        {
            SetHint("下一题");
        }
        else
        {
            SetHint(inStr);
        }
        
        isPause = true;

        yield return new WaitForSeconds(0.5f);

        ResetAll();

        isPause = false;
    }

    void EndAll(string hintString,bool isBreak)
    {
        print("end Click");
        StartCoroutine(ClickEndCor(hintString,isBreak));
    }

    /// <summary>
    /// Disables every button and pauses, then after 0.8 seconds applies either the break or the end
    /// effects and destroys the popup.
    /// </summary>
    IEnumerator ClickEndCor(string inStr,bool isBreak)
    {
        AllBtnSet(false);
        if (inStr == string.Empty)
        {
            SetHint("学习结束");
        }
        else
        {
            SetHint(inStr);
        }

        isPause = true;

        yield return new WaitForSeconds(0.8f);

        if(isBreak)
        {
            foreach(var item in breakEffect)
            {
                ProcessEffect(item, true);
            }
        }
        else
        {
            foreach (var item in endEffect)
            {
                ProcessEffect(item, true);
            }
        }

        Destroy(this.gameObject);
    }

    void AllBtnSet(bool _to)
    {
        numBtnList.ForEach(x => x.interactable = _to);
        nextBtn.interactable = _to;
        endBtn.interactable = _to;
        finishBtn.interactable = _to;
        clearBtn.interactable = _to;
    }

    public void ClickBreak()
    {
        EndAll("结束", true);
    }

    /// <summary>
    /// Ignored once every box is full. Disabling the digit's button lets each digit be used at most
    /// once, like the distinct digits of generated expressions.
    /// </summary>
    public void ClickNum(int num)
    {
        if (inputIndex < numInput)
        {
            inputNumList[inputIndex].text = num.ToString();
            inputIndex++;
            numBtnList[orderList.IndexOf(num)].interactable = false;

            inputList.Add(num.ToString());
        }
    }

    /// <summary>
    /// Undoes the last ClickNum and does nothing when no digit is entered.
    /// </summary>
    public void Clear()
    {
        print("Clear click");

        if (inputIndex > 0)
        {
            inputIndex--;
            var tmpStr = inputList[inputList.Count - 1];
            numBtnList[orderList.IndexOf(int.Parse(tmpStr))].interactable=true;
            inputList.RemoveAt(inputList.Count - 1);
            inputNumList[inputIndex].text = string.Empty;
        }
    }

    public void CheckAnswer()
    {

        // Only fully filled answers are checked. The result is kept in hintStr and shown as the
        // quiz moves to the next question.
        if (inputIndex == numInput)
        {
            // Interleaves the player's digits with the generated operators: with + and * and
            // digits 2, 3, 1 this is 2 + 3 * 1 = 5, compared with result, so any digits giving the
            // same value count as right.
            List<string> playerBuild = new List<string>();

            for(int i=0;i< inputList.Count;i++)
            {
                playerBuild.Add(inputList[i]);

                if(i!= inputList.Count-1)
                {
                    playerBuild.Add(oneSulotion[i * 2 + 1]);
                }
            }

            Debug.print(string.Format("@@@@ the value playerBuild Count is : {0} ", playerBuild.Count));

            CalcRet calcRet= Calc(playerBuild,result);

            Debug.print(string.Format("@@@@ the value isRight  is : {0} ", calcRet.isRight));

            
            if(calcRet.isRight)
            {
                hintStr = "正确，下一题！";
            }else
            {
                hintStr = "错误，下一题！";
            }
            ClickNextQuestion(hintStr);
        }
    }

    /// <summary>
    /// Draws distinct digits 1 to 9 with an operator after each but the last, retrying until Calc
    /// gives 1 to 9 with every division exact: 6 / 3 + 2 = 4 is kept, 7 / 2 + 1 is dropped.
    /// </summary>
    void FindASolution()
    {
        bool isFind = false;

        while (!isFind)
        {
            oneSulotion = new List<string>();
            for (int i = 0; i < numInput; i++)
            {
                string tmpStr = UnityEngine.Random.Range(1, 10).ToString();
                // Redraws until the digit is new, so numInput may not exceed nine.
                while (oneSulotion.Contains(tmpStr))
                {
                    tmpStr = UnityEngine.Random.Range(1, 10).ToString();
                }
                oneSulotion.Add(tmpStr);

                if (i < numOperate)
                {
                    string tmpOper = operateList[UnityEngine.Random.Range(0, operateList.Count)];
                    oneSulotion.Add(tmpOper);
                }
            }

           // Only calcResult and divProblem are read here.
           CalcRet tmpRet= Calc(oneSulotion, 0);
            if (tmpRet.calcResult > 0 && tmpRet.calcResult < 10 && !tmpRet.divProblem)
            {
                result = tmpRet.calcResult;
                isFind = true;
            }

        }
        SetOperateAndAnswerUI();
        ClearAllInput();
        print("finish ready");
        oneSulotion.ForEach(x => print(x));
    }



    /// <summary>
    /// Folds each * or /, leftmost first, with its two neighbours into one number, then applies +
    /// and - left to right: 8 - 2 * 3 becomes 8 - 6, then 2. Each fold builds a new list, so the
    /// caller's list is not changed.
    /// </summary>
    CalcRet Calc(List<string> tmpStrList, int targetResult)
    {
        int calcResult = 0;

        while (tmpStrList.Exists(x => x == "*" || x == "/"))
        {
            int index = tmpStrList.FindIndex(x => x == "*" || x == "/");
            int leftNum = int.Parse(tmpStrList[index - 1]);
            int rightNum = int.Parse(tmpStrList[index + 1]);
            int tmpResult=0;
            switch (tmpStrList[index])
            {

                case "*":
                    tmpResult = leftNum * rightNum;
                    break;
                case "/":
                    // An inexact division stops evaluation with divProblem set and calcResult 0.
                    if (leftNum % rightNum != 0)
                    {
                        return new CalcRet(false, true, calcResult);
                    }
                    tmpResult = leftNum / rightNum;
                    break;
                default:
                    break;
            }

            List<string> addList = new List<string>();
            for (int i = 0; i < index - 1; i++)
            {
                print(i);
                addList.Add(tmpStrList[i]);
            }
            addList.Add(tmpResult.ToString());
            for (int i = index + 2; i < tmpStrList.Count; i++)
            {
                print(i);
                addList.Add(tmpStrList[i]);
            }
            tmpStrList = addList;
            print(string.Format("@@@@ the value is : {0} ", tmpStrList.Count));
        }


        // Only + and - remain here, so any operator other than + subtracts.
        for (int i = 0; i < tmpStrList.Count; i += 2)
        {
            print("qwe");
            int tmpInt = int.Parse(tmpStrList[i]);
            if (i == 0) { calcResult += tmpInt; }
            else
            {
                if (tmpStrList[i - 1] == "+")
                {
                    calcResult += tmpInt;
                }
                else
                {
                    calcResult -= tmpInt;
                }
            }
        }
        print(string.Format("@@@@ the result value is : {0} ", calcResult));

        if (calcResult == targetResult) { return new CalcRet(true, false, calcResult); }

        return new CalcRet(false, false, calcResult);
    }


    #region 实现 IListerner 接口

    /// <summary>
    /// A learning value change reruns the layout and keypad binding, then moves on with the last
    /// check's hint, or the default text if there is none.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.LEARN_VALUE_CHANGE:
                LoadPlayerValue();
                ClickNextQuestion(hintStr);
                break;
            default:
                break;
        }   
    }

    #endregion 实现 IListerner 接口
}

/// <summary>
/// Calc's outcome: whether the value equals the target, whether an inexact division stopped
/// evaluation, and the computed value.
/// </summary>
public struct CalcRet{

    public bool isRight;
    public bool divProblem;
    public int calcResult;
    public CalcRet(bool _r,bool _div,int _result)
    {
        isRight = _r;
        divProblem = _div;
        calcResult = _result;
    }

}
