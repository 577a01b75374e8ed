/*
 * A state card on the board. StartProcessState plays a sound and a spin effect; after
 * fAnimEnableLen seconds, Update runs ProcessState. ProcessState posts card events for each flag
 * in the card's category: stat changes, removal of named cards, its own removal once life runs
 * out, and building a card every buildCardInterval runs. It then calls the stored callback. Life
 * and BuildTime both drive one shared set of digit children under num, showing one digit at a
 * time. DestroySelf plays the break effect and then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateCard : MonoBehaviour, ICardListener
{
    /// <summary>
    /// Per-stat changes posted when the card has influenceValue; a value of zero skips that stat.
    /// </summary>
    public int depressionAdd = -1;
    public int fearAdd = 1;
    public bool goodCard;
    public int angryAdd = 0;
    public string cardName;
    /// <summary>
    /// Remaining runs for a self-destroying card; its starting value also sets how many digit
    /// children Start collects.
    /// </summary>
    public int life;
    [Header("消除状态卡")]
    public List<string> destoryStateNameList;
    [Header("建立状态卡")]
    public int buildCardInterval;
    public int buildTimer = 0;
    public GameObject willBuildStateCard;

    [EnumFlag]
    public StateCardCategory myStateCardCategory;

    [Header("转圈动画时长")]
    public float fAnimEnableLen;
    [Header("闪裂动画时长")]
    public float fAnimBreakLen;
    private float fTempTime;
    private bool isShowEffect;
    private bool isPlayBreak;

    private Animator animEffect;
    /// <summary>
    /// Callback stored by StartProcessState and invoked at the end of ProcessState.
    /// </summary>
    private System.Action onProcessFinish;
    /// <summary>
    /// Digit children named 1 up to life's starting value, in that order, collected once in Start.
    /// </summary>
    private List<Transform> lstNumber;

    public int Life
    {
        get
        {
            return this.life;
        }
        set
        {
            // Clamps at 0 and shows only the child at index life − 1: life 2 shows the child named
            // 2, and life 0 hides them all.
            this.life = value > 0 ? value : 0;
            if (null != lstNumber)
            {
                for (int i = 0; i < lstNumber.Count; ++i)
                {
                    lstNumber[i].gameObject.SetActive(i == this.life - 1);
                }
            }
        }
    }

    public int BuildTime
    {
        get
        {
            return this.buildTimer;
        }
        set
        {
            this.buildTimer = value > 0 ? value : 0;
            // Shows the runs left before the next build: with an interval of 3, one run shows 2. A
            // value above the number of collected digits shows nothing.
            int nShowNum =  this.buildCardInterval - this.buildTimer;
            if (null != lstNumber)
            {
                for (int i = 0; i < lstNumber.Count; ++i)
                {
                    lstNumber[i].gameObject.SetActive(i == nShowNum - 1);
                }
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
        isShowEffect = false;
        // The object needs a child named anim; without it, this line throws.
        animEffect = transform.Find("anim").GetComponent<Animator>();
    }

    void Start ()
    {
        lstNumber = new List<Transform>();
        Transform tranNumber = transform.Find("num");
        // Only children that exist are added, so a gap in the names shifts the digits that later
        // children show.
        for (int i = 1; i <= life; ++i)
        {
            Transform tranCur = tranNumber.Find(i.ToString());
            if (null != tranCur)
            {
                lstNumber.Add(tranCur);
            }
        }


        // Setting the properties applies their digit display to the new list; a card with both
        // flags ends up showing the build count, because that is set last.
        if((StateCardCategory.SelfDesory & myStateCardCategory) == StateCardCategory.SelfDesory)
        {
            Life = life;
        }

        if((StateCardCategory.buildStateCard & myStateCardCategory) == StateCardCategory.buildStateCard)
        {
            BuildTime = 0;
        }
    }
	
	void Update ()
    {
        if (isShowEffect)
        {
            fTempTime += Time.deltaTime;
            // Once the spin has run for fAnimEnableLen seconds, the effect is hidden and then the
            // card's effects run.
            if (fAnimEnableLen < fTempTime)
            {
                fTempTime = 0.0f;
                isShowEffect = false;

                if (null != animEffect)
                {
                    animEffect.gameObject.SetActive(false);
                }
                ProcessState();
            }
        }
    }

    public void StartProcessState(System.Action callback)
    {
        onProcessFinish = callback;
        isShowEffect = true;
        isPlayBreak = false;
        if (this.goodCard)
        {
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.bufGenerate);
        }
        else
        {
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.debufGenerate);
        }

        if (null != animEffect)
        {
            animEffect.gameObject.SetActive(true);
            // Only a bad card turns on the circling state.
            if (false == this.goodCard)
            {
                animEffect.SetBool("isCircle", true);
            }
        }
    }

    public void DestroySelf()
    {
        if (null != animEffect)
        {
            // Only a bad card plays the disappear sound and shows the effect again with isCircle
            // off; a good card just waits out the break time.
            if (false == goodCard)
            {
                SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.debufDisappear);

                animEffect.gameObject.SetActive(true);
                animEffect.SetBool("isCircle", false);
            }
            
            // Destruction happens after fAnimBreakLen, and only when an Animator was found on the
            // anim child.
            StartCoroutine(PlayDestroy());
        }
    }
    IEnumerator PlayDestroy()
    {
        yield return new WaitForSeconds(fAnimBreakLen);
        Destroy(this.gameObject);
    }

    public void ProcessState()
    {
        Debug.LogFormat("!!!! the value myStateCardCategory is : {0} ", myStateCardCategory);
        // Each category flag is tested on its own, so one card can do several of these things in
        // one run, in this order.
        if ((StateCardCategory.influenceValue & myStateCardCategory) == StateCardCategory.influenceValue)
        {
            Debug.Log(" i am process influnce value");
            // Each nonzero change goes out as a separate event with the other two stats at 0; the
            // default values post depression -1 and fear +1.
            if (0 != depressionAdd)
            {
                UpdateValueObject tmpDepress = new UpdateValueObject(this.depressionAdd);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this, tmpDepress);
            }
            if (0 !=fearAdd)
            {
                UpdateValueObject tmpFear = new UpdateValueObject(0, this.fearAdd);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this, tmpFear);
            }

            if (0 != angryAdd)
            {
                UpdateValueObject tmpAngry = new UpdateValueObject(0, 0, this.angryAdd);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.UPDATE_STATE_VALUE, this, tmpAngry);
            }
            
        }

        if ((StateCardCategory.checkCardDestory & myStateCardCategory) == StateCardCategory.checkCardDestory)
        {
            Debug.Log("destory other influence");
            for(int i = 0; i < destoryStateNameList.Count; i++)
            {
                // One event per listed name, each with this card as sender and payload.
                var tmpDestoryStateObject = new DestoryOtherStateObject(destoryStateNameList[i], this);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.DESTORY_OTHER_CARD, this, tmpDestoryStateObject);
            }
        }

        if ((StateCardCategory.SelfDesory & myStateCardCategory) == StateCardCategory.SelfDesory)
        {
            Debug.Log("destroy myself ");
            // Life clamps at 0, so once it reaches 0, every later run posts DESTORY_MYSELF again.
            Life--;
            if (Life <= 0)
            {
                var tmpDestoryCurrentCompleteObject = new DestoryCurrentCardObject(this);
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.DESTORY_MYSELF, this, tmpDestoryCurrentCompleteObject);
            }
        }

        if ((StateCardCategory.buildStateCard & myStateCardCategory) == StateCardCategory.buildStateCard)
        {
            Debug.Log("build state card");
            BuildTime++;
            // BuildTime counts 1 up to the interval and then resets; with an interval of 3, every
            // third run posts BUILD_STATE_CARD with willBuildStateCard as the payload.
            if(BuildTime >= buildCardInterval)
            {
                BuildTime = 0;
                CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.BUILD_STATE_CARD, this, willBuildStateCard);
            }
        }

        // The callback runs last, after all events for this run have been posted.
        if (null != onProcessFinish)
        {
            onProcessFinish();
        }
    }

    /// <summary>
    /// No card event type is handled; every event falls to the default case.
    /// </summary>
    public void OnEvent(CARD_EVENT_TYPE eventType, Component sender, Object param = null)
    {
        switch (eventType)
        {
            default:
                break;
        }
    }
}
