/*
 * Runs a card shop. After a 0.4 s delay it fills each slot under cardFather with a random card
 * from cardPool and shows that card's price and buy button. Rerolling and buying each first post a
 * CHECK event whose callback does the spending. Rerolling clears the slots and refills them.
 * Buying spends Inspire, re-enables the card, posts it to the table and destroys the slot copy.
 * readyToBuyList, buyCardPriceList, priceTextList and buyBtnList are all indexed by slot number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class StoreController : BaseCreateCard
{
    //打乱按钮
    public Button reloadBtn;
    /// <summary>
    /// This is the Inspire cost of a reroll, and Use subtracts it.
    /// </summary>
    public int reloadCost;

    //位置隐藏库
    public List<GameObject> cardPool;
    public GameObject cardFather;

    public Button closeBtn;

    //等待购买
    public List<GameObject> readyToBuyList;
    public List<Button> buyBtnList;
    public List<Text> priceTextList;
    public List<int> buyCardPriceList;

    /// <summary>
    /// This is how many slots get filled. cardFather needs at least this many children, and
    /// buyBtnList and priceTextList need at least this many entries.
    /// </summary>
    public int reloadCardNum; 

    /// <summary>
    /// Counts the fills started; a fill still waiting when a later one starts leaves the slots to it.
    /// </summary>
    private int reloadCount;
    

    public override void Start()
    {
        reloadBtn.onClick.AddListener(ReloadBtnClicked);
        closeBtn.onClick.AddListener(ClosePanel);
        //把每个牌的按钮赋予不同监听
        for (int i = 0; i < buyBtnList.Count; i++)
        {
            // The copy gives each lambda its own slot index. Capturing i directly would make every
            // button use the loop's final value.
            int index = i;
            buyBtnList[index].onClick.AddListener(() => { BuyClicked(index); }) ;
        }

        StartCoroutine(WaitAndReload());
    }

    public void ReloadBtnClicked()
    {
        Check();
    }
    public void Check() 
    {
        // Use is passed as the callback; whether it runs is decided by the handler of the CHECK
        // event.
        CheckValuePara para = new CheckValuePara(Create_Value_Type.Inspire, reloadCost, Use);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.CHECK, this, para);
    }
    public override void Use()
    {
        CModifyValuePara para = new CModifyValuePara(Create_Value_Type.Inspire, -reloadCost);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, para);
        Reload();
    }

    #region 牌组重置
    private void Reload()
    {
        Clear();
        //暂停一小会儿
        StartCoroutine(WaitAndReload());
    }
    private void Clear() 
    {
        //如果有孩子，请销毁，并制造新的儿子
        for (int i = 0; i < cardFather.transform.childCount; i++)
        {
            // A slot holding more than one child has a shop card as its first child, because
            // ActuallyReload puts each new card first. Only that card is destroyed.
            if (cardFather.transform.GetChild(i).childCount >1) 
            {
                Destroy(cardFather.transform.GetChild(i).GetChild(0).gameObject);
            }
        }
        //清空集合
        readyToBuyList = new List<GameObject>{};
        buyCardPriceList.Clear();
        // The buy buttons come back with the new cards.
        buyBtnList.ForEach(x => x.gameObject.SetActive(false));
    }

    private IEnumerator WaitAndReload() 
    {
        int tmpCount = ++reloadCount;
        yield return new WaitForSeconds(0.4f);
        // Example: rerolls at t=0 and t=0.2 give the tokens 1 and 2. At t=0.4 the first coroutine
        // sees 2, so it exits, and the second fills the slots at t=0.6.
        if (tmpCount != reloadCount)
        {
            yield break;
        }
        for (int i = 0; i < reloadCardNum; i++)
        {
            ActuallyReload(i);
        }
    }
    private void ActuallyReload(int inIndex)
    {
        //商店价格随机
        int cardRandom = UnityEngine.Random.Range(0, cardPool.Count);
        GameObject newCard = Instantiate(cardPool[cardRandom]);
        // The card is parented to the slot with the same index, and false keeps it at its local
        // layout instead of its world position.
        newCard.transform.SetParent(cardFather.transform.GetChild(inIndex).transform, false);
        //更改父位置
        newCard.transform.SetAsFirstSibling();
        newCard.transform.localPosition = Vector3.zero;
        //务必记住禁用
        (newCard.GetComponent<BaseCreateCard>()).enabled = false;

        //记录
        int priceTmp = newCard.GetComponent<BaseCreateCard>().SetAPrice();
        priceTextList[inIndex].text = priceTmp.ToString();
        // The prices are appended in slot order, so they line up with the slot indices only
        // because the slots are filled from 0 upward after Clear.
        buyCardPriceList.Add(priceTmp);

        //增加可购买的牌与激活购买按钮
        buyBtnList[inIndex].gameObject.SetActive(true);
        readyToBuyList.Add(newCard);
    }
    #endregion

    private void BuyClicked( int inIndex) 
    {
        // Buying runs as a chain: first an Inspire check for the price, then a hand-size check,
        // and only then BuyCard. Each step runs only if its CHECK handler invokes the callback.
        CheckValuePara para = new CheckValuePara(Create_Value_Type.Inspire, buyCardPriceList[inIndex], () => { 
            CheckHandNum(inIndex);
        });
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.CHECK, this, para);
    }
    private void CheckHandNum( int inIndex)
    {
        CheckValuePara para = new CheckValuePara(Create_Value_Type.HandCardNum, 0, () => {
            BuyCard(inIndex);
        });
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.CHECK, this, para);
    }
    public void BuyCard(int inIndex) 
    {
        CModifyValuePara para1 = new CModifyValuePara(Create_Value_Type.Inspire, -buyCardPriceList[inIndex]);
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.MODIFY_VALUE, this, para1);

        // Hiding the button before the card is destroyed stops the same slot from being bought
        // twice. The list entry itself stays in place until the next Clear.
        buyBtnList[inIndex].gameObject.SetActive(false);
        //将购买的这张牌移动到table
        OperateCardPara para = new OperateCardPara(readyToBuyList[inIndex]);
        //也要将不可用改为可用
        readyToBuyList[inIndex].GetComponent<BaseCreateCard>().enabled = true;
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.ADD_CARD_TO_TABLE, this, para);
        //销毁位置的牌
        Destroy(readyToBuyList[inIndex]);
    }


    public void ClosePanel() 
    {
        gameObject.SetActive(false);
    }
    
}
