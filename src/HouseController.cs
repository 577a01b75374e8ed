/*
 * Runs a room scene that advances one month at a time. Clicks on furniture show short text popups
 * or, depending on the month, advance the story. The bed calls ReallySleep, which bumps Month. The
 * Month setter refreshes the date text, chooses the visible cat, randomizes the light mask and
 * sends analytics. The desk opens a computer panel from month 4, and in month 12 the door ends the
 * level. The hasOpenComputer flag ties these together: PlayGameClick sets it, ReallySleep clears
 * it, and it gates sleeping and the date suffix.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class HouseController : MonoBehaviour {

    public int currentEmotional = 0;
	public int maxEmotional = 100;
	

    public Button bedBtn;
	public Button doorBtn;
	public Button deskBtn;
	public Button bagBtn;
	public Button dartsBtn;
	public Button boxBtn;
	public Button closetBtn;
	public Button mirrorBtn;
	public Button frameBtn;
    public Button posterBtn;
    public Button clockBtn;
    public Button gameBtn;
    public Button bookcaseBtn;
    /// <summary>
    /// Entries are read by month; a month past the end of the list leaves the cats as they are.
    /// </summary>
    public List<int> carPosition;
	public Transform catGroup;
	/// <summary>
	/// Stays null until Start builds it, so ShowCat does nothing before then.
	/// </summary>
	List<CatButton> lstCat;

    public GameObject deskUIGo;
	public List<Button> deskOperateUIList = new List<Button>();
    public GameObject newsTipsIcon;
    public NewsController newsController;



    public int currentMonth = 1;
	public int maxMonth = 12;

	#region 属性

	public int Month
	{
		get
		{
			return currentMonth;
		}
		set
		{
			// Assigning the current value again, as Start and UpdateCaledar do, just redraws the
			// text, reselects the cat and resends both analytics events.
			if (currentMonth <= maxMonth) {
				currentMonth = value;
				monthText.text = currentMonth.ToString() + "月";
				// Once the computer has been used this month the day reads 30, otherwise 1. For
				// example, month 5 after playing shows "5月30日".
				if (hasOpenComputer) {
					monthText.text += "30日";
				} else {
					monthText.text += "1日";
				}

				// carPosition holds 1-based cat indices per month, so both sides subtract one.
				if (0 < currentMonth && currentMonth <= carPosition.Count) {
					// Example: in month 2 with carPosition[1] = 3, index 2 is shown, which is the
					// button built from child "cat3".
					ShowCat(carPosition[currentMonth -1] - 1);
				}
				// Month 1 keeps the masks as they are in the scene; from month 2 a random mask is
				// rolled on each assignment.
				if (1 < currentMonth) {
					ShowRoomLightMask();
				}

				SolvoRioManager.AddLevelStageEvent (currentMonth, SingletonForMono<GameScene>.Instance.sceneID);
                UMengSDKManager.AddLevelStartEvent(currentMonth, SingletonForMono<GameScene>.Instance.sceneID);
            }
		}
	}

	public Slider emotionalSlider;
    public int Emotional {
		get {
			return currentEmotional;
		}
		set {
			// Writes are taken only while the stored value is below maxEmotional; once it reaches
			// that value, later writes are ignored.
			if (currentEmotional < maxEmotional) {
				currentEmotional = value;
				emotionalSlider.value = currentEmotional;
			}
		}
	}
	
	public Text monthText;



	public GameObject yearOneGameFatherGo;
	public GameObject yearOneEggGo;
	public GameObject yearOneBabyGo;
	public GameObject yearOneGirlGo;

	public YearOnePetingGameController gameController;

	public bool hasOpenComputer;

	public GameObject mobileGo;
	public GameObject newsGo;

	private bool isFinished = false;

	public GameObject dayMask;
	public GameObject nightMask;

    #endregion

	#region Animation
	[Header("开场动画")]
	public Animator starAnim;
	public GameObject animObj;

	private float fStartAnimLenght;
	#endregion

	#region 死亡

	[Header("死亡倒计时提示")]
	public GameObject deadTips;
	public Text deadTipsContent;

	public DOTweenAnimation animDeadTime;

	// 死亡提示 距离死亡时间 还有。。天

	#endregion

	private void Awake()
	{
		// GetComponent works on the inactive object, so gameController is ready before
		// PlayGameClick activates it.
		gameController = yearOneGameFatherGo.GetComponent<YearOnePetingGameController> ();
    }

    /// <summary>
    /// Month is assigned before lstCat exists, so the setter's ShowCat call does nothing here. That
    /// is why ShowCat is called again after the cat buttons are built.
    /// </summary>
    void Start () {
		StartCoroutine (PlayStarAnimUISound());

        // Background music stays paused until WaitForCloseStartAnim starts the level track after
        // the intro.
        SingletonForMono<AudioManager>.Instance.PauseBackgroundSound();

        deskUIGo.SetActive(false);

        Emotional = 0;
		Month = currentMonth;
		emotionalSlider.gameObject.SetActive(false);

		bedBtn.onClick.AddListener(BedBtnClick);
		doorBtn.onClick.AddListener(DoorBtnClick);
		deskBtn.onClick.AddListener(DeskBtnClick);

		bagBtn.onClick.AddListener(BagBtnClick);
		dartsBtn.onClick.AddListener(DartsBtnClick);
		boxBtn.onClick.AddListener(BoxBtnClick);
		mirrorBtn.onClick.AddListener(MirrorBtnClick);
		closetBtn.onClick.AddListener(ClosetBtnClick);
		frameBtn.onClick.AddListener(FrameBtnClick);
        posterBtn.onClick.AddListener(PosterBtnClick);
        clockBtn.onClick.AddListener(ClockBtnClick);
        gameBtn.onClick.AddListener(GameBtnClick);
        bookcaseBtn.onClick.AddListener(BookCaseBtnClick);

        // deskOperateUIList needs at least two entries: the first plays the game and the second
        // opens the news.
        deskOperateUIList[0].onClick.AddListener(PlayGameClick);
        deskOperateUIList[1].onClick.AddListener(ReadNewsClick);

		// The length of the first clip of the start animator serves as the intro's duration.
		fStartAnimLenght = starAnim.runtimeAnimatorController.animationClips [0].length;
		StartCoroutine (WaitForCloseStartAnim ());

        lstCat = new List<CatButton>();
        for (int i = 0; i < catGroup.childCount; i++) {
            // The children must be named cat1 through catN, N being childCount. A missing name
            // makes Find return null and the GetComponent call fail.
            Button btn = catGroup.Find("cat" + (i + 1).ToString()).GetComponent<Button>();
            CatButton catButton = new CatButton(i, btn, CatBtnClick);
            lstCat.Add(catButton);
        }

        if (0 < currentMonth && currentMonth <= carPosition.Count) {
            ShowCat(carPosition[currentMonth -1] - 1);
        }


        mobileGo.SetActive (true);
		animObj.SetActive (true);
	}

    IEnumerator PlayStarAnimUISound() {
        // A fixed delay, separate from the measured animation length.
        yield return new WaitForSeconds(9.8f);
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.startAnim, 0.5f);
    }

	public void BedBtnClick() {
		switch (currentMonth) {
            // In month 12 the bed refuses; every other month tries Sleep, which may refuse too.
            case 12:
                ShowText("不想睡觉了, 出门吧");
                break;
            default:
				Sleep ();
                break;
		}

        // The button is locked for 0.5 seconds to absorb repeated clicks.
        StartCoroutine(WaitAndActiveBtn(bedBtn));
	}

    public void DoorBtnClick() {
		switch (currentMonth) {
			case 12:
				OutOfDoor ();
				break;
			default:
				ShowText ("我不想出门");
				break;
		}

        StartCoroutine(WaitAndActiveBtn(doorBtn));
    }

    public void DeskBtnClick() {
		// Months 1–3 and 12 refuse; months 4–11 open the desk panel.
		switch (currentMonth) {
			case 1:
			case 2:
			case 3:
				ShowText ("我什么都不想做");
				break;
			case 12:
				ShowText ("不想待在家里了。出门吧");
				break;
			default://电脑
				OpenDeskUI ();
				break;
		}

        StartCoroutine(WaitAndActiveBtn(deskBtn));
	}

    public void CatBtnClick(int index) {
        ShowText("喵");
        // The integer Random.Range excludes its maximum, so n is 0–3, picking one of four sound
        // ids from AudioConfig.cat1 upward.
        int n = UnityEngine.Random.Range(0, 4);
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.cat1 + n, 0.5f);
        if (lstCat != null) {
            StartCoroutine(WaitAndActiveBtn(lstCat[index].button, 2.0f));
        }
    }

    /// <summary>
    /// Binds a button to its zero-based cat index, so one shared handler learns which cat was
    /// clicked. It subscribes when constructed.
    /// </summary>
    public class CatButton {
        public Button button;
        private int id;
        private System.Action<int> onCallback;
        public CatButton(int nID, Button btn, System.Action<int> callback) {
            id = nID;
            button = btn;
            onCallback = callback;
            button.onClick.AddListener(OnClickBtn);
        }

        private void OnClickBtn() {
            if (onCallback != null) {
                onCallback(id);
            }
        }
    }

	private void BagBtnClick()
	{
		ShowText ("这个书包好久没打开过了");
	}

	private void DartsBtnClick()
	{
		ShowText ("我的飞镖找不到了");
	}

	private void BoxBtnClick()
	{
		ShowText ("我什么时候买了这么多快递呀");
	}

	private void ClosetBtnClick()
	{
		ShowText ("随便搭配吧，不想费心思挑了");
	}

	private void MirrorBtnClick()
	{
		ShowText ("这……是我吗？");
	}

	private void FrameBtnClick()
	{
		ShowText ("这辈子还有机会去这个景点吗？");
	}

    private void PosterBtnClick() {
        ShowText("嗨，你好~");
    }

    private void GameBtnClick() {
        ShowText("没有伙伴，不想玩。");
    }

    private void BookCaseBtnClick() {
        ShowText("抽时间把这些书都看一看吧");
    }

    private void ClockBtnClick() {
        ShowText("这个钟表坏了吗?");
    }

    IEnumerator WaitAndActiveBtn(Button btn, float time = 0.5f) {
        btn.interactable = false;
        yield return new WaitForSeconds(time);
        btn.interactable = true;
    }

    /// <summary>
    /// Reassigns the same month only to rerun the Month setter's side effects.
    /// </summary>
    public void UpdateCaledar() {
        Month = currentMonth;
    }

    private void OpenDeskUI() {
        deskUIGo.SetActive(true);

        newsTipsIcon.SetActive(newsController.IsHaveUnreadNews());


        // The desk panel closes itself after 2 seconds, so its two buttons are clickable only in
        // that window.
        StartCoroutine(WaitAndCloseDeskUI());
    }

    IEnumerator WaitAndCloseDeskUI() {
        yield return new WaitForSeconds(2);
        deskUIGo.SetActive(false);
    }

    private void PlayGameClick() {

        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.clickMouse, 0.5f);

        // Allows one game per month: the flag is set below and cleared only by ReallySleep.
        if (hasOpenComputer)
        {
            ShowText("太晚了，休息吧");
            return;
        }

        if (currentMonth >= 4)
        {
            yearOneGameFatherGo.SetActive (true);
            hasOpenComputer = true;
        }
    }

    private void ReadNewsClick() {

        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.clickMouse, 0.5f);
        newsGo.SetActive (true);
    }

	/// <summary>
	/// In months 1–3 sleeping always works. From month 4 it needs the computer used this month; for
	/// example, month 5 without playing only shows a hint.
	/// </summary>
	private void Sleep()
	{
        if (currentMonth <= 3)
        {
            ReallySleep();
            return;
        }

		if (hasOpenComputer) {
			ReallySleep ();
			return;
		}
		ShowText ("找点事情做吧");
	}

	private void ReallySleep()
	{
		GameObject go = Instantiate(Resources.Load(Config.ToBlackPopup())) as GameObject;
		// Passing false keeps the prefab's local layout under this object instead of its world
		// position.
		go.transform.SetParent (this.gameObject.transform, false);

		Emotional += 5;
		// The flag is cleared before Month is incremented, so the new date is drawn with "1日".
		hasOpenComputer = false;
		Month += 1;

		// Month is read after the increment, so these tips appear on arriving in month 3 and month
		// 12.
		if (Month == 3)
		{
			ShowDeadTips ("距离死亡6年10月2天");
		} else if (Month == 12)
		{
			ShowDeadTips ("距离死亡6年零30天");
		}

		StartCoroutine (WaitAndShowMobile ());
	}

	IEnumerator WaitAndShowMobile()
	{
		yield return new WaitForSeconds (3);
		mobileGo.SetActive (true);
	}

	private void ShowDeadTips(string strContent)
	{
		deadTipsContent.text = strContent;

		deadTips.SetActive (true);

		// Plays the DOTween animation with id "1"; the tips hide again once that animation's
		// duration has passed.
		animDeadTime.DOPlayById ("1");

		StartCoroutine (OnDeadTimeShowComplete (animDeadTime.duration));
	}

	IEnumerator OnDeadTimeShowComplete(float fTime)
	{
		yield return new WaitForSeconds (fTime);
		deadTips.SetActive (false);
	}

	private void OutOfDoor()
	{

        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.openDoor, 0.5f);

        // The button lock lasts only 0.5 seconds, so this flag makes sure the end event and the
        // scene setup happen once.
        if (!isFinished) {
            isFinished = true;

            UMengSDKManager.AddLevelEndEvent(4, 12, true);

            // The next scene, "level5", is configured before the "EndPopup" child is shown. That
            // child must exist, or Find returns null.
            UI_End.RefreshNextScene(GameScene.SceneType.Normal, "level5", 5, false, true, null, null, null);
            transform.Find("EndPopup").gameObject.SetActive (true);

        }
	}

	private void ShowText(string inStr)
	{
		GameObject go = Instantiate(Resources.Load(Config.ShootInfoPopup())) as GameObject;
		go.transform.SetParent (this.gameObject.transform, false);
		go.GetComponent<InfoPopupControl> ().Init (inStr, 1.6f);
	}

	#region abandon
	private void BtnClickProcess(HouseBtnEnum clickStaff)
	{
		switch (clickStaff) {
		case HouseBtnEnum.Bed:

			break;

		case HouseBtnEnum.Door:

			break;

		case HouseBtnEnum.Desk:

			break;

		default:
			break;
		}
	}

	#endregion

	public void PlayPetingGameMusic(bool isEnable)
	{
		// True switches to the egg-girl background track; false returns to the level4 track.
		if (isEnable) {
            SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(AudioBackgroundConfig.eggGirl);
            return;
		}

        SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(AudioBackgroundConfig.level4);
    }

	private void ShowRoomLightMask()
	{
		// The integer range gives 0, 1 or 2, each a third of the time: 0 hides both masks, 1 shows
		// day, 2 shows night.
		int state = UnityEngine.Random.Range (0, 3);
		dayMask.SetActive (1 == state);
		nightMask.SetActive (2 == state);
	}

    /// <summary>
    /// Only the button whose position matches index stays active. An index out of range, such as -1
    /// from a zero entry, hides every cat.
    /// </summary>
    private void ShowCat(int index) {
        if (lstCat == null) {
            return;
        }

        for (int i = 0; i < lstCat.Count; i++) {
            lstCat[i].button.gameObject.SetActive(index == i);
        }
    }


	/// <summary>
	/// After the intro length, the intro object is hidden, the level4 track starts and the paused
	/// background audio resumes.
	/// </summary>
	IEnumerator WaitForCloseStartAnim() {
		yield return new WaitForSeconds (fStartAnimLenght);
		animObj.SetActive (false);

        SingletonForMono<AudioManager>.Instance.PlayBackgroundSound (AudioBackgroundConfig.level4);
        SingletonForMono<AudioManager>.Instance.UnPauseBackgroundSound();
    }
}

public enum HouseBtnEnum
{
	Bed,
	Door,
	Desk,
}
