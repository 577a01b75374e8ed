/*
 * Runs a round-based travel game screen in Unity. At home the player buys goods, drags up to three
 * of them from the trunk into bag slots, and presses Wait to send the cat on a trip. Wait turns
 * the bag's capped star totals and the round's mission into an award picture. A per-frame timer
 * then counts the remaining days down. On a rolled day a letter arrives, and opening it reveals
 * the picture and pays its money; the picture can then be dragged onto wall grooves or into an
 * album. At zero days the round ends and pay and days refill, and passing totalRound opens the end
 * popup. Static hooks on Goods and Picture, set in Start and cleared in OnDestroy, route drags,
 * drops and clicks back here. The status field decides which buttons work in each phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Keeps all game state in one MonoBehaviour. Start must finish before any button, drag or tween
/// callback runs, because it builds every list, caches the rect corners and wires the listeners
/// that the other methods rely on.
/// </summary>
public class TravelGameController : MonoBehaviour
{
    /// <summary>
    /// Per-round mission setup. In the round equal to round, showIcon is visible. Carrying any
    /// goods whose id appears in goods makes the award the fixed SSR picture of type. Otherwise
    /// type still limits the random pick.
    /// </summary>
    [Serializable]
    public class MissionTips
    {
        public int round;
        public PictureType type;
        public GameObject showIcon;
        public int[] goods;
    }

    /// <summary>
    /// Maps an inclusive range of summed bag stars to a picture level. Each of the three totals is
    /// capped at 5, so the sum runs from 0 to 15. GetPictureLevelByGoodsStar takes the first entry
    /// whose range matches.
    /// </summary>
    [Serializable]
    public class StarRequire
    {
        public PictureLevel level;
        public int min;
        public int max;
    }

    /// <summary>
    /// Maps a picture's distance to an inclusive range of remaining-day values. TryGetRecieveDay
    /// rolls one of them to decide on which day the letter arrives.
    /// </summary>
    [Serializable]
    public class PictureLevelDay
    {
        public PictureDistance distance;
        public int min;
        public int max;
    }

    /// <summary>
    /// One bedroom spot. While irregular is shown it can be clicked for cleanAward money, which
    /// hides it, shows regular (which may be null) and shows tips as a tip without sound.
    /// </summary>
    [Serializable]
    public class CleanObj
    {
        public Button irregular;
        public GameObject regular;
        public string tips;
    }

    /// <summary>
    /// Wraps one cloned row of the music list, which must have bg, name, play, pause and choose
    /// children. A click on bg reports the track id to the controller, which decides whether to
    /// play or pause.
    /// </summary>
    public class MusicItem
    {
        /// <summary>
        /// Both flags are written from outside the row. OnClickMusicItem sets isPlay, and
        /// ShowChoose sets isChoose to whatever value it is given.
        /// </summary>
        public bool isChoose;
        public bool isPlay;
        private int id;
        private Transform root;
        private Text name;
        private GameObject goChoose;
        private GameObject goPlay;
        private GameObject goPause;
        private Action<int> onClickItem;

        public MusicItem(int nID, Transform tranRoot, Action<int> callback)
        {
            id = nID;
            isPlay = false;
            isChoose = false;
            root = tranRoot;
            onClickItem = callback;
            root.Find("bg").GetComponent<Button>().onClick.AddListener(OnClickItem);
            name = root.Find("name").GetComponent<Text>();
            name.text = AudioManager.Instance.GetBackgroundSoundName(id);
            goPlay = root.Find("play").gameObject;
            goPause = root.Find("pause").gameObject;
            goChoose = root.Find("choose").gameObject;

            tranRoot.gameObject.SetActive(true);
        }

        /// <summary>
        /// A chosen row shows choose and pause and hides play; an unchosen row shows the reverse.
        /// Missing children are skipped, but isChoose always follows the argument.
        /// </summary>
        public void ShowChoose(bool isShow)
        {
            if (null != goChoose)
                goChoose.SetActive(isShow);
            if (null != goPlay)
                goPlay.SetActive(!isShow);
            if (null != goPause)
                goPause.SetActive(isShow);
            isChoose = isShow;
        }

        private void OnClickItem()
        {
            if (null != onClickItem)
            {
                onClickItem(id);
            }
        }
    }

    /// <summary>
    /// Binds one shop entry. Its text comes from the Goods component on the goods child, and Buy
    /// passes the shop index, the item index and that Goods, which serves as a template, to the
    /// callback.
    /// </summary>
    public class ShopItem
    {
        private int shopID;
        private int index;
        private Transform root;
        Goods goods;
        private Action<int, int, Goods> onClick;

        public ShopItem(int nShopID, int nIndex, Transform tranRoot, Action<int, int, Goods> callback)
        {
            shopID = nShopID;
            index = nIndex;
            root = tranRoot;
            onClick = callback;
            goods = root.Find("goods").GetComponent<Goods>();
            root.Find("desc/Text").GetComponent<Text>().text = goods.desc;
            // These are the same handsome, cute and secure values that CalculateBagStar later sums
            // once the goods are bagged.
            root.Find("desc/prop").GetComponent<Text>().text = "帅气度 +" + goods.handsome + "   可爱度 +" + goods.cute + "   安全度 +" + goods.secure;
            root.Find("buy").GetComponent<Button>().onClick.AddListener(OnClickBtnBuy);
        }

        private void OnClickBtnBuy()
        {
            if (null != onClick)
            {
                onClick(shopID, index, goods);
            }
        }
    }

    /// <summary>
    /// One row of the trunk grid, holding totalCount slots found as children named 1 to 4.
    /// RefreshExistingItem puts the goods at list index i into row i / 4, slot i % 4.
    /// </summary>
    public class BagExistingItem
    {
        public static readonly int totalCount = 4;
        private int id;
        private Transform root;
        private List<RectTransform> lstItem;

        public BagExistingItem(int nID, Transform tranRoot)
        {
            id = nID;
            root = tranRoot;
            lstItem = new List<RectTransform>();
            for (int i = 0; i < totalCount; i++)
            {
                RectTransform rt = root.Find((i + 1).ToString()).GetComponent<RectTransform>();
                lstItem.Add(rt);
            }
            tranRoot.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns null for an index outside the row, so callers must keep the index between 0 and
        /// totalCount - 1.
        /// </summary>
        public Transform GetTransform(int nIndex)
        {
            if (null == lstItem || lstItem.Count <= nIndex || 0 > nIndex)
                return null;
            return lstItem[nIndex].transform;
        }
    }

    /// <summary>
    /// One album cell cloned from a template with children star1 to star4. Its root is compared
    /// with a picture's parent to find the cell that currently holds that picture.
    /// </summary>
    public class AlbumItem
    {
        public Transform root;
        private List<GameObject> lstStar;

        public AlbumItem(GameObject goItem)
        {
            root = goItem.transform;
            lstStar = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                lstStar.Add(root.Find("star" + (i + 1)).gameObject);
            }
            goItem.SetActive(true);
        }

        /// <summary>
        /// Activates the first nCount stars. Zero hides all of them, and any value of 4 or more
        /// shows all four. Example: nCount 2 shows star1 and star2 and hides the other two.
        /// </summary>
        public void ShowStar(int nCount)
        {
            for (int i = 0; i < lstStar.Count; i++)
            {
                lstStar[i].SetActive(i < nCount);
            }
        }
    }

    /// <summary>
    /// Wraps a mission icon button whose chat child is a speech bubble. A click reports the icon's
    /// index into missionTips.
    /// </summary>
    public class MissionTipsItem
    {
        private Transform root;
        private GameObject chat;
        private int id;
        private Action<int> onCallBack;

        public MissionTipsItem(int nID, GameObject goItem, Action<int> callback)
        {
            id = nID;
            root = goItem.transform;
            onCallBack = callback;
            root.GetComponent<Button>().onClick.AddListener(OnClick);
            chat = root.Find("chat").gameObject;
        }

        void OnClick()
        {
            if (null != onCallBack)
                onCallBack(id);
        }

        public void ShowChat(bool isShow)
        {
            chat.SetActive(isShow);
        }
    }

    /// <summary>
    /// Phases in the order they occur. AtHome covers shopping and packing, OnTrip covers the days
    /// ticking down, ReceiveLetter starts once the rolled day is reached, and OpenLetter starts
    /// after the letter button is pressed. OnClickClosePicture compares with &lt;=, so this order
    /// matters.
    /// </summary>
    public enum TravelGameStatus
    {
        AtHome,
        OnTrip,
        ReceiveLetter,
        OpenLetter,
    }

    /// <summary>
    /// World-space point the award picture tweens to when revealed. Start also gives
    /// Picture.showPosition this value, so clicked pictures use the same point.
    /// </summary>
    private static readonly Vector3 showPosition = new Vector3(0.8f, 0.85f, 0f);
    /// <summary>
    /// Anchored x bounds for the walking cat. It moves toward the end value and jumps back to the
    /// start value once the next step would reach the end.
    /// </summary>
    private static readonly float fCatMoveStartX = 880f;
    private static readonly float fCatMoveEndX = -880f;
    /// <summary>
    /// Caps each of the three bag star totals, and sets how many star icons each bag row holds.
    /// </summary>
    private static readonly int starMaxCount = 5;

    /// <summary>
    /// Current phase. Any code that changes it must call RefreshButtonStatus afterwards, or the
    /// buttons keep the rules of the previous phase.
    /// </summary>
    public TravelGameStatus status;

    [Header("回合提示")]
    public List<MissionTips> missionTips;

    [Header("图片等级对应星级需求")]
    public List<StarRequire> starRequire;

    [Header("图片等级对应收信天数")]
    public List<PictureLevelDay> pictureLevelRecieveDay;

    public Animator timeFlyAnim;

    [Header("回合")]
    public int currentRound;
    public int totalRound;
    public Text txtCurrentRound;
    public Text txtTotalRound;
    public int round
    {
        get
        {
            return currentRound;
        }
        // Clamps negative values to 0, then refreshes shop unlocks and mission icons. Past
        // totalRound it opens the end popup instead of writing the label, so the label keeps the
        // last valid round.
        private set
        {
            currentRound = value < 0 ? 0 : value;
            CheckUnlockShop();
            ShowMissionBtn();
            if (totalRound < currentRound)
                SetGameOver();
            else
                txtCurrentRound.text = currentRound.ToString();
        }
    }
    [Header("金钱")]
    public int currentMoney;
    public int eachRoundMoney;
    public Text txtCurrentMoney;
    public int money
    {
        get
        {
            return currentMoney;
        }
        // Clamps at 0 and rewrites the label. Every money change in this class goes through here:
        // purchases, cleaning rewards, picture awards and round pay.
        private set
        {
            currentMoney = value < 0 ? 0 : value;
            txtCurrentMoney.text = currentMoney.ToString();
        }
    }
    [Header("剩余天数")]
    public int remainDay;
    public int eachRoundDay;
    public float timePassSpeed;
    public int minLeftDay;
    public Text txtRemainDay;
    public int day
    {
        get
        {
            return remainDay;
        }
        // Drives the trip timeline as days count down. Example with eachRoundDay 30, a rolled
        // receive day of 20 and minLeftDay 5: ten ticks after Wait the letter button appears. If
        // the letter is still unopened at day 5, the clock and cat stop. After it is opened, Wait
        // resumes the count, and reaching 0 in OpenLetter ends the round.
        private set
        {
            remainDay = value < 0 ? 0 : value;
            txtRemainDay.text = remainDay.ToString();
            // This tests for equality. The day only ever drops by one per tick, so the letter
            // triggers as long as the rolled day lies below the starting count.
            if (nRecieveLetterDay == day && TravelGameStatus.OnTrip == status)
            {
                status = TravelGameStatus.ReceiveLetter;
                RefreshButtonStatus();
                btnLetter.gameObject.SetActive(true);
            }
            // Stops the clock at minLeftDay while the letter is still unopened, so the count waits
            // for the player at that point.
            if (minLeftDay == day && TravelGameStatus.ReceiveLetter == status)
            {
                isShowTimeFly = false;
                timeFlyAnim.enabled = false;
                animCat.SetBool("isWalk", false);
            }
            // OnRoundEnd refills the day through this setter after setting status to AtHome, so
            // none of these branches fire again on that assignment.
            if (0 == remainDay && TravelGameStatus.OpenLetter == status)
            {
                isShowTimeFly = false;
                timeFlyAnim.enabled = false;
                animCat.SetBool("isWalk", false);
                OnRoundEnd();
            }
        }
    }

    [Header("底部按钮")]
    public Button btnWait;
    public Button doorGoIn;

    [Header("任务提示")]
    public Text txtDoor;
    /// <summary>
    /// Parallel to missionTips: entry i wraps missionTips[i].showIcon.
    /// </summary>
    private List<MissionTipsItem> lstMissionTipsItem;
    /// <summary>
    /// Set for two seconds after a mission icon click, so only one bubble shows at a time.
    /// </summary>
    private bool isDisableClickMission;
    private int nHandsome;
    private int nCute;
    private int nSecure;

    [Header("音乐")]
    public Button btnMusic;
    public GameObject musicPanel;
    public GameObject musicMask;
    public Button btnMusciClose;
    private ScrollRect srMusic;
    /// <summary>
    /// Null until the music panel is first opened, then filled once and reused.
    /// </summary>
    private List<MusicItem> lstMusic;

    [Header("背包")]
    public Button btnBag;
    public GameObject bagPanel;
    public GameObject bagMask;
    public Button btnBagClose;
    public Text txtDesc;
    /// <summary>
    /// Drop areas for the three bag slots. They match goodsInBag indices 0, 1 and 2 in that order.
    /// </summary>
    public RectTransform bagTargetLeft;
    public RectTransform bagTargetMiddle;
    public RectTransform bagTargetRight;
    private GameObject goBagEmptyNotice;
    private Transform tranBagContent;
    private ScrollRect srBag;
    private Transform tranBagExistingItem;
    private List<BagExistingItem> lstExistingItem;
    /// <summary>
    /// World corners cached once in Start. The hit tests use index 0 (bottom left) and index 2 (top
    /// right), so these rects are assumed not to move after Start.
    /// </summary>
    private Vector3[] bagTargetLeftCorners;
    private Vector3[] bagTargetMiddleCorners;
    private Vector3[] bagTargetRightCorners;
    private Vector3[] bagExistCorners;
    /// <summary>
    /// Each list holds starMaxCount icons, found as children 1 to 5 of the three degree star
    /// groups.
    /// </summary>
    private List<GameObject> lstHandsomeStar;
    private List<GameObject> lstCuteStar;
    private List<GameObject> lstSecureStar;

    [Header("商店")]
    public Button btnShop;
    public GameObject shopPanel;
    public GameObject shopMask;
    public Button tabShopOne;
    public Button tabShopTwo;
    public Button tabShopThree;
    public Button btnCloseShop;
    /// <summary>
    /// shopRoot, shopName, shopSelectIcon and shopUnlockIcon are all indexed by shop id.
    /// shopUnlockRound gives the round from which each id is open.
    /// </summary>
    public List<GameObject> shopRoot;
    public List<int> shopUnlockRound;
    public List<GameObject> shopUnlockIcon;
    public List<GameObject> shopSelectIcon;
    public List<GameObject> shopName;
    /// <summary>
    /// -1 means no shop is open yet. Otherwise it holds the highest shop id whose unlock round has
    /// been reached.
    /// </summary>
    private int unlockShopID = -1;
    /// <summary>
    /// Built on the first shop open and keyed by shop id. OnDestroy empties it.
    /// </summary>
    private Dictionary<int, List<ShopItem>> dicShop;

    [Header("照片墙")]
    public float letterDragLength;
    public Button btnLetter;
    public Button btnPictureWall;
    public GameObject picturePanel;
    public RectTransform awardPivot;
    public RectTransform rightPivot;
    public RectTransform albumPivot;
    public GameObject sourcePictureSingle;
    public GameObject sourcePictureDouble;
    public Button btnClosePicture;
    public RectTransform letterGroup;
    /// <summary>
    /// Wall slots. pictureAtWall and lstGrooveCorners use the same indices.
    /// </summary>
    public List<RectTransform> pictureTargetGroove;
    public RectTransform noticeFrame;
    public Text txtAwardMoney;
    public GameObject pictureMask;
    public Transform albumShowPivot;
    public GameObject pictureInformationGroup;
    /// <summary>
    /// Indexed by award level minus one, so it needs an entry for every level an award picture can
    /// have.
    /// </summary>
    public List<GameObject> lstLetterLight;
    private List<Vector3[]> lstGrooveCorners;
    private Vector3[] albumPictureCorners;
    private Vector3[] pictureFrameCorners;
    /// <summary>
    /// The Picture in each groove, or null for an empty groove. The drop code clears any earlier
    /// groove, so a picture sits in at most one entry.
    /// </summary>
    private Picture[] pictureAtWall;
    /// <summary>
    /// Award candidates grouped by level, built once from the children of the two source objects.
    /// isContainHomeGift decides whether the single or the double set is used.
    /// </summary>
    private Dictionary<PictureLevel, List<Picture>> dicPictureGroupSingle;
    private Dictionary<PictureLevel, List<Picture>> dicPictureGroupDouble;
    /// <summary>
    /// awardPivot's starting pose. It is restored at round end after the reveal tweens have moved
    /// and scaled the pivot.
    /// </summary>
    private Vector2 v2AwardOriPos;
    private Vector3 v3AwardOriScale;
    private Transform tranAlbumContent;
    private Transform tranAlbumItem;
    private List<AlbumItem> lstAlbumPhoto;
    private Transform tranLetter;
    private Transform tranLetterHead;
    private DOTweenAnimation animLetter;
    private Animator animatorLetter;
    private Animator animatorLetterHead;
    private ScrollRect srAlbum;
    /// <summary>
    /// Length of the first clip of each letter animator, read in Start. Update compares fTmpTime
    /// with these to time the opening.
    /// </summary>
    private float fLetterAnimationLength;
    private float fLetterHeadAnimLenght;
    /// <summary>
    /// True from PlayOpenLetter until the letter clip has run its length. Drags on the letter are
    /// ignored during that time.
    /// </summary>
    private bool isLetterPlayingAnimation;
    private Vector2 v2LetterOriPos;
    /// <summary>
    /// Set when the letter's entry tween completes and cleared when the opening starts, so each
    /// entry allows one swipe.
    /// </summary>
    private bool isCanDragLetter;
    private Picture pictureShowing;
    private float fLetterDragStartX;
    /// <summary>
    /// These flags say what the picture mask is covering. OnClickPictureMask checks
    /// isOpenByClickSelf first.
    /// </summary>
    private bool isOpenByAward;
    private bool isOpenByClickSelf;
    private List<GameObject> lstShowPictureStar;
    private Text showPictureDes;

    [Header("卧室")]
    public int cleanAward;
    /// <summary>
    /// Bounds for how many bedroom spots start messy each trip. The int Random.Range excludes its
    /// upper bound, so the count runs from minIrregular to maxIrregular - 1.
    /// </summary>
    public int minIrregular;
    public int maxIrregular;
    public GameObject bedroom;
    public Button doorGoOut;
    public List<CleanObj> cleanObj;
    public Button btnNext;
    public Button btnGameover;
    public GameObject Success;
    public GameObject End;

    [Header("提示")]
    public GameObject goTips;
    public float tipsTime;
    private Text txtTips;
    /// <summary>
    /// Counts ShowTips calls. Each coroutine keeps its own number so it can tell whether a newer
    /// tip has replaced it.
    /// </summary>
    private int nTipsIndex;

    [Header("切换背景特效")]
    public GameObject goChangeSceneEffect;
    /// <summary>
    /// Needs at least two components. When the first completes, the picture wall opens while the
    /// screen is covered; when the second completes, the effect is hidden.
    /// </summary>
    private DOTweenAnimation[] animChangeSceneEffect;

    [Header("死亡倒计时提示")]
    public GameObject deadTips;
    public DOTweenAnimation animDeadTime;

    [Header("猫")]
    public List<GameObject> lstCat;
    public float catMoveSpeed;
    public RectTransform moveCat;
    /// <summary>
    /// Index of the visible lstCat entry, or -1 before the first pick.
    /// </summary>
    private int nShowIndex = -1;
    private Animator animCat;
    /// <summary>
    /// Cooldown flag for cat sounds, held for one second after each accepted click.
    /// </summary>
    private bool isDisableCatSound;
    private float fTmpTime;
    /// <summary>
    /// True while days tick down and the cat walks. Several handlers pause and resume the trip by
    /// setting this flag.
    /// </summary>
    private bool isShowTimeFly;

    /// <summary>
    /// Goods in the trunk, kept sorted after every change. Their order decides which grid cell each
    /// one occupies.
    /// </summary>
    private List<Goods> lstExistingGoods;
    /// <summary>
    /// The three bag slots: 0 is left, 1 is middle and 2 is right. An empty slot is null.
    /// </summary>
    private Goods[] goodsInBag;
    /// <summary>
    /// Star totals of the bagged goods, each capped at starMaxCount by CalculateBagStar. Wait, the
    /// empty notice and the award level all read them.
    /// </summary>
    private int totalHandsome;
    private int totalCute;
    private int totalSecure;
    /// <summary>
    /// True when any bagged goods has GoodsType.Gift. It selects the double picture set for the
    /// award.
    /// </summary>
    private bool isContainHomeGift;
    private bool isOpenByLetter;
    /// <summary>
    /// The award fields are copied from the award picture when Wait starts a trip and read while
    /// the letter is opened. The money field is cleared once paid.
    /// </summary>
    private int nPictureAwardMoney;
    private int nRecieveLetterDay;
    private int nPictureAwardLevel;
    private string strPictureAwardName;
    /// <summary>
    /// Blocks mask clicks until the reveal or the info delay has finished.
    /// </summary>
    private bool isCanClickPictureMask;
    /// <summary>
    /// Guards SetGameOver so the end popup is set up only once, even though the round setter can
    /// run again.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Records whether time was flying when the bedroom was entered, so leaving it resumes the trip
    /// only in that case.
    /// </summary>
    private bool isTimeFlyGoBedroom;

    /// <summary>
    /// Wires everything up. Property setters fire here: round refreshes shops and mission icons and
    /// may end the game, while money and day write their labels. Status is set to AtHome before day
    /// is assigned, so the day setter's trip branches stay idle.
    /// </summary>
    void Start()
    {
        timeFlyAnim.enabled = false;

        // Static hooks let every Goods and Picture instance report drops, drags and clicks to this
        // controller. OnDestroy clears the callback hooks.
        Goods.targetChecker = CheckGoodsInBagTarget;
        Goods.dragRoot = bagPanel.transform;
        Goods.onClickGoods = OnClickGoodsInBag;

        Picture.enableClickOrDrag = true;
        Picture.targetChecker = CheckPictureInWallGroove;
        Picture.onDragChecker = CheckPictureInWall;
        Picture.onClickChecker = CheckPictureClick;
        Picture.showPosition = showPosition;
        Picture.dragRoot = picturePanel.transform;
        Picture.albumShowRoot = albumShowPivot;

        status = TravelGameStatus.AtHome;
        isShowTimeFly = false;
        // Assigning through the properties makes the labels and unlock state match the inspector
        // values.
        round = currentRound;
        money = eachRoundMoney;
        day = eachRoundDay;
        totalHandsome = 0;
        totalCute = 0;
        totalSecure = 0;
        isContainHomeGift = false;
        nPictureAwardMoney = 0;
        nRecieveLetterDay = 0;
        nShowIndex = -1;

        txtTotalRound.text = totalRound.ToString();
        lstExistingGoods = new List<Goods>();
        // One entry per bag target: left, middle and right.
        goodsInBag = new Goods[3];
        lstExistingItem = new List<BagExistingItem>();
        lstHandsomeStar = new List<GameObject>();
        lstCuteStar = new List<GameObject>();
        lstSecureStar = new List<GameObject>();
        lstAlbumPhoto = new List<AlbumItem>();
        goBagEmptyNotice = btnBag.transform.Find("notice").gameObject;

        Transform tranHandsome = bagPanel.transform.Find("degree/stargroup1");
        Transform tranCute = bagPanel.transform.Find("degree/stargroup2");
        Transform tranSecure = bagPanel.transform.Find("degree/stargroup3");
        for (int i = 0; i < starMaxCount; i++)
        {
            lstHandsomeStar.Add(tranHandsome.Find((i + 1).ToString()).gameObject);
            lstCuteStar.Add(tranCute.Find((i + 1).ToString()).gameObject);
            lstSecureStar.Add(tranSecure.Find((i + 1).ToString()).gameObject);
        }

        srMusic = musicPanel.transform.Find("ScrollView").GetComponent<ScrollRect>();

        RectTransform rtBag = bagPanel.transform.Find("box/ScrollView").GetComponent<RectTransform>();
        bagExistCorners = new Vector3[4];
        // The corners are read once, so bag drop tests assume the bag layout is final by the time
        // Start runs.
        rtBag.GetWorldCorners(bagExistCorners);
        srBag = bagPanel.transform.Find("box/ScrollView").GetComponent<ScrollRect>();
        tranBagContent = bagPanel.transform.Find("box/ScrollView/Viewport/Content");
        tranBagExistingItem = tranBagContent.Find("item");

        bagTargetLeftCorners = new Vector3[4];
        bagTargetLeft.GetWorldCorners(bagTargetLeftCorners);
        bagTargetMiddleCorners = new Vector3[4];
        bagTargetMiddle.GetWorldCorners(bagTargetMiddleCorners);
        bagTargetRightCorners = new Vector3[4];
        bagTargetRight.GetWorldCorners(bagTargetRightCorners);

        InitPictureGroupData();
        lstGrooveCorners = new List<Vector3[]>();
        pictureAtWall = new Picture[pictureTargetGroove.Count];
        albumPictureCorners = new Vector3[4];
        albumPivot.GetWorldCorners(albumPictureCorners);
        pictureFrameCorners = new Vector3[4];
        noticeFrame.GetWorldCorners(pictureFrameCorners);
        tranAlbumContent = albumPivot.Find("Viewport/Content");
        tranAlbumItem = tranAlbumContent.Find("item");
        lstShowPictureStar = new List<GameObject>();
        showPictureDes = pictureInformationGroup.transform.Find("desc").GetComponent<Text>();
        // A picture already placed in the scene as a groove's first child counts as occupying that
        // groove.
        for (int i = 0; i < pictureTargetGroove.Count; i++)
        {
            Vector3[] v3 = new Vector3[4];
            pictureTargetGroove[i].GetWorldCorners(v3);
            lstGrooveCorners.Add(v3);
            if (0 < pictureTargetGroove[i].childCount)
            {
                pictureAtWall[i] = pictureTargetGroove[i].GetChild(0).GetComponent<Picture>();
            }
        }
        for (int i = 0; i < 4; i++)
        {
            lstShowPictureStar.Add(pictureInformationGroup.transform.Find("star" + (i + 1)).gameObject);
        }

        v2AwardOriPos = awardPivot.anchoredPosition;
        v3AwardOriScale = awardPivot.localScale;

        animLetter = letterGroup.GetComponent<DOTweenAnimation>();
        tranLetter = letterGroup.Find("letter");
        tranLetterHead = letterGroup.Find("letterhead");
        animatorLetter = tranLetter.GetComponent<Animator>();
        animatorLetterHead = tranLetterHead.GetComponent<Animator>();
        srAlbum = albumPivot.GetComponent<ScrollRect>();
        // Only the first clip of each controller is timed, so each letter controller must start
        // with the clip that plays on opening.
        fLetterAnimationLength = animatorLetter.runtimeAnimatorController.animationClips[0].length;
        fLetterHeadAnimLenght = animatorLetterHead.runtimeAnimatorController.animationClips[0].length;
        // Turns on the tween's completion event before adding a listener. When the entry tween
        // completes, the letter becomes draggable.
        animLetter.hasOnComplete = true;
        animLetter.onComplete.AddListener(OnAnimLetterComplete);
        v2LetterOriPos = letterGroup.anchoredPosition;
        UIEventListener.GetListener(tranLetter.gameObject).onBeginDragEx += OnBeginDragLetter;
        UIEventListener.GetListener(tranLetter.gameObject).onEndDragEx += OnEndDragLetter;
        UIEventListener.GetListener(pictureMask).onPointerClick += OnClickPictureMask;
        // When effect 0 completes, OnChangeSceneToBlack opens the picture wall. When effect 1
        // completes, the effect object is hidden.
        animChangeSceneEffect = goChangeSceneEffect.GetComponents<DOTweenAnimation>();
        animChangeSceneEffect[0].hasOnComplete = true;
        animChangeSceneEffect[0].onComplete.AddListener(OnChangeSceneToBlack);
        animChangeSceneEffect[1].hasOnComplete = true;
        animChangeSceneEffect[1].onComplete.AddListener(OnChangeSceneEffectComplete);

        txtTips = goTips.transform.Find("Text").GetComponent<Text>();

        lstMissionTipsItem = new List<MissionTipsItem>();
        // One wrapper per mission, indexed the same way as missionTips.
        for (int i = 0; i < missionTips.Count; i++)
        {
            MissionTipsItem tips = new MissionTipsItem(i, missionTips[i].showIcon, OnClickMisstionTips);
            lstMissionTipsItem.Add(tips);
        }

        UIEventListener.GetListener(bagMask).onPointerClick += OnClickBagMask;
        UIEventListener.GetListener(shopMask).onPointerClick += OnClickShopMask;
        UIEventListener.GetListener(musicMask).onPointerClick += OnClickMusicMask;
        animCat = moveCat.GetComponent<Animator>();
        moveCat.GetComponent<Button>().onClick.AddListener(OnClickCat);
        for (int i = 0; i < lstCat.Count; i++)
        {
            lstCat[i].GetComponent<Button>().onClick.AddListener(OnClickCat);
        }

        // objItem is declared inside the loop body, so each listener captures its own entry rather
        // than one shared variable.
        for (int i = 0; i < cleanObj.Count; i++)
        {
            CleanObj objItem = cleanObj[i];
            objItem.irregular.onClick.AddListener(() =>
            {
                money += cleanAward;
                ShowRegularObject(objItem, true);
            });
        }
        animDeadTime.hasOnComplete = true;
        animDeadTime.onComplete.AddListener(OnDeadTimeShowComplete);

        btnMusic.onClick.AddListener(OnClickMusic);
        btnWait.onClick.AddListener(OnClickWait);
        btnShop.onClick.AddListener(OnClickShop);
        btnBag.onClick.AddListener(OnClickBag);
        btnPictureWall.onClick.AddListener(OnClickPictureWall);

        btnMusciClose.onClick.AddListener(OnClickCloseMusic);
        btnBagClose.onClick.AddListener(OnClickCloseBag);

        tabShopOne.onClick.AddListener(OnClickTabShopOne);
        tabShopTwo.onClick.AddListener(OnClickTabShopTwo);
        tabShopThree.onClick.AddListener(OnClickTabShopThree);
        btnCloseShop.onClick.AddListener(OnCliclCloseShop);

        btnClosePicture.onClick.AddListener(OnClickClosePicture);
        btnLetter.onClick.AddListener(OnClickLetter);

        doorGoIn.onClick.AddListener(OnClickDoorGoIn);
        doorGoOut.onClick.AddListener(OnClickDoorGoOut);
        btnNext.onClick.AddListener(OnClickNext);
        btnGameover.onClick.AddListener(OnClickGameover);

        // These refreshes run only after every list exists. RandomCat also picks the first visible
        // cat, since nShowIndex starts at -1.
        RefreshBagNotice();
        RefreshButtonStatus();
        RandomCat();
        StartCoroutine(ShowTips("第" + round + "回合开始！"));
    }

    /// <summary>
    /// Two timers share fTmpTime: the day tick while time is flying, and the letter-opening
    /// animation. Each one sets it back to 0 when it starts, fires or finishes.
    /// </summary>
    void Update()
    {
        if (isShowTimeFly)
        {
            fTmpTime += Time.deltaTime;
            if (timePassSpeed <= fTmpTime)
            {
                fTmpTime = 0f;
                // Each tick goes through the day setter, which raises the letter, stops at
                // minLeftDay or ends the round. Resetting to 0 drops any leftover time beyond
                // timePassSpeed.
                day--;
            }
            UpdateCatMove();
        }

        if (isLetterPlayingAnimation)
        {
            fTmpTime += Time.deltaTime;
            if (fLetterHeadAnimLenght <= fTmpTime)
            {
                // The head clip ends first. ResetLetterHeadAnimator does nothing once the animator
                // is disabled, so running this branch again on later frames, until the letter clip
                // ends, has no further effect.
                ResetLetterHeadAnimator();
                if (null != animatorLetterHead)
                {
                    animatorLetterHead.enabled = false;
                    animatorLetterHead.gameObject.SetActive(false);
                }
            }
            if (fLetterAnimationLength <= fTmpTime)
            {
                fTmpTime = 0f;
                isLetterPlayingAnimation = false;
                ResetLetterAnimator();
                if (null != animatorLetter)
                {
                    animatorLetter.enabled = false;
                    animatorLetter.gameObject.SetActive(false);
                }
                // After the full letter clip, the level light turns off and the award reveal
                // begins.
                HideLetterLight(nPictureAwardLevel - 1);
                ShowAwardPicture();
            }
        }
    }

    /// <summary>
    /// Moves the cat left by catMoveSpeed anchored units per second. Once the next x would reach
    /// fCatMoveEndX, the cat jumps to fCatMoveStartX. Example: at speed 400, one pass across the
    /// 1760 units takes 4.4 seconds.
    /// </summary>
    void UpdateCatMove()
    {
        Vector2 v2Pos = moveCat.anchoredPosition;
        float fX = v2Pos.x - catMoveSpeed * Time.deltaTime;
        if (fX <= fCatMoveEndX)
        {
            moveCat.anchoredPosition = new Vector2(fCatMoveStartX, v2Pos.y);
        }
        else
        {
            moveCat.anchoredPosition = new Vector2(v2Pos.x - catMoveSpeed * Time.deltaTime, v2Pos.y);
        }
    }

    /// <summary>
    /// On first open, builds AudioBackgroundConfig.max rows by cloning the template item, then
    /// reuses them. It does nothing while the panel is already open.
    /// </summary>
    void ShowMusicView()
    {
        if (null == musicPanel || musicPanel.activeSelf)
            return;

        if (null == lstMusic)
        {
            lstMusic = new List<MusicItem>();

            Transform tranMusicContent = musicPanel.transform.Find("ScrollView/Viewport/Content");

            Transform tranMusicItem = tranMusicContent.Find("item");
            for (int i = 0; i < AudioBackgroundConfig.max; i++)
            {
                GameObject item = GameObject.Instantiate(tranMusicItem.gameObject, tranMusicContent);
                MusicItem itemData = new MusicItem(i, item.transform, OnClickMusicItem);
                lstMusic.Add(itemData);
            }
        }
        musicPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the clicked row can end up shown as chosen; every other row is cleared.
    /// </summary>
    void OnClickMusicItem(int id)
    {
        if (null == lstMusic) return;
        for (int i = 0; i < lstMusic.Count; i++)
        {
            if (i == id)
            {
                // Clicking the row that is already chosen toggles pause and resume without
                // restarting its track.
                if (lstMusic[i].isChoose)
                {
                    if (lstMusic[i].isPlay)
                    {
                        lstMusic[i].isPlay = false;
                        AudioManager.Instance.PauseBackgroundSound();
                    }
                    else
                    {
                        lstMusic[i].isPlay = true;
                        AudioManager.Instance.UnPauseBackgroundSound();
                    }
                }
                else
                {
                    // A row that is not chosen starts its track through PlayBackgroundSound and
                    // counts as playing.
                    lstMusic[i].isPlay = true;
                    AudioManager.Instance.UnPauseBackgroundSound();
                    AudioManager.Instance.PlayBackgroundSound(id);
                }
                // Passing isPlay means a pause also clears isChoose. The next click on that row
                // then takes the not-chosen branch and calls PlayBackgroundSound again rather than
                // resuming.
                lstMusic[i].ShowChoose(lstMusic[i].isPlay);
            }
            else
            {
                // Inside this branch i differs from id, so every other row is shown as not chosen.
                lstMusic[i].ShowChoose(i == id);
            }
        }
    }

    void OnClickMusicPause()
    {
        AudioManager.Instance.PauseBackgroundSound();
    }

    void OnClickMusic()
    {
        ShowMusicView();
    }

    void OnClickCloseMusic()
    {
        if (null != musicPanel)
        {
            musicPanel.gameObject.SetActive(false);
        }
    }

    void OnClickMusicMask(GameObject go)
    {
        OnClickCloseMusic();
    }

    /// <summary>
    /// The bag only opens at home. RefreshButtonStatus also hides the button during a trip.
    /// </summary>
    void OnClickBag()
    {
        if (TravelGameStatus.AtHome != status)
            return;
        ShowBagView();
    }

    /// <summary>
    /// Each open lays out the trunk again, clears the description, recomputes the stars and scrolls
    /// back to the top.
    /// </summary>
    void ShowBagView()
    {
        if (null == bagPanel || bagPanel.activeSelf)
            return;

        RefreshExistingItem();
        if (null != txtDesc)
            txtDesc.text = string.Empty;
        CalculateBagStar();
        srBag.verticalNormalizedPosition = 1f;
        bagPanel.gameObject.SetActive(true);
    }

    void RefreshExistingItem()
    {
        if (null == lstExistingGoods)
            return;
        ResizeExisting();
        for (int i = 0; i < lstExistingGoods.Count; i++)
        {
            // Example: with six goods, index 5 goes to row 1, slot 1.
            int id = i / BagExistingItem.totalCount;
            int index = i % BagExistingItem.totalCount;
            lstExistingGoods[i].ResetParent(lstExistingItem[id].GetTransform(index));
        }
    }

    void ResizeExisting()
    {
        if (null == lstExistingItem || null == lstExistingGoods)
            return;
        // Rows needed is the goods count divided by 4 and rounded up, minus the rows that already
        // exist. Example: 9 goods and 1 row give 2 + 1 - 1 = 2 new rows. A zero or negative result
        // adds nothing, so rows are never removed.
        int dNum = lstExistingGoods.Count / BagExistingItem.totalCount + (0 < lstExistingGoods.Count % BagExistingItem.totalCount ? 1 : 0) - lstExistingItem.Count;
        for (; 0 < dNum; dNum--)
        {
            GameObject goItem = GameObject.Instantiate(tranBagExistingItem.gameObject, tranBagContent);
            BagExistingItem item = new BagExistingItem(lstExistingItem.Count, goItem.transform);
            lstExistingItem.Add(item);
        }
    }

    void OnClickCloseBag()
    {
        if (null != bagPanel)
        {
            bagPanel.gameObject.SetActive(false);
        }
    }

    void OnClickBagMask(GameObject go)
    {
        OnClickCloseBag();
    }

    void OnAddGoods(Goods goods)
    {
        if (null == goods || null == lstExistingGoods)
            return;
        // The shop's Goods is only a template. A clone is placed under the bag panel, and only the
        // clone enters the trunk.
        GameObject goGoods = GameObject.Instantiate(goods.gameObject, bagPanel.transform);
        Goods goodsItem = goGoods.GetComponent<Goods>();
        goodsItem.positionStatus = GoodsPosition.Trunk;
        lstExistingGoods.Add(goodsItem);
        // Sort uses Goods' default comparison. The sorted order then decides each item's grid cell
        // in RefreshExistingItem.
        lstExistingGoods.Sort();
        RefreshExistingItem();
    }

    /// <summary>
    /// Called by Goods on drop, with the world drop point. A bagged item can return to the trunk
    /// area, move to an empty slot, or snap back. A trunk item dropped on a slot takes that slot,
    /// and any previous occupant returns to the trunk, where RefreshExistingItem reparents it.
    /// Every rect test compares against corners 0 and 2 inclusively.
    /// </summary>
    void CheckGoodsInBagTarget(Goods goods, Vector3 v3Pos)
    {
        if (null == goods)
            return;

        if (GoodsPosition.Bag == goods.positionStatus)
        {
            // When an item goes back to the trunk, its slot is cleared before CalculateBagStar so
            // the totals stop counting it.
            if (bagExistCorners[0].x <= v3Pos.x && bagExistCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagExistCorners[2].x && v3Pos.y <= bagExistCorners[2].y)
            {
                goods.positionStatus = GoodsPosition.Trunk;
                lstExistingGoods.Add(goods);
                lstExistingGoods.Sort();
                for (int i = 0; i < goodsInBag.Length; i++)
                {
                    if (goodsInBag[i] == goods)
                        goodsInBag[i] = null;
                }
                CalculateBagStar();
                RefreshExistingItem();
            }
            else if (bagTargetLeftCorners[0].x <= v3Pos.x && bagTargetLeftCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagTargetLeftCorners[2].x && v3Pos.y <= bagTargetLeftCorners[2].y)
            {
                // An occupied slot rejects a bagged item and sends it back instead of swapping.
                if (null == goodsInBag[0])
                {
                    goods.ResetParent(bagTargetLeft);
                    goodsInBag[0] = goods;
                    // The item could have come from either of the other slots, so both are checked
                    // and cleared.
                    if (goodsInBag[1] == goods)
                        goodsInBag[1] = null;
                    if (goodsInBag[2] == goods)
                        goodsInBag[2] = null;
                }
                else
                    goods.SetOriPosition();
            }
            else if (bagTargetMiddleCorners[0].x <= v3Pos.x && bagTargetMiddleCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagTargetMiddleCorners[2].x && v3Pos.y <= bagTargetMiddleCorners[2].y)
            {
                if (null == goodsInBag[1])
                {
                    goods.ResetParent(bagTargetMiddle);
                    goodsInBag[1] = goods;
                    if (goodsInBag[0] == goods)
                        goodsInBag[0] = null;
                    if (goodsInBag[2] == goods)
                        goodsInBag[2] = null;
                }
                else
                    goods.SetOriPosition();
            }
            else if (bagTargetRightCorners[0].x <= v3Pos.x && bagTargetRightCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagTargetRightCorners[2].x && v3Pos.y <= bagTargetRightCorners[2].y)
            {
                if (null == goodsInBag[2])
                {
                    goods.ResetParent(bagTargetRight);
                    goodsInBag[2] = goods;
                    if (goodsInBag[0] == goods)
                        goodsInBag[0] = null;
                    if (goodsInBag[1] == goods)
                        goodsInBag[1] = null;
                }
                else
                    goods.SetOriPosition();
            }
            else
            {
                // A drop outside every area calls SetOriPosition, which returns the item to where
                // the drag began.
                goods.SetOriPosition();
            }
        }
        else
        {
            if (bagTargetLeftCorners[0].x <= v3Pos.x && bagTargetLeftCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagTargetLeftCorners[2].x && v3Pos.y <= bagTargetLeftCorners[2].y)
            {
                goods.ResetParent(bagTargetLeft);
                goods.positionStatus = GoodsPosition.Bag;
                // The dragged item is removed before the displaced one is added, so the trunk
                // never lists the dragged item.
                lstExistingGoods.Remove(goods);
                if (null != goodsInBag[0])
                {
                    goodsInBag[0].positionStatus = GoodsPosition.Trunk;
                    lstExistingGoods.Add(goodsInBag[0]);
                }
                lstExistingGoods.Sort();
                goodsInBag[0] = goods;
                CalculateBagStar();
                RefreshExistingItem();
            }
            else if (bagTargetMiddleCorners[0].x <= v3Pos.x && bagTargetMiddleCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagTargetMiddleCorners[2].x && v3Pos.y <= bagTargetMiddleCorners[2].y)
            {
                goods.ResetParent(bagTargetMiddle);
                goods.positionStatus = GoodsPosition.Bag;
                lstExistingGoods.Remove(goods);
                if (null != goodsInBag[1])
                {
                    goodsInBag[1].positionStatus = GoodsPosition.Trunk;
                    lstExistingGoods.Add(goodsInBag[1]);
                }
                lstExistingGoods.Sort();
                goodsInBag[1] = goods;
                CalculateBagStar();
                RefreshExistingItem();
            }
            else if (bagTargetRightCorners[0].x <= v3Pos.x && bagTargetRightCorners[0].y <= v3Pos.y
                && v3Pos.x <= bagTargetRightCorners[2].x && v3Pos.y <= bagTargetRightCorners[2].y)
            {
                goods.ResetParent(bagTargetRight);
                goods.positionStatus = GoodsPosition.Bag;
                lstExistingGoods.Remove(goods);
                if (null != goodsInBag[2])
                {
                    goodsInBag[2].positionStatus = GoodsPosition.Trunk;
                    lstExistingGoods.Add(goodsInBag[2]);
                }
                lstExistingGoods.Sort();
                goodsInBag[2] = goods;
                CalculateBagStar();
                RefreshExistingItem();
            }
            else
            {
                goods.SetOriPosition();
            }
        }
    }

    /// <summary>
    /// Sums the three stats over the filled slots, caps each at starMaxCount and lights that many
    /// icons, then refreshes the empty notice and the Wait button. Example: slots with handsome 3
    /// and 4 give 7, which shows as 5 stars.
    /// </summary>
    void CalculateBagStar()
    {
        if (null == goodsInBag)
            return;
        totalHandsome = 0;
        totalCute = 0;
        totalSecure = 0;
        isContainHomeGift = false;
        for (int i = 0; i < goodsInBag.Length; i++)
        {
            if (null != goodsInBag[i])
            {
                totalHandsome += goodsInBag[i].handsome;
                totalCute += goodsInBag[i].cute;
                totalSecure += goodsInBag[i].secure;
                if (GoodsType.Gift == goodsInBag[i].type)
                    isContainHomeGift = true;
            }
        }

        totalHandsome = totalHandsome <= starMaxCount ? totalHandsome : starMaxCount;
        totalCute = totalCute <= starMaxCount ? totalCute : starMaxCount;
        totalSecure = totalSecure <= starMaxCount ? totalSecure : starMaxCount;

        for (int i = 0; i < lstHandsomeStar.Count; i++)
        {
            lstHandsomeStar[i].SetActive(i + 1 <= totalHandsome);
        }
        for (int i = 0; i < lstCuteStar.Count; i++)
        {
            lstCuteStar[i].SetActive(i + 1 <= totalCute);
        }
        for (int i = 0; i < lstSecureStar.Count; i++)
        {
            lstSecureStar[i].SetActive(i + 1 <= totalSecure);
        }
        RefreshBagNotice();
        RefreshBtnWaitEx();
    }

    void OnClickGoodsInBag(string strDesc)
    {
        if (null != txtDesc && !string.IsNullOrEmpty(strDesc))
        {
            txtDesc.text = strDesc;
        }
    }

    /// <summary>
    /// The notice shows only at home when all three totals are zero; in every other case it is
    /// hidden.
    /// </summary>
    void RefreshBagNotice()
    {
        if (TravelGameStatus.AtHome == status)
        {
            if (0 == totalHandsome && 0 == totalCute && 0 == totalSecure)
                goBagEmptyNotice.SetActive(true);
            else
                goBagEmptyNotice.SetActive(false);
        }
        else
            goBagEmptyNotice.SetActive(false);
    }

    void OnClickShop()
    {
        if (TravelGameStatus.AtHome != status) return;

        ShowShopView();
    }

    /// <summary>
    /// On first open, shop rows are built from the Viewport/Content children named item1 to itemN.
    /// The tab shown is the latest unlocked shop, or none while unlockShopID is -1.
    /// </summary>
    void ShowShopView()
    {
        if (null == shopPanel || shopPanel.activeSelf)
            return;
        if (null == dicShop)
        {
            dicShop = new Dictionary<int, List<ShopItem>>();
            for (int i = 0; i < shopRoot.Count; i++)
            {
                Transform tranContent = shopRoot[i].transform.Find("Viewport/Content");
                int nNum = tranContent.childCount;
                List<ShopItem> lstShopItem = new List<ShopItem>();
                for (int j = 0; j < nNum; j++)
                {
                    Transform tranItem = tranContent.Find("item" + (j + 1));
                    ShopItem item = new ShopItem(i, j, tranItem, OnBuyShopGoods);
                    lstShopItem.Add(item);
                }
                dicShop.Add(i, lstShopItem);
            }
        }
        ShowShopTabContent(unlockShopID);
        shopPanel.gameObject.SetActive(true);
    }

    void ShowShopTabContent(int nIndex)
    {
        if (null == shopRoot || null == shopName)
            return;
        for (int i = 0; i < shopRoot.Count; i++)
        {
            bool isShow = i == nIndex;
            shopRoot[i].SetActive(isShow);
            shopName[i].SetActive(isShow);
            shopSelectIcon[i].SetActive(isShow);
            if (isShow) shopRoot[i].GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }
    }

    /// <summary>
    /// Buying is refused unless money covers the price, so the money setter's clamp never shortens
    /// a purchase.
    /// </summary>
    void OnBuyShopGoods(int nShopID, int nIndex, Goods goods)
    {
        if (null == goods)
            return;
        if (goods.price <= money)
        {
            money -= goods.price;
            OnAddGoods(goods);
            StartCoroutine(ShowTips("获得" + goods.itemName));
        }
        else
        {
            StartCoroutine(ShowTips("余额不足"));
        }
    }

    /// <summary>
    /// A tab opens only once its shop is unlocked; unlockShopID rises with the round.
    /// </summary>
    void OnClickTabShopOne()
    {
        if (0 <= unlockShopID)
            ShowShopTabContent(0);
    }

    void OnClickTabShopTwo()
    {
        if (1 <= unlockShopID)
            ShowShopTabContent(1);
    }

    void OnClickTabShopThree()
    {
        if (2 <= unlockShopID)
            ShowShopTabContent(2);
    }

    void OnCliclCloseShop()
    {
        shopPanel.gameObject.SetActive(false);
    }

    void OnClickShopMask(GameObject go)
    {
        OnCliclCloseShop();
    }

    /// <summary>
    /// Takes the highest shop index whose unlock round has been reached, then shows the lock icon
    /// on every shop above it. Example: unlock rounds 1, 3 and 5 at round 4 give unlockShopID 1 and
    /// a lock on shop 2 only.
    /// </summary>
    void CheckUnlockShop()
    {
        if (null == shopUnlockRound || null == shopUnlockIcon)
            return;
        for (int i = 0; i < shopUnlockRound.Count; i++)
        {
            if (shopUnlockRound[i] <= round)
            {
                unlockShopID = i;
            }
        }
        for (int i = 0; i < shopUnlockIcon.Count; i++)
        {
            shopUnlockIcon[i].SetActive(unlockShopID < i);
        }
    }

    /// <summary>
    /// Reads the children named img1 to imgN of each source object and keeps only those whose
    /// pattern matches that set. It groups them by level in child order, so GetPicture returns the
    /// earliest match.
    /// </summary>
    void InitPictureGroupData()
    {
        dicPictureGroupSingle = new Dictionary<PictureLevel, List<Picture>>();
        dicPictureGroupDouble = new Dictionary<PictureLevel, List<Picture>>();
        int num = sourcePictureSingle.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            Picture picture = sourcePictureSingle.transform.Find("img" + (i + 1)).GetComponent<Picture>();
            if (PicturePattern.Single == picture.pattern)
            {
                List<Picture> pictureInLevel;
                if (dicPictureGroupSingle.TryGetValue(picture.level, out pictureInLevel))
                {
                    pictureInLevel.Add(picture);
                }
                else
                {
                    pictureInLevel = new List<Picture>();
                    pictureInLevel.Add(picture);
                    dicPictureGroupSingle.Add(picture.level, pictureInLevel);
                }
            }
        }
        num = sourcePictureDouble.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            Picture picture = sourcePictureDouble.transform.Find("img" + (i + 1)).GetComponent<Picture>();
            if (PicturePattern.Double == picture.pattern)
            {
                List<Picture> pictureInLevel;
                if (dicPictureGroupDouble.TryGetValue(picture.level, out pictureInLevel))
                {
                    pictureInLevel.Add(picture);
                }
                else
                {
                    pictureInLevel = new List<Picture>();
                    pictureInLevel.Add(picture);
                    dicPictureGroupDouble.Add(picture.level, pictureInLevel);
                }
            }
        }
    }

    /// <summary>
    /// Opened while the scene-change effect covers the screen. After a letter, dragging and
    /// clicking are off and the close button stays hidden until the award has flown right.
    /// isOpenByLetter is then cleared, so the next open is a plain one.
    /// </summary>
    void ShowPictureWall()
    {
        if (null != picturePanel)
        {
            srAlbum.horizontalNormalizedPosition = 0f;
            picturePanel.SetActive(true);
        }
        if (isOpenByLetter)
        {
            Picture.enableClickOrDrag = false;
            PlayLetterEffect();
            btnClosePicture.gameObject.SetActive(false);
        }
        else
            btnClosePicture.gameObject.SetActive(true);
        isOpenByLetter = false;
    }

    /// <summary>
    /// Shows the letter and restarts its entry tween. The mask is flagged as covering the award but
    /// cannot be clicked until the reveal ends.
    /// </summary>
    void PlayLetterEffect()
    {
        letterGroup.gameObject.SetActive(true);
        if (null != animatorLetter)
            animatorLetter.gameObject.SetActive(true);
        if (null != animatorLetterHead)
            animatorLetterHead.gameObject.SetActive(true);
        if (null != animLetter)
        {
            animLetter.DORestart();
        }
        isCanClickPictureMask = false;
        EnablePictureMask(true, false);
    }

    /// <summary>
    /// Scales the award up to 5 while moving it to showPosition over one second, then runs the
    /// payout coroutine.
    /// </summary>
    void ShowAwardPicture()
    {
        if (null != awardPivot)
        {
            awardPivot.gameObject.SetActive(true);
            awardPivot.DOMove(showPosition, 1f).SetEase(Ease.Linear);
            awardPivot.DOScale(5f, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                StartCoroutine(ShowAwardPicturenAnimationComplete());
            });
        }
    }

    /// <summary>
    /// Pays nPictureAwardMoney and clears it, so a second call would pay nothing. The mask accepts
    /// clicks only two seconds later.
    /// </summary>
    IEnumerator ShowAwardPicturenAnimationComplete()
    {
        txtAwardMoney.text = "奖励  " + nPictureAwardMoney + "  钱";
        txtAwardMoney.gameObject.SetActive(true);
        money += nPictureAwardMoney;
        nPictureAwardMoney = 0;

        ShowPictureInfo();

        yield return new WaitForSeconds(2f);

        isCanClickPictureMask = true;
    }

    /// <summary>
    /// Runs once the award has shrunk back at rightPivot. The picture becomes draggable from there,
    /// and picture input is enabled again.
    /// </summary>
    void OnPictureFlyToRight()
    {
        if (0 < awardPivot.childCount)
        {
            awardPivot.GetChild(0).GetComponent<Picture>().positionStatus = PicturePosition.ReadyDragIn;
        }
        txtAwardMoney.gameObject.SetActive(false);
        btnClosePicture.gameObject.SetActive(true);
        Picture.enableClickOrDrag = true;
    }

    /// <summary>
    /// Records where a drag started. Drags are ignored while the opening animation plays.
    /// </summary>
    void OnBeginDragLetter(Vector2 pressionPosition)
    {
        if (isLetterPlayingAnimation) return;
        fLetterDragStartX = pressionPosition.x;
    }

    /// <summary>
    /// Only the horizontal distance from the drag start counts, in either direction.
    /// </summary>
    void OnEndDragLetter(Vector2 pressionPosition)
    {
        if (isLetterPlayingAnimation || !isCanDragLetter) return;
        if (letterDragLength <= Math.Abs(pressionPosition.x - fLetterDragStartX))
        {
            PlayOpenLetter();
        }
    }

    /// <summary>
    /// Plays the named state from time 0 and applies it at once, so the next enable starts from the
    /// first frame.
    /// </summary>
    void ResetLetterAnimator()
    {
        if (null != animatorLetter && animatorLetter.enabled)
        {
            animatorLetter.Play("si", 0, 0);
            animatorLetter.Update(0);
        }
    }

    void ResetLetterHeadAnimator()
    {
        if (null != animatorLetterHead && animatorLetterHead.enabled)
        {
            animatorLetterHead.Play("gg", 0, 0);
            animatorLetterHead.Update(0);
        }
    }

    /// <summary>
    /// Starts the Update timer from zero. The light for the award level stays on until the letter
    /// clip ends.
    /// </summary>
    void PlayOpenLetter()
    {
        isLetterPlayingAnimation = true;
        isCanDragLetter = false;
        fTmpTime = 0f;
        if (null != animatorLetter)
            animatorLetter.enabled = true;
        if (null != animatorLetterHead)
            animatorLetterHead.enabled = true;
        ShowLetterLight(nPictureAwardLevel - 1);
    }

    void ShowLetterLight(int nIndex)
    {
        lstLetterLight[nIndex].SetActive(true);
    }

    void HideLetterLight(int nIndex)
    {
        lstLetterLight[nIndex].SetActive(false);
    }

    void OnAnimLetterComplete()
    {
        isCanDragLetter = true;
    }

    /// <summary>
    /// Blocked while a letter is waiting, so during that phase the wall can only be reached through
    /// the letter.
    /// </summary>
    void OnClickPictureWall()
    {
        if (TravelGameStatus.ReceiveLetter == status) return;

        StartChangeSceneEffect();
    }

    /// <summary>
    /// Called while a picture is dragged. It highlights the frame while the picture is over it, and
    /// hides the stars of the album cell the picture came from.
    /// </summary>
    void CheckPictureInWall(Picture picture, Vector3 v3Pos)
    {
        if (pictureFrameCorners[0].x <= v3Pos.x && pictureFrameCorners[0].y <= v3Pos.y
            && v3Pos.x <= pictureFrameCorners[2].x && v3Pos.y <= pictureFrameCorners[2].y)
        {
            noticeFrame.gameObject.SetActive(true);
        }
        else
            noticeFrame.gameObject.SetActive(false);

        TryHideStarInAlbum(picture);
    }

    /// <summary>
    /// Called on drop. A picture that is not in the album and lands on the album gets a new cell
    /// with its stars and leaves its wall groove. Otherwise the first empty groove under the point
    /// takes it, and a picture coming from the album has its old cell destroyed. A drop that hits
    /// nothing snaps back and restores the album stars.
    /// </summary>
    void CheckPictureInWallGroove(Picture picture, Vector3 v3Pos)
    {
        if (null == picture)
            return;

        if (PicturePosition.InAlbum != picture.positionStatus
            && albumPictureCorners[0].x <= v3Pos.x && albumPictureCorners[0].y <= v3Pos.y
            && v3Pos.x <= albumPictureCorners[2].x && v3Pos.y <= albumPictureCorners[2].y)
        {
            GameObject photoItem = GameObject.Instantiate(tranAlbumItem.gameObject, tranAlbumContent);
            AlbumItem item = new AlbumItem(photoItem);
            // The level's integer value is used as the star count for the cell.
            item.ShowStar((int)picture.level);
            lstAlbumPhoto.Add(item);

            for (int i = 0; i < pictureAtWall.Length; i++)
            {
                if (pictureAtWall[i] == picture)
                {
                    pictureAtWall[i] = null;
                    break;
                }
            }

            picture.positionStatus = PicturePosition.InAlbum;
            picture.ResetParent(photoItem.transform);
            noticeFrame.gameObject.SetActive(false);
        }
        else
        {
            bool isInGroove = false;

            for (int i = 0; i < lstGrooveCorners.Count; i++)
            {
                if (lstGrooveCorners[i][0].x <= v3Pos.x && lstGrooveCorners[i][0].y <= v3Pos.y
                    && v3Pos.x <= lstGrooveCorners[i][2].x && v3Pos.y <= lstGrooveCorners[i][2].y && null == pictureAtWall[i])
                {
                    isInGroove = true;

                    // The old cell is recorded before reparenting and destroyed only afterwards,
                    // so destroying it cannot take the picture with it.
                    Transform tranParent = null;
                    if (PicturePosition.InAlbum == picture.positionStatus)
                    {
                        tranParent = picture.transform.parent;
                    }

                    picture.positionStatus = PicturePosition.AtWall;
                    picture.ResetParent(pictureTargetGroove[i]);

                    // Clears the picture's previous groove when it moves from one groove to
                    // another.
                    for (int j = 0; j < pictureAtWall.Length; j++)
                    {
                        if (pictureAtWall[j] != null && pictureAtWall[j] == picture)
                        {
                            pictureAtWall[j] = null;
                            break;
                        }
                    }
                    pictureAtWall[i] = picture;

                    if (null != tranParent)
                    {
                        TryRemoveAlbumItem(tranParent);
                    }
                    break;
                }
            }
            if (!isInGroove)
            {
                picture.SetOriPosition();
                TryShowStarInAlbum(picture);
            }
            noticeFrame.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called on a click, with the time the Picture takes to show itself. The info appears after
    /// that delay, and a later mask click sends the picture back.
    /// </summary>
    void CheckPictureClick(Picture picture, float time)
    {
        pictureShowing = picture;
        btnClosePicture.gameObject.SetActive(false);
        TryHideStarInAlbum(picture);
        isCanClickPictureMask = false;
        EnablePictureMask(false, true);
        StartCoroutine(WaitForShowPictureInfo(time));
    }

    IEnumerator WaitForShowPictureInfo(float time)
    {
        yield return new WaitForSeconds(time);
        ShowPictureInfo(pictureShowing);
        isCanClickPictureMask = true;
    }

    /// <summary>
    /// Only sets the flags and shows the mask. isCanClickPictureMask decides when a click may close
    /// it.
    /// </summary>
    void EnablePictureMask(bool isAward, bool isClickSelf)
    {
        isOpenByAward = isAward;
        isOpenByClickSelf = isClickSelf;
        pictureMask.SetActive(true);
    }

    /// <summary>
    /// A clicked picture returns to where it was. The award instead shrinks to scale 1 while moving
    /// to rightPivot over two seconds.
    /// </summary>
    void OnClickPictureMask(GameObject go)
    {
        if (!isCanClickPictureMask)
            return;
        if (isOpenByClickSelf)
        {
            if (null != pictureShowing)
            {
                pictureShowing.ResetShowOriPosition();
                TryShowStarInAlbum(pictureShowing);
                pictureShowing = null;
            }
            btnClosePicture.gameObject.SetActive(true);
            isOpenByClickSelf = false;
        }
        else if (isOpenByAward)
        {
            if (null != awardPivot && null != rightPivot)
            {
                awardPivot.DOScale(1f, 2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    OnPictureFlyToRight();
                });
                awardPivot.DOMove(rightPivot.position, 2f).SetEase(Ease.Linear);
            }
            isOpenByAward = false;
        }
        pictureMask.SetActive(false);
        HidePictureInfo();
    }

    /// <summary>
    /// If the award still sits under awardPivot, it moves into a new album cell so it stays in the
    /// album after the wall closes.
    /// </summary>
    void CheckPictureAtRight()
    {
        if (0 >= awardPivot.childCount) return;
        Transform tranCurrentPicture = awardPivot.GetChild(0);
        if (null == tranCurrentPicture) return;

        GameObject goAlbumItem = GameObject.Instantiate(tranAlbumItem.gameObject, tranAlbumContent);
        Picture currentPicture = tranCurrentPicture.GetComponent<Picture>();
        currentPicture.positionStatus = PicturePosition.InAlbum;
        currentPicture.ResetParent(goAlbumItem.transform);
        AlbumItem albumItem = new AlbumItem(goAlbumItem);
        albumItem.ShowStar((int)currentPicture.level);
        lstAlbumPhoto.Add(albumItem);
    }

    void ShowPictureInfo(Picture picture)
    {
        if (null == picture)
            return;
        for (int i = 0; i < lstShowPictureStar.Count; i++)
        {
            lstShowPictureStar[i].SetActive(i < (int)picture.level);
        }
        if (null != showPictureDes)
        {
            showPictureDes.text = picture.desc;
        }
        pictureInformationGroup.SetActive(true);
    }

    /// <summary>
    /// Award variant. It uses the stored award level and description, because no picture is passed
    /// in.
    /// </summary>
    void ShowPictureInfo()
    {
        for (int i = 0; i < lstShowPictureStar.Count; i++)
        {
            lstShowPictureStar[i].SetActive(i < nPictureAwardLevel);
        }
        if (null != showPictureDes)
        {
            showPictureDes.text = strPictureAwardName;
        }
        pictureInformationGroup.SetActive(true);
    }

    void HidePictureInfo()
    {
        pictureInformationGroup.SetActive(false);
    }

    /// <summary>
    /// OpenLetter is the highest status value, so this branch runs only in that phase: the unplaced
    /// award is filed in the album and the door label changes.
    /// </summary>
    void OnClickClosePicture()
    {
        if (TravelGameStatus.OpenLetter <= status)
        {
            CheckPictureAtRight();
            txtDoor.text = "快回来了";
        }
        RandomCat();
        picturePanel.SetActive(false);
    }

    /// <summary>
    /// Removes and destroys the cell whose root matches. A transform that matches no cell is
    /// ignored.
    /// </summary>
    void TryRemoveAlbumItem(Transform tranItem)
    {
        for (int i = 0; i < lstAlbumPhoto.Count; i++)
        {
            if (lstAlbumPhoto[i].root == tranItem)
            {
                lstAlbumPhoto.RemoveAt(i);
                GameObject.Destroy(tranItem.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Only a picture in the album has a cell whose stars can be restored.
    /// </summary>
    void TryShowStarInAlbum(Picture picture)
    {
        if (PicturePosition.InAlbum != picture.positionStatus)
            return;
        Transform tran = picture.transform.parent;
        for (int i = 0; i < lstAlbumPhoto.Count; i++)
        {
            if (lstAlbumPhoto[i].root == tran)
                lstAlbumPhoto[i].ShowStar((int)picture.level);
        }
    }

    /// <summary>
    /// Hides the album cell's stars while its picture is being dragged or shown; TryShowStarInAlbum
    /// puts them back.
    /// </summary>
    void TryHideStarInAlbum(Picture picture)
    {
        Transform tran = picture.transform.parent;
        for (int i = 0; i < lstAlbumPhoto.Count; i++)
        {
            if (lstAlbumPhoto[i].root == tran)
                lstAlbumPhoto[i].ShowStar(0);
        }
    }

    /// <summary>
    /// Resumes the clock only if it was running when the bedroom was entered.
    /// </summary>
    void OnClickDoorGoOut()
    {
        if (isTimeFlyGoBedroom)
        {
            isShowTimeFly = true;
            timeFlyAnim.enabled = true;
        }
        bedroom.SetActive(false);
    }

    /// <summary>
    /// Shows every spot tidy first, then makes nNum random picks messy. Each pick is a spot index
    /// below cleanObj.Count.
    /// </summary>
    void ResetBedroomRegularObject()
    {
        int nNum = UnityEngine.Random.Range(minIrregular, maxIrregular);
        List<int> lstIndex = new List<int>();
        for (int i = 0; i < cleanObj.Count; i++)
        {
            lstIndex.Add(i);
            ShowRegularObject(cleanObj[i]);
        }
        for (int i = 0; i < nNum; i++)
        {
            int nIndex = UnityEngine.Random.Range(0, lstIndex.Count);
            HideRegularObject(cleanObj[nIndex]);
        }
    }

    void ShowRegularObject(CleanObj obj, bool isShowTips = false)
    {
        obj.irregular.gameObject.SetActive(false);
        if (null != obj.regular)
            obj.regular.SetActive(true);
        if (isShowTips)
        {
            StartCoroutine(ShowTips(obj.tips, false));
        }
    }

    void HideRegularObject(CleanObj obj)
    {
        obj.irregular.gameObject.SetActive(true);
        if (null != obj.regular)
            obj.regular.SetActive(false);
    }

    /// <summary>
    /// Stops the clock and the cat, enters OpenLetter and starts the scene change. Partway through,
    /// the scene change opens the wall together with the letter.
    /// </summary>
    void OnClickLetter()
    {
        isShowTimeFly = false;
        timeFlyAnim.enabled = false;
        animCat.SetBool("isWalk", false);
        btnLetter.gameObject.SetActive(false);
        isOpenByLetter = true;
        status = TravelGameStatus.OpenLetter;
        RefreshButtonStatus();
        StartChangeSceneEffect();
    }

    /// <summary>
    /// At home, Wait needs at least one star; it then starts the trip and rolls the award. In
    /// OpenLetter, Wait resumes the count toward 0 and disables itself. Clicks are ignored while
    /// time is already flying.
    /// </summary>
    void OnClickWait()
    {
        if (isShowTimeFly)
            return;
        if (TravelGameStatus.AtHome == status)
        {
            if (0 >= totalHandsome && 0 >= totalCute && 0 >= totalSecure)
                return;
            if (5 == round)
            {
                deadTips.SetActive(true);
            }
            status = TravelGameStatus.OnTrip;
            // The award must be computed before ClearBag, because it reads the bagged goods and
            // isContainHomeGift.
            Picture picture = CalculateAward();
            if (null != picture)
            {
                GameObject goPictureAward = GameObject.Instantiate(picture.gameObject, awardPivot);
                Picture award = goPictureAward.GetComponent<Picture>();
                award.positionStatus = PicturePosition.Award;
                nPictureAwardMoney = award.awardMoney;
                nPictureAwardLevel = (int)award.level;
                strPictureAwardName = award.desc;
                // The letter arrives on the tick where day equals this roll.
                nRecieveLetterDay = TryGetRecieveDay(award.distance);
            }
            ClearBag();
            RefreshButtonStatus();
            ResetBedroomRegularObject();
            isShowTimeFly = true;
            animCat.SetBool("isWalk", true);
            timeFlyAnim.enabled = true;
            // The day tick starts from zero here, because fTmpTime is shared with the letter
            // timer.
            fTmpTime = 0f;
        }
        else if (TravelGameStatus.OpenLetter == status)
        {
            isShowTimeFly = true;
            animCat.SetBool("isWalk", true);
            timeFlyAnim.enabled = true;
            fTmpTime = 0f;
            btnWait.interactable = false;
        }
    }

    void RefreshBtnWaitEx()
    {
        if (TravelGameStatus.AtHome == status)
        {
            if (0 == totalHandsome && 0 == totalCute && 0 == totalSecure)
                btnWait.interactable = false;
            else
                btnWait.interactable = true;
        }
    }

    /// <summary>
    /// round++ runs the setter, and past totalRound the setter opens the end popup and the rest of
    /// this method is skipped. Otherwise days refill, round pay is added to the current money, and
    /// the award pivot gets its start pose back and is hidden.
    /// </summary>
    void OnRoundEnd()
    {
        status = TravelGameStatus.AtHome;
        round++;
        if (round <= totalRound)
        {
            day = eachRoundDay;
            money += eachRoundMoney;
            RefreshBagNotice();
            RefreshButtonStatus();
            StartCoroutine(ShowTips("第" + round + "回合开始！"));
            awardPivot.anchoredPosition = v2AwardOriPos;
            awardPivot.localScale = v3AwardOriScale;
            awardPivot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When a mission exists for this round, carrying any goods whose id is in its list gives the
    /// fixed SSR picture of the mission type. Otherwise the award is a random picture at the star
    /// level, limited to the mission type when a mission exists.
    /// </summary>
    Picture CalculateAward()
    {
        MissionTips missionTips = GetMissionTips(round);
        if (null != missionTips)    // 配置了道具和故事
        {
            bool isContainStoryItem = false;
            for (int i = 0; i < goodsInBag.Length; i++)
            {
                if (null != goodsInBag[i])
                {
                    for (int j = 0; j < missionTips.goods.Length; j++)
                    {
                        if (goodsInBag[i].id == missionTips.goods[j])
                        {
                            isContainStoryItem = true;
                        }
                    }
                }
            }
            if (isContainStoryItem)
            {
                return GetPicture(PictureLevel.SSR, missionTips.type);
            }
            else
            {
                PictureLevel level = GetPictureLevelByGoodsStar();
                return GetRandomPicture(level, missionTips.type);
            }
        }
        else    // 未配置
        {
            PictureLevel level = GetPictureLevelByGoodsStar();
            return GetRandomPicture(level);
        }
    }

    /// <summary>
    /// Sums the capped totals, which range from 0 to 15, and returns the level of the first
    /// starRequire entry whose inclusive range holds the sum, or N if none does. Example: 3 + 5 + 2
    /// = 10 matches an entry with min 8 and max 11.
    /// </summary>
    PictureLevel GetPictureLevelByGoodsStar()
    {
        int starCount = totalHandsome + totalCute + totalSecure;
        for (int i = 0; i < starRequire.Count; i++)
        {
            if (starRequire[i].min <= starCount && starCount <= starRequire[i].max)
            {
                return starRequire[i].level;
            }
        }
        return PictureLevel.N;
    }

    /// <summary>
    /// Returns the first picture of the type at that level. It logs an error and returns null if
    /// the level or the type has no picture.
    /// </summary>
    Picture GetPicture(PictureLevel level, PictureType type)
    {
        List<Picture> lstPicture;
        if (isContainHomeGift)
            dicPictureGroupDouble.TryGetValue(level, out lstPicture);
        else
            dicPictureGroupSingle.TryGetValue(level, out lstPicture);
        if (null == lstPicture)
        {
            Debug.LogError("Can not find picture! level: " + level);
            return null;
        }

        for (int i = 0; i < lstPicture.Count; i++)
        {
            if (lstPicture[i].type == type)
            {
                return lstPicture[i];
            }
        }
        Debug.LogError("Can not find picture! level: " + level.ToString() + " type: " + type.ToString());
        return null;
    }

    /// <summary>
    /// A uniform pick at the level. The int Random.Range excludes Count, so every valid index can
    /// come up.
    /// </summary>
    Picture GetRandomPicture(PictureLevel level)
    {
        List<Picture> lstPicture;
        if (isContainHomeGift)
            dicPictureGroupDouble.TryGetValue(level, out lstPicture);
        else
            dicPictureGroupSingle.TryGetValue(level, out lstPicture);
        if (null == lstPicture)
        {
            Debug.LogError("Can not find picture! level: " + level);
            return null;
        }
        int index = UnityEngine.Random.Range(0, lstPicture.Count);
        return lstPicture[index];
    }

    /// <summary>
    /// If no picture of the type exists at this level, it tries the next level up, and so on until
    /// it finds a match or reaches a level with no list, where it returns null.
    /// </summary>
    Picture GetRandomPicture(PictureLevel level, PictureType type)
    {
        List<Picture> lstPicture;
        if (isContainHomeGift)
            dicPictureGroupDouble.TryGetValue(level, out lstPicture);
        else
            dicPictureGroupSingle.TryGetValue(level, out lstPicture);
        if (null == lstPicture)
        {
            Debug.LogError("Can not find picture! level: " + level);
            return null;
        }
        List<Picture> lstCurrentTypePicture = new List<Picture>();
        for (int i = 0; i < lstPicture.Count; i++)
        {
            if (lstPicture[i].type == type)
            {
                lstCurrentTypePicture.Add(lstPicture[i]);
            }
        }
        if (0 == lstCurrentTypePicture.Count)
        {
            print("Can not find pic level: " + level + " type: " + type + " and try get level + 1.");
            return GetRandomPicture((PictureLevel)((int)level + 1), type);
        }
        int index = UnityEngine.Random.Range(0, lstCurrentTypePicture.Count);
        return lstCurrentTypePicture[index];
    }

    /// <summary>
    /// Returns the first mission whose round matches, or null.
    /// </summary>
    MissionTips GetMissionTips(int nRound)
    {
        for (int i = 0; i < missionTips.Count; i++)
        {
            if (missionTips[i].round == nRound)
                return missionTips[i];
        }
        return null;
    }

    /// <summary>
    /// Shows only the icons of missions for the current round. The round setter calls it on every
    /// change.
    /// </summary>
    void ShowMissionBtn()
    {
        for (int i = 0; i < missionTips.Count; i++)
        {
            missionTips[i].showIcon.SetActive(missionTips[i].round == round);
        }
    }

    /// <summary>
    /// Shows the bubble for two seconds. Clicks on any mission icon are ignored during that time.
    /// </summary>
    void OnClickMisstionTips(int nIndex)
    {
        if (isDisableClickMission)
            return;
        isDisableClickMission = true;
        lstMissionTipsItem[nIndex].ShowChat(true);
        StartCoroutine(WaitForHideMisstionTips(nIndex));
    }

    IEnumerator WaitForHideMisstionTips(int nIndex)
    {
        yield return new WaitForSeconds(2f);
        isDisableClickMission = false;
        lstMissionTipsItem[nIndex].ShowChat(false);
    }

    /// <summary>
    /// Destroys the bagged goods, since the trip uses them up, and zeroes the totals and the gift
    /// flag.
    /// </summary>
    void ClearBag()
    {
        for (int i = 0; i < goodsInBag.Length; i++)
        {
            if (null != goodsInBag[i])
                GameObject.Destroy(goodsInBag[i].gameObject);
        }
        totalHandsome = 0;
        totalCute = 0;
        totalSecure = 0;
        isContainHomeGift = false;
    }

    /// <summary>
    /// Adds 1 because the int Random.Range excludes its upper bound, so max can be rolled. Example:
    /// min 5 and max 8 give 5 to 8. With no matching distance it returns 10.
    /// </summary>
    int TryGetRecieveDay(PictureDistance distance)
    {
        for (int i = 0; i < pictureLevelRecieveDay.Count; i++)
        {
            PictureLevelDay data = pictureLevelRecieveDay[i];
            if (data.distance == distance)
            {
                return UnityEngine.Random.Range(data.min, data.max + 1);
            }
        }
        return 10;
    }

    /// <summary>
    /// Applies the button rules of the current phase. Only the picture wall works during a trip.
    /// Nothing works while a letter waits, which leaves the letter button as the way on. In
    /// OpenLetter, Wait is enabled so the round can finish.
    /// </summary>
    void RefreshButtonStatus()
    {
        switch (status)
        {
            case TravelGameStatus.AtHome:
                RefreshBtnWaitEx();
                btnBag.gameObject.SetActive(true);
                btnShop.interactable = true;
                btnPictureWall.interactable = true;
                txtDoor.text = "准备出门啦";
                break;
            case TravelGameStatus.OnTrip:
                btnWait.interactable = false;
                btnBag.gameObject.SetActive(false);
                btnShop.interactable = false;
                btnPictureWall.interactable = true;
                txtDoor.text = "外出旅行中";
                break;
            case TravelGameStatus.ReceiveLetter:
                btnWait.interactable = false;
                btnBag.gameObject.SetActive(false);
                btnShop.interactable = false;
                btnPictureWall.interactable = false;
                txtDoor.text = "有来信";
                break;
            case TravelGameStatus.OpenLetter:
                btnWait.interactable = true;
                btnBag.gameObject.SetActive(false);
                btnShop.interactable = false;
                btnPictureWall.interactable = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restarts each effect tween by the id 1, 2 and so on, matching its position in the array,
    /// then shows the effect.
    /// </summary>
    void StartChangeSceneEffect()
    {
        for (int i = 0; i < animChangeSceneEffect.Length; i++)
        {
            animChangeSceneEffect[i].DORestartById((i + 1).ToString());
        }
        if (null != goChangeSceneEffect)
        {
            goChangeSceneEffect.SetActive(true);
        }
    }

    void OnChangeSceneToBlack()
    {
        ShowPictureWall();
    }

    void OnChangeSceneEffectComplete()
    {
        if (null != goChangeSceneEffect)
            goChangeSceneEffect.SetActive(false);
    }

    /// <summary>
    /// Sets the text and shows the panel, then hides it after tipsTime unless a newer tip has
    /// started since.
    /// </summary>
    IEnumerator ShowTips(string strContent, bool isPlaySound = true)
    {
        if (isPlaySound)
            AudioManager.Instance.PlayUISound(AudioConfig.showTips, 0.5f);
        txtTips.text = strContent;
        goTips.SetActive(true);
        int nIndex = ++nTipsIndex;
        yield return new WaitForSeconds(tipsTime);
        // A later tip keeps the panel for its own full time.
        if (nIndex == nTipsIndex)
            goTips.SetActive(false);
    }

    /// <summary>
    /// Away from home, entering the bedroom pauses time and records whether it was running.
    /// </summary>
    void OnClickDoorGoIn()
    {
        if (TravelGameStatus.AtHome == status)
            return;
        isTimeFlyGoBedroom = isShowTimeFly;
        isShowTimeFly = false;
        timeFlyAnim.enabled = false;
        bedroom.SetActive(true);
    }

    /// <summary>
    /// Swaps the success view for the end view.
    /// </summary>
    void OnClickNext()
    {
        AudioManager.Instance.PlayUISound(AudioConfig.showEnd, 0.5f);
        if (null != Success)
            Success.SetActive(false);
        if (null != End)
            End.SetActive(true);
    }

    void OnClickGameover()
    {
        AudioManager.Instance.PlayUISound(AudioConfig.showEnd, 0.5f);
        GameScene.Instance.ChangeNormalScene("home");
    }

    /// <summary>
    /// Sets up the end screen to return home, then shows the endpopup child, once only.
    /// </summary>
    void SetGameOver()
    {
        if (!isFinished)
        {
            isFinished = true;
            UI_End.RefreshNextScene(GameScene.SceneType.Normal, "home", 7, false, true, "游戏结束", null, null);
            transform.Find("endpopup").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the warning shown at round 5 once its tween completes.
    /// </summary>
    void OnDeadTimeShowComplete()
    {
        deadTips.SetActive(false);
    }

    /// <summary>
    /// Picks a cat index different from the current one and shows only that cat. Once a cat has
    /// been shown, the loop ends only if lstCat holds another index, so the list needs at least two
    /// entries.
    /// </summary>
    void RandomCat()
    {
        int target = nShowIndex;
        while (target == nShowIndex)
            target = UnityEngine.Random.Range(0, lstCat.Count);
        for (int i = 0; i < lstCat.Count; i++)
        {
            lstCat[i].SetActive(i == target);
        }
        nShowIndex = target;
    }

    /// <summary>
    /// Plays one of four sounds, cat1 plus 0 to 3, and ignores clicks during the one-second
    /// cooldown.
    /// </summary>
    void OnClickCat()
    {
        if (isDisableCatSound)
            return;
        StartCoroutine(WaitAndPlayCatMusic());
        int nIndex = UnityEngine.Random.Range(0, 4);
        AudioManager.Instance.PlayUISound(AudioConfig.cat1 + nIndex, 0.5f);
    }

    IEnumerator WaitAndPlayCatMusic(float time = 1f)
    {
        isDisableCatSound = true;
        yield return new WaitForSeconds(time);
        isDisableCatSound = false;
    }

    /// <summary>
    /// Releases the lists built the first time the music and shop panels opened, and the static
    /// hooks that Start pointed at this controller.
    /// </summary>
    void OnDestroy()
    {
        Goods.targetChecker = null;
        Goods.onClickGoods = null;
        Picture.targetChecker = null;
        Picture.onDragChecker = null;
        Picture.onClickChecker = null;
        if (null != lstMusic)
        {
            lstMusic.Clear();
            lstMusic = null;
        }
        if (null != dicShop)
        {
            foreach (KeyValuePair<int, List<ShopItem>> kvp in dicShop)
            {
                kvp.Value.Clear();
            }
            dicShop.Clear();
            dicShop = null;
        }
    }
}
