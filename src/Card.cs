/*
 * Runs a draggable card with a life counter. ConsumeTime lowers the counter, and at zero an effect
 * tween starts. After the tween's duration, Update stops it, plays a sound and waits 0.5 s, then
 * TriggerDestroyResult applies each effect flag in a fixed order. Afterwards the card is destroyed
 * and the controller's counters are lowered, or, for an idle card, the card is reset and moved
 * back into the operate row. A click on a normal card shows a delete button and a shared mask
 * through the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Card : MyDrag, ICardListener
{

    [Header("是否是剧情卡")] public bool scenarioCard;

    [TextArea]
	public string scenarioDesc;

	public int maxLife;
    public int currentLife;
    /// <summary>
    /// The setter clamps negative values to 0 and shows only the number child at position Life
    /// minus 1. Example: Life 3 shows the third entry; Life 0 is clamped to position 0, so the
    /// first entry stays visible.
    /// </summary>
    public int Life
    {
        get
        {
            return currentLife;
        }
        set
        {
            if (value < 0)
                currentLife = 0;
            else
            {
                currentLife = value;
            }

            //---输出指示数字
			if (lstNumber != null)
			{
			    // Positions follow lstNumber, not child names. If a numbered child is absent,
			    // later numbers shift down by one.
			    int index = currentLife - 1;
                index = 0 > index ? 0 : index;

			    for (int i = 0; i < lstNumber.Count; i++)
			    {
			        lstNumber[i].gameObject.SetActive((i == index));
			    }
			}
        }
    }

    /// <summary>
    /// 是否首次触发 操作栏， 再次触发的时候弹出右上角操作
    /// </summary>
    public bool isClickStatus { get; private set; }

    /// <summary>
    /// Each flag is tested on its own in TriggerDestroyResult, so one card can carry several
    /// effects.
    /// </summary>
    [EnumFlag]
    public OperateCardCategory cardCategory;

    [Header("*生成状态卡")]
    public List<GameObject> buildStateCard; // 之后生成状态卡部分

    [Header("之后生成操作卡")]// 之后生成操作卡部分
    public BuildCardStruct myBuildCard;

    public int fearAdd;
    public int angryAdd;

    [Header("直接影响数值")]
    public int depressionAdd = 5;

    [Header("随机生成状态卡")]
    public List<GameObject> randomBuildCardList;
    public bool chooseCard;

    [Header(" dismiss Index 平静消除数值的索引")]
    public int dissMissIndex;
    List<Transform> lstNumber;
    bool isShowEffect;
    float fAnimLen;
    DOTweenAnimation animEffect;
    float fTempTime;
    private CardGameController myController;
    Button btnDel = null;

    /// <summary>
    /// Cards with this tag are reused rather than destroyed, and they ignore clicks.
    /// </summary>
    public static readonly string idleCardTag = "IdleCard";

    void Awake()
    {
        // The base class's Awake runs before the number list is built.
        base.Awake();

        lstNumber = new List<Transform>();
        Transform goNumFather = transform.Find("num");
        // Looks up the children named "1" to maxLife under "num". Awake needs a "num" child
        // whenever maxLife is at least 1.
        for (int i = 1; i <= maxLife; i++)
        {
            Transform goNum = goNumFather.Find(i.ToString());
            if (null != goNum)
            {
                lstNumber.Add(goNum);
            }
        }

        // Goes through the setter, so the number display matches full life from the start.
        Life = maxLife;
        isClickStatus = false;
        isShowEffect = false;
    }

    // Use this for initialization
    void Start()
    {
        animEffect = GetComponent<DOTweenAnimation>();
        fAnimLen = animEffect.duration;

		// Start uses father, which comes from the base class, to find the controller.
		myController = father.GetComponent<CardGameController>();

        // The "btn" child is optional, but DoClick reads btnDel without a null check. Any card
        // that can be clicked needs this child.
        Transform goBtnDelete = transform.Find("btn");
        if (null != goBtnDelete)
        {
            btnDel = goBtnDelete.GetComponent<Button>();
            btnDel.onClick.AddListener(OnClickDelete);
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Example: for a tween duration of 1 s, the effect stops after about 1 s, and
        // TriggerDestroyResult runs 0.5 s later.
        if (isShowEffect)
	    {
	        fTempTime += Time.deltaTime;
	        if (fAnimLen < fTempTime)
	        {
	            fTempTime = 0f;
                isShowEffect = false;

	            if (null != animEffect)
	            {
                    SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.cardTakeEffect,0.5f); 
                    animEffect.DOPause();
	                this.transform.localScale = new Vector3(1f, 1f, 1f);
	            }
                StartCoroutine(WaitForTriggerCard());
	        }

		}
	}

	/// <summary>
	/// 初始化 应该所有都好了 ！
	/// </summary>
	public void Init()
    {

    }

    public void ConsumeTime()
    {
        // Lowering from 0 clamps back to 0, so calling this again at zero life restarts the
        // effect.
        Life--;
        if (Life == 0)
        {   
            //---ID 对应的显示
            isShowEffect = true;
            if (null != animEffect)
            {
                animEffect.DORestart();
            }
        }
        else
        {
            // The status is cleared here only while life remains. At zero, TriggerDestroyResult
            // clears it after the effects have run.
            myController.processStatus = ProcessStatus.None;
        }
    }

    IEnumerator WaitForTriggerCard()
    {
        yield return new WaitForSeconds(0.5f);
        TriggerDestroyResult();
    }

    public void TriggerDestroyResult()
    {
		print("trigger destroy result ");
        CardGameController myCardGameController = father.GetComponent<CardGameController>();
        myCardGameController.currentCard = null;
        // 临时解决！
        myCardGameController.operateMask.SetActive(false);

        // Effects apply in this order: state cards, an operate card, value changes, random builds,
        // next stage, success and dismiss. The card is removed or recycled last.
        if ((cardCategory & OperateCardCategory.buildStateCard) == OperateCardCategory.buildStateCard)
        {
            // 生成置顶横幅好像 ...
            buildStateCard.ForEach(myCardGameController.BuildStateCard);
        }

        if ((cardCategory & OperateCardCategory.buildOperateCard) == OperateCardCategory.buildOperateCard && myBuildCard.card != null)
        {
            myCardGameController.AddBuildCard(myBuildCard);
        }

        // 影响数值
        if ((cardCategory & OperateCardCategory.influenceValue) == OperateCardCategory.influenceValue)
        {
            if (depressionAdd != 0)
            {
                // Each non-zero value is posted as its own notification, with the other two slots
                // set to zero.
                UpdateValueObject depObj = new UpdateValueObject(depressionAdd, 0, 0);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this, depObj);
            }
            
            if(fearAdd != 0)
            {
                UpdateValueObject fearObj = new UpdateValueObject(0, fearAdd, 0);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this, fearObj);
            }

            if(angryAdd!=0)
            {
                UpdateValueObject angryObj = new UpdateValueObject(0, 0, angryAdd);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this, angryObj);
            }
        }

        if ((cardCategory & OperateCardCategory.randomBuild) == OperateCardCategory.randomBuild)
        {
            if (!chooseCard) // 不是 choose card 的话就直接生成一个 random
            {
                // Picks one entry. An idle-tagged entry is the object itself and is moved rather
                // than copied, and the controller then refreshes the idle row. Nothing is built
                // when CheckOperateCardMaximum returns false.
                int random = UnityEngine.Random.Range(0, randomBuildCardList.Count);
                if (myCardGameController.CheckOperateCardMaximum(randomBuildCardList[random].GetComponent<Card>()))
                {
                    bool isIdleCard = 0 == randomBuildCardList[random].tag.CompareTo(idleCardTag);
                    GameObject prepareBuildCard = !isIdleCard
                        ? Instantiate(randomBuildCardList[random])
                        : randomBuildCardList[random];
                    prepareBuildCard.transform.SetParent(myCardGameController.operateCardFather.transform, false);
                    prepareBuildCard.SetActive(true); // 这个非常重要！！
                    if (isIdleCard)
                    {
                        myCardGameController.RefreshIdle(true);
                        prepareBuildCard.transform.SetAsLastSibling();
                    }
                }
            }
            else
            {
                // Draws three distinct indices by redrawing on any clash. The list needs at least
                // three entries, or the loops cannot finish.
                int index1 = UnityEngine.Random.Range(0, randomBuildCardList.Count);
                int index2 = UnityEngine.Random.Range(0, randomBuildCardList.Count);
                while(index2 == index1)
                {
                    index2 = UnityEngine.Random.Range(0, randomBuildCardList.Count);
                }
                int index3 = UnityEngine.Random.Range(0, randomBuildCardList.Count);
                while (index3 == index2 || index3 == index1)
                {
                    index3 = UnityEngine.Random.Range(0, randomBuildCardList.Count);
                }

                GameObject choose1 = Instantiate(randomBuildCardList[index1]);
                GameObject choose2 = Instantiate(randomBuildCardList[index2]);
                GameObject choose3 = Instantiate(randomBuildCardList[index3]);
                ChooseCardObject myChoose = new ChooseCardObject(choose1, choose2, choose3);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.CHOOSE_CARD_PANEL, this, myChoose);
            }
        }

        if ((cardCategory & OperateCardCategory.TriggerNextStage) == OperateCardCategory.TriggerNextStage)
        {
            CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.INTO_NEXT_STAGE,this,null);
        }

        if((cardCategory & OperateCardCategory.TriggerSuccess) == OperateCardCategory.TriggerSuccess)
        {
            myCardGameController.TriggerSuccess();
        }

		if ((cardCategory & OperateCardCategory.DissmissValue) == OperateCardCategory.DissmissValue)
		{
			DissmissObject dissMissObj = new DissmissObject(dissMissIndex);
			CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.DISMISS_VALUE, this,dissMissObj);
		}

		// Normal cards lower the operate or scenario count before they are destroyed. Idle cards
		// go back to the operate row at full life instead.
		if (gameObject.tag != idleCardTag)
        {
            if (!scenarioCard)
            {
				print("Destroy " + gameObject.name);
                myCardGameController.ReduceOperateCardNumber();
            }
            else
            {
                myCardGameController.ReduceScenarioCardNumber();
            }
            Destroy(gameObject);
        }
        else
        {
            // Reload Idle Card
            gameObject.transform.SetParent(myCardGameController.operateCardFather.transform, false);
            Life = maxLife;
            gameObject.transform.SetAsLastSibling();
            myCardGameController.RefreshDelBtnPos();
        }
        // Always runs last, so the controller accepts the next step whichever branch was taken.
        myCardGameController.processStatus = ProcessStatus.None;
    }

    /// <summary>
    /// Ignored for scenario cards, idle cards, and while the delete button is already showing. The
    /// controller keeps the mask and delete callbacks so it can trigger them later.
    /// </summary>
    public override void DoClick()
    {
        if (isClickStatus)
        {
            return;
        }
        if (scenarioCard)
        {
            return;
        }
        if (gameObject.tag.CompareTo(idleCardTag) == 0)
        {
            return;
        }

        isClickStatus = true;

        myController.RegisterClickDelMask(OnClickMask);
        myController.RegisterClickDelButton(OnClickDelete, btnDel.transform.position);

        ShowSelfDelete();
    }

    /// <summary>
    /// Shows or hides the card's delete button and the controller's shared mask together, following
    /// isClickStatus.
    /// </summary>
    void ShowSelfDelete()
    {
        if (null != btnDel)
        {
            btnDel.gameObject.SetActive(isClickStatus);
        }
        if (null != myController)
        {
            myController.goDelMask.SetActive(isClickStatus);
        }
    }

    /// <summary>
    /// 获取 左下角 del 功能图片的位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetDelButPos()
    {
        return btnDel.transform.position;
    }

    /// <summary>
    /// Posts a request carrying this card, then hides the delete UI. The removal itself is left to
    /// whoever handles DESTORY_SELF_OPERATE.
    /// </summary>
    void OnClickDelete()
    {
        DestoryCurrentOperateCardObject destoryThisCard = new DestoryCurrentOperateCardObject(this);
        CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.DESTORY_SELF_OPERATE,this,destoryThisCard);
        isClickStatus = false;
        ShowSelfDelete();
    }

    void OnClickMask()
    {
        isClickStatus = false;
        ShowSelfDelete();
    }

    /// <summary>
    /// Empty: the card ignores every card event.
    /// </summary>
    public void OnEvent(CARD_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
	    
    }
}

/// <summary>
/// Wraps the dismiss index as a UnityEngine.Object so it can travel as an event param with
/// DISMISS_VALUE.
/// </summary>
[Serializable]
public class DissmissObject : UnityEngine.Object
{
	public int index;
	
	public DissmissObject(int _index)
	{
		index = _index;
	}
}
