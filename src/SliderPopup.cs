/*
 * Runs a timed popup whose slider fills by a fixed step every frame and opens chests placed along
 * the slider as the value passes each chest's threshold. Init splits the card's answers into
 * starting-cost, early-close and finish effect lists and a list of chests, and must be called
 * before the first frame because Start applies the starting costs it stores. Each frame, Update
 * advances the slider, lets CheckOpenChest open at most the next chest in order, and ends the
 * popup once at the maximum. Opened chests apply their effects and add them to the gained list
 * through UpdateResult and Show. Ending applies the finish effects, closing early applies the
 * break effects instead, and both destroy the popup 0.2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderPopup : UIPopupBase,IListener {

    /// <summary>
    /// Added once per frame, so the speed depends on frame rate: at 60 frames a second the default
    /// 0.13 adds 7.8 per second.
    /// </summary>
    public float updateAddValue = 0.13f;
    [Header("上面的描述")]

    public List<TwoTextDesc> consumeList;//显示的属性--消耗
    public List<TwoTextDesc> getList;//增加的属性--得到
    /// <summary>
    /// consumeIndex and getIndex are the next unused slot in consumeList and getList; each distinct
    /// property shown takes one slot, so each list needs as many entries as distinct properties
    /// reach it.
    /// </summary>
    public int consumeIndex;
    public int getIndex;
    public Slider mySlider;

    [Header("宝箱")]
    public List<int> chestValueList = new List<int>();
    /// <summary>
    /// Index of the next chest to open; chestValueList, chestEffect and chestGoList are read in
    /// parallel at this index.
    /// </summary>
    public int seed;
    public Sprite openChestImage;
    public List<GameObject> chestGoList;
    public List<CardAnswerStruct> chestEffect;
    public Button closeBtn;

    public List<CardAnswerEffectStruct> originalUseage;
    public List<CardAnswerEffectStruct> breakEffect;
    public List<CardAnswerEffectStruct> endEffect;
    public Text contentText;

    bool isEnd = false;

    void Start () {
        base.Start();
        closeBtn.onClick.AddListener(myClose);

        // All slots start hidden; Show reveals them one at a time as properties arrive.
        consumeList.ForEach(x => x.gameObject.SetActive(false));
        getList.ForEach(x => x.gameObject.SetActive(false));

        // originalUseage is filled by Init, so these costs only appear if Init ran before this
        // first frame.
        foreach(var tmp in originalUseage){
            UpdateResult(tmp,true);
        }
    }

    /// <summary>
    /// Answers named "init", "break" and "end" are the starting cost, early-close and finish
    /// effects; every other answer is a chest whose name must parse as an int threshold.
    /// </summary>
    public void Init(CardDataStruct inCardData, ItemController _father)
    {
        myCard = inCardData;
        fatherItem = _father;
        contentText.text = inCardData.content;

        //PreProcess all CardAnswerEffectStruct , which means convert the ValPath
        for(int i = 0;i < inCardData.answerList.Count;i++)
        {
            // Each answer is processed by ref and stored back, so the list lookups below see the
            // processed effects.
            CardAnswerStruct tmpAnswerStruct = inCardData.answerList[i];
            PreProcessEffect(ref tmpAnswerStruct);
            inCardData.answerList[i] = tmpAnswerStruct;
        }

        originalUseage = inCardData.answerList.Find(x => x.answerName == "init").effect;
        breakEffect = inCardData.answerList.Find(x => x.answerName == "break").effect;
        endEffect = inCardData.answerList.Find(x => x.answerName == "end").effect;
        chestValueList = new List<int>();

        List<CardAnswerStruct> tmpChestList = new List<CardAnswerStruct>();
        foreach(var effect in inCardData.answerList)
        {
            if(effect.answerName == "init" || effect.answerName == "break" || effect.answerName == "end")
            {
                continue;
            }

            // Answers at list positions 0 and 1 are kept only by chance: integer Random.Range
            // returns 25 to 99 or 20 to 99, and only draws above 50 keep them, so 49 of 75 and 49
            // of 80 draws do; answers at other positions are always kept.
            int percent = 100;
            if(inCardData.answerList.IndexOf(effect) == 0){
                percent = Random.Range(25,100);
            }
            if(inCardData.answerList.IndexOf(effect) == 1){
                percent = Random.Range(20,100);
            }

            if(percent > 50){
                tmpChestList.Add(effect);
            }
        }

        chestGoList.ForEach(x => x.SetActive(false));
        for( int i = 0;i < tmpChestList.Count ; i++)
        {
            // Chest i fills slot i of every parallel list, and its x position is five times its
            // threshold, e.g. threshold 30 sits at x 150.
            int value = int.Parse(tmpChestList[i].answerName);
            chestValueList.Add(value);
            chestEffect.Add(tmpChestList[i]);
            chestGoList[i].SetActive(true);
            Vector3 oriPostion = chestGoList[i].transform.localPosition;
            chestGoList[i].transform.localPosition = new Vector3(5 * value , oriPostion.y , oriPostion.z);
        } 
    }

    /// <summary>
    /// Called once at Start for each "init" entry and for each effect of an opened chest; a value
    /// that fails to parse adds 0.
    /// </summary>
    void UpdateResult(CardAnswerEffectStruct readyToAdd ,bool isInit = false)
    {
        float res = 0;
        bool isSuccess = float.TryParse(readyToAdd.value , out res);
        if(!isSuccess){
            res = 0;
        }

        // Starting entries are applied and counted in the consume list; later entries go to the
        // gained list, except preLoc entries, which are neither applied nor shown.
        if(isInit){
            Show(consumeList,readyToAdd , res);
            ProcessEffect(readyToAdd, false);
        }
        else if(CheckIfShow(readyToAdd))
        {
            ProcessEffect(readyToAdd, false);
            // A thing entry is relabelled with the card's short name and marked notExist, so its
            // slot shows the name with its number hidden.
            TmpGetAccordingProprety(ref readyToAdd);
            Show(getList ,readyToAdd ,res);
        }
    }
    bool CheckIfShow(CardAnswerEffectStruct readyToAdd){
        if(readyToAdd.proprety == "preLoc")
            return false;
        else 
            return true;
    }
    bool TmpGetAccordingProprety(ref CardAnswerEffectStruct readyToAdd)
    {
        if(readyToAdd.proprety == "thing")
        {
            CardDataStruct card = myBoard.totalCard.FindTargetIndexCard(int.Parse(readyToAdd.value));
            myBoard.ChangeCardShortName(ref card);
            readyToAdd.proprety = card.shortName;
            readyToAdd.value = "notExist";
            return true;
        }
        return true;
    }
    void Show(List<TwoTextDesc> inDescList , CardAnswerEffectStruct readyToAdd, float value)
    {
       // A matching property in an already active slot adds to that slot's total; otherwise the
       // next free slot is named after the property, reset to zero and given the value.
       if(inDescList.Exists(x => x.gameObject.activeSelf && x.markName == readyToAdd.proprety)){
           TwoTextDesc tmpDesc = inDescList.Find(x => x.markName == readyToAdd.proprety);
           tmpDesc.ChangeValue(value);
       }
       else{
           int searchIndex = inDescList == consumeList ? consumeIndex : getIndex;
           inDescList[searchIndex].Init(readyToAdd.proprety ,"0" , readyToAdd.value);
           inDescList[searchIndex].ChangeValue(value);
           inDescList[searchIndex].gameObject.SetActive(true);

           if(inDescList == consumeList)consumeIndex++;
           else getIndex++; 
       }
    }


    /// <summary>
    /// Order per frame: advance, open any chest, then end once; isEnd stops MyEnd from firing
    /// again on later frames.
    /// </summary>
    void Update()
    {
        mySlider.value += updateAddValue;

        CheckOpenChest();

        if(!isEnd && mySlider.value >= mySlider.maxValue)
        {
            isEnd = true;
            MyEnd();
        }
    }

    void CheckOpenChest()
    {
        // Only the chest at seed is tested, and only when the value is strictly above its
        // threshold, so at most one chest opens per frame and chests open in list order; since
        // Unity's Slider clamps to maxValue, a threshold at or above maxValue never opens.
        if(chestValueList.Count > seed && mySlider.value > chestValueList[seed])
        {
            print("i have reach chest");
            chestGoList[seed].transform.Find("chestImg").GetComponent<Image>().sprite = openChestImage;
            print(string.Format("@~@~@~@ the value is : {0} " ,chestGoList[seed].transform.GetComponentInChildren<Image>().name));

            List<CardAnswerEffectStruct> tmp = chestEffect[seed].effect;
            foreach(var x in tmp)
            {
                UpdateResult(x);
            }
            seed++;
        }  
    }

    /// <summary>
    /// Closing early applies the "break" effects instead of the "end" effects, once; isEnd keeps
    /// them off an ended popup and the end off a closed one.
    /// </summary>
    public void myClose(){
        if(isEnd){
            return;
        }
        isEnd = true;
        foreach(var x in breakEffect){
            ProcessEffect(x, true);
        }
        StartCoroutine(WaitAndDestroy());
        
    }
    /// <summary>
    /// MyEnd does not test isEnd itself; Update sets the flag before calling it, which keeps it
    /// from running twice or after myClose.
    /// </summary>
    public void MyEnd()
    {
        foreach(var x in endEffect){
            ProcessEffect(x, true);
        }
        StartCoroutine(WaitAndDestroy());
    }

    IEnumerator WaitAndDestroy(){
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);

    }

    /// <summary>
    /// Required by IListener; this popup ignores every event.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null){}

}
