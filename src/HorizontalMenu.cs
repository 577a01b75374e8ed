/*
 * Runs the menu's day countdown, shown as year, month and day, and a row of red hearts whose count
 * changes through scale tweens. OnInit sets the total days from the chapter count and resets the
 * hearts for the scene. Each NotifyCalculate(true) lowers the target by one chapter's days, and
 * Update then ticks totalNumber toward it at speed days per second, refreshing the text.
 * ShowRedHeart and HideRedHeart move nAchieveTime up or down, resize the heart bar and chain
 * tweens; once the last heart is gone, the end UI is shown. Awake must run before OnInit, because
 * it looks up every child the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

using System.Collections;

public class HorizontalMenu : MonoBehaviour {

	/// <summary>
	/// 每月所含天数
	/// </summary>
	[Header("每月所含天数")] public int oneMonthDayNumber = 30;

	/// <summary>
	/// 游戏故事年数
	/// </summary>
	[Header("游戏所含年数")] public int totalYear = 10;

	/// <summary>
	/// 每日所需时间
	/// </summary>
	[Header("每日减少速度")] public float speed = 1.0f;

	/// <summary>
	/// 每关天数
	/// </summary>
	[Header("每关天数")] public int intervalDay = 36;

	/// <summary>
	/// 最后一关显示的天数
	/// </summary>
	[Header("最后一关显示天数")] public int lastShowDay = 5;

	/// <summary>
	/// Number of hearts currently earned; it is also the index of the next heart to show.
	/// </summary>
	private int nAchieveTime;

	/// <summary>
	/// 总共的天数
	/// </summary>
	private int totalNumber;

	/// <summary>
	/// 分割成多少关
	/// </summary>
	private int chapterNumber;

	/// <summary>
	/// 目前showIndex
	/// </summary>
	private int curIndex;

	/// <summary>
	/// 是否正在计算
	/// </summary>
	private bool isCalculating = false;
	/// <summary>
	/// Fraction of a day carried between frames; Update takes off whole days and keeps the
	/// remainder.
	/// </summary>
	private float fTempTime = 0;
	/// <summary>
	/// Day count at which the running countdown stops.
	/// </summary>
	private int curTotalNumber;
	/// <summary>
	/// Used to hide the break effect once its animation has played.
	/// </summary>
	private float fBreakAnimLen;

	private Transform tranRoot;
	private Text txtYear;
	private Text txtMonth;
	private Text txtDay;
	private Transform tranHeartRoot;
	private Transform tranRedRoot;
	private RectTransform recttranMiddle;
	private RectTransform recttranRight;
	private List<Transform> lstRedHeart;
	private GameObject goHeartBreak;

	void Awake() {
		tranRoot = transform;
		txtYear = tranRoot.Find("time/year").GetComponent<Text>();
		txtMonth = tranRoot.Find("time/month").GetComponent<Text>();
		txtDay = tranRoot.Find("time/day").GetComponent<Text>();
		tranHeartRoot = tranRoot.Find("heart");
		tranRedRoot = tranHeartRoot.Find("red");
		recttranMiddle = tranHeartRoot.Find("middle").GetComponent<RectTransform>();
		recttranRight = tranHeartRoot.Find("right").GetComponent<RectTransform>();
		goHeartBreak = tranRoot.Find("break").gameObject;
		// Reads animationClips[0], so the break Animator needs at least one clip.
		fBreakAnimLen = goHeartBreak.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length;

		int nCount = tranRedRoot.childCount;
		lstRedHeart = new List<Transform>();
		for (int i = 0; i < nCount; i++) {
			// Hearts are found by the child names "1", "2" and so on, up to childCount; a name
			// that is missing adds null to the list.
			lstRedHeart.Add(tranRedRoot.Find((i + 1).ToString()));
		}
	}

	// Use this for initialization
	void Start() {
		
	}
	
	// Update is called once per frame
	void Update() {
		if (isCalculating) {
			// Example: with speed 2 and a 0.6 s frame, fTempTime reaches 1.2, so one day is taken
			// off and 0.2 is carried over.
			fTempTime += Time.deltaTime * speed;
			if (1.0f <= fTempTime) {
				int nDays = (int)fTempTime;
				fTempTime -= nDays;
				totalNumber -= nDays;
				// Clamps the count so it never goes below the target, then stops counting until
				// the next NotifyCalculate(true).
				if (totalNumber <= curTotalNumber) {
					totalNumber = curTotalNumber;
					isCalculating = false;
				}
				RefreshMonthAndDayText();
			}
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void OnInit(int nSceneID, int nChapterNum, bool isShowMenu = true) {
		curIndex = 0;
		isCalculating = false;
		chapterNumber = nChapterNum;
		// Example: 4 chapters at 36 days each start the countdown at 144 days.
		totalNumber = chapterNumber * intervalDay;
		tranRoot.gameObject.SetActive(isShowMenu);
		RefreshMonthAndDayText();
		if ( null != txtYear ) {
			// The year counts down as the scene ID rises: with totalYear 10, scene 2 shows 8.
			txtYear.text = (totalYear - nSceneID).ToString();
		}

		// Scene 3 starts with three hearts already shown; other scenes start with none. Either way
		// the heart bar is set to its width for three hearts or fewer.
		if (nSceneID == 3) {
			nAchieveTime = 3;
			for (int i = 0; i < lstRedHeart.Count; i++) {
				if (i < nAchieveTime) {
					lstRedHeart[i].localScale = Vector3.one;
				} else {
					lstRedHeart[i].localScale = new Vector3(0f, 0f, 1f);
				}
			}
			recttranMiddle.sizeDelta = new Vector2(120, 55);
			recttranRight.anchoredPosition = new Vector2(-210f, 322f);
		} else {
			nAchieveTime = 0;
			for (int i = 0; i < lstRedHeart.Count; i++) {
				lstRedHeart[i].localScale = Vector3.zero;
			}
			recttranMiddle.sizeDelta = new Vector2(120, 55);
			recttranRight.anchoredPosition = new Vector2(-210f, 322f);
		}
	}

	/// <summary>
	/// 通知开始计算
	/// </summary>
	public void NotifyCalculate(bool isEnable) {
		isCalculating = isEnable;
		if (isEnable) {
			// curIndex can run one past chapterNumber before the target falls to lastShowDay. The
			// target is measured from the total currently shown, so a call made before the
			// countdown finishes lands less than a full chapter below the previous target; from
			// 144, the first target is 108.
			if (curIndex <= chapterNumber) {
				curIndex++;
				curTotalNumber = totalNumber - intervalDay;
				curTotalNumber = curTotalNumber < lastShowDay ? lastShowDay : curTotalNumber;
			} else {
				curTotalNumber = lastShowDay;
			}
		}
	}

	/// <summary>
	/// 刷新月和日
	/// </summary>
	private void RefreshMonthAndDayText() {
		// With 30-day months, 65 days shows 2 months 5 days, and 60 shows 1 month 30 days. The
		// borrow needs nMonth above 1, so 30 days shows 1 month 0 days.
		int nMonth = totalNumber / oneMonthDayNumber;
		int nDay = totalNumber % oneMonthDayNumber;
		if ( nDay == 0 && 1 < nMonth ) {
			nDay = oneMonthDayNumber;
			nMonth--;
		}
		if (null != txtMonth) {
			txtMonth.text = nMonth.ToString();
		}
		if (null != txtDay) {
			txtDay.text = nDay.ToString();
		}
	}

	/// <summary>
	/// 展示红心
	/// </summary>
	public void ShowRedHeart() {
		// The next heart grows to 1.2 and its completion callback settles it at 1. Up to 3 hearts
		// share one bar width, and each of 4 to 6 widens the middle and moves the right cap; past
		// 6, the layout is left alone.
		if (nAchieveTime < lstRedHeart.Count) {
			lstRedHeart[nAchieveTime].DOScale(new Vector3(1.2f, 1.2f, 1.0f), 0.5f).SetEase(Ease.Linear).OnComplete(OnTweenScaleCompleteShow);
			// Raised before the tween ends, so OnTweenScaleCompleteShow finds this heart at
			// nAchieveTime - 1.
			nAchieveTime++;
			if ( 3 >= nAchieveTime ) {
				recttranMiddle.sizeDelta = new Vector2(120, 55);
				recttranRight.anchoredPosition = new Vector2(-210f, 322f);
			} else if ( 4 == nAchieveTime ) {
				recttranMiddle.sizeDelta = new Vector2(170, 55);
				recttranRight.anchoredPosition = new Vector2(-164f, 322f);
			} else if ( 5 == nAchieveTime ) {
				recttranMiddle.sizeDelta = new Vector2(210, 55);
				recttranRight.anchoredPosition = new Vector2(-120f, 322f);
			} else if ( 6 == nAchieveTime ) {
				recttranMiddle.sizeDelta = new Vector2(250, 55);
				recttranRight.anchoredPosition = new Vector2(-75f, 322f);
			}
		}
	}

	/// <summary>
	/// 隐藏红心
	/// </summary>
	public void HideRedHeart() {
		if ( 0 < nAchieveTime ) {
			// Lowered first, so it indexes the heart being removed; that heart pops to 1.2 and
			// then shrinks to zero in OnTweenScaleCompleteHide1.
			nAchieveTime--;
			goHeartBreak.SetActive(true);
			// The coroutine turns the break effect off after one clip length.
			StartCoroutine(WaitForHideHeartBreak());
			lstRedHeart[nAchieveTime].DOScale(new Vector3(1.2f, 1.2f, 1.0f), 0.5f).SetEase(Ease.Linear).OnComplete(OnTweenScaleCompleteHide1);
		}
	}

	/// <summary>
	/// 检查红心数量
	/// </summary>
	public bool CheckRedHeartNumber() {
		return 0 < nAchieveTime;
	}

	/// <summary>
	/// 缩放tween结束回调Show
	/// </summary>
	private void OnTweenScaleCompleteShow() {
		int nIndex = nAchieveTime - 1;
		// Returns early when the count has fallen to zero, or past the list, before the tween
		// finished.
		if ( 0 > nIndex || lstRedHeart.Count <= nIndex ) {
			return;
		}
		lstRedHeart[nIndex].DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.Linear);
	}

	/// <summary>
	/// 缩放tween结束回调Hide
	/// </summary>
	private void OnTweenScaleCompleteHide1() {
		// Treats nAchieveTime as this heart's index, which holds as long as no other show or hide
		// ran during the 0.5 s tween.
		if ( 0 > nAchieveTime || lstRedHeart.Count <= nAchieveTime ) {
			return;
		}
		lstRedHeart[nAchieveTime].DOScale(new Vector3(0f, 0f, 1f), 0.2f).SetEase(Ease.Linear).OnComplete(OnTweenScaleCompleteHide2);
	}
	/// <summary>
	/// 缩放tween结束回调Hide2
	/// </summary>
	private void OnTweenScaleCompleteHide2() {
		// Runs only after the shrink has finished, and only when no hearts are left; it then sets
		// up and shows the end UI.
		if (!CheckRedHeartNumber()) {
			UI_End.RefreshNextScene( GameScene.SceneType.Normal, "house", 4, true, false, "终究，我们之间还是产生了裂痕。" );
			UIManager.instance.ShowUI(EnumPopupUI.UI_End);
		}
	}

	/// <summary>
	/// 增加协程
	/// </summary>
	private IEnumerator WaitForHideHeartBreak() {
		yield return new WaitForSeconds(fBreakAnimLen);
		goHeartBreak.SetActive(false);
	}
}
