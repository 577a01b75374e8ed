/*
 * Runs a film-date popup as a state machine held in status. A start click launches the optional
 * minigame, and its game-over callback reveals the film title. Clicking the title plays the film,
 * and from there Update advances the timed phases. fTempTime serves as one timer shared by every
 * phase and is reset at each transition. Tween completions on the black and white masks, the boy's
 * star click and a coroutine move the flow on where no timer does, and at the end the panel either
 * closes or hands over to the end popup. Show must run first, because Init resolves every node and
 * animation length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_FilmWithGirl : UIPanelBase
{
	// *运行流程
	//开始电影 -> 播放动画  -> 女生提问 -> 玩家给分  -> 女生回应 -> 女生开心  -> 蝴蝶翅膀

	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("评价星星最大数")]
	public int starNumber;
	[Header("延迟显示女孩评分提问时间")]
	public float delayShowGirlStar;
	[Header("延迟显示男孩评分提问时间")]
	public float delayShowBoyStar;
	[Header("延迟显示女孩评分时间")]
	public float delayShowGirlScore;
	[Header("延迟显示开心时间")]
	public float delayShowSmile;
	[Header("显示开心时间")]
	public float showSmile;
	[Header("小游戏")]
	public MiniGameBase minigame;

	public enum WatchFilmStatus
	{
		Start,			// 初始
		MiniGame,		// 小游戏阶段
		Playing,		// 播放电影
		BlackMask,		// 黑幕渐渐弱
		GirlAskScore,	// 女生
		BoyGiveScore,	// 男生
		GirlGiveScore,	// 女生表白
		Smile,			// 女生开心
		WhiteMask,		// 白幕渐现
		Butterfly,		// 蝴蝶出现
		Finish,			// 结束
	}
	/// <summary>
	/// Every handler returns early unless status is the phase it expects, so repeated clicks or
	/// late tween callbacks do nothing.
	/// </summary>
	private WatchFilmStatus status;		// 当前阶段

	private float fFilmPlayLength;		// 电影内容长度
	private float fButterflyLength;		// 蝴蝶出现长度
	/// <summary>
	/// Shared by all timed phases in Update; each transition resets it to 0 so the next phase is
	/// timed from zero.
	/// </summary>
	private float fTempTime;			// 计时
	/// <summary>
	/// -1 means no star given yet; otherwise it holds the zero-based index of the clicked star,
	/// e.g. clicking the third star stores 2.
	/// </summary>
	private int score;					// 评价分数


	private Transform tranRoot;			// UI根节点
	private Transform tranFilmStart;	// 电影开始
	private Transform tranFilmName;		// 电影名
	private Transform tranFilmPlaying;	// 电影拉开动画
	private Transform tranBlackMask;	// 黑色遮罩动画
	private Transform tranFilmScore;	// 电影评价
	private Transform tranGirlScore;	// 女生给星星
	private Transform tranBoyScore;		// 男生给星星
	private List<Transform> lstGirlScoreStar;		// 女生显示星星
	private List<FilmButton> lstBoyScore;			// 男生给星星按钮
	private List<Transform> lstBoyScoreStar;		// 男生显示星星
	private Transform tranSmile;		// 开心
	private Transform tranButterfly;	// 蝴蝶动画
	private Transform tranWhiteMask;	// 白色遮罩动画
	private Animator animButterfly;		// 蝴蝶动画

	/// <summary>
	/// Binds a Button to a fixed star index captured at construction, so one handler can serve
	/// every star button and still know which star was pressed.
	/// </summary>
	public class FilmButton
	{
		private Button button;
		private System.Action<int> onClick;
		private int id;

		public FilmButton(int index, Button btn, System.Action<int> callback )
		{
			id = index;
			button = btn;
			onClick = callback;
			button.onClick.AddListener(OnButtonClick);
		}

		private void OnButtonClick()
		{
			if (null != onClick)
			{
				onClick(id);
			}
		}
	}

	private void Start()
	{
		uiName = "FilmWithGirlPopup";
		Show();
	}

	/// <summary>
	/// Only Playing, GirlAskScore, GirlGiveScore, Smile and Butterfly are timed here; Start,
	/// MiniGame, BlackMask, BoyGiveScore and WhiteMask wait on clicks, callbacks or tweens, and
	/// Finish does nothing.
	/// </summary>
	private void Update()
	{
		if (status == WatchFilmStatus.Playing)
		{
			fTempTime += Time.deltaTime;
			// fFilmPlayLength is the length of the film animator's first clip, read in Init; the
			// BlackMask phase is left only through OnBlackMaskShowComplete.
			if (fFilmPlayLength <= fTempTime)
			{
				fTempTime = 0;
				status = WatchFilmStatus.BlackMask;
				if (null != tranFilmPlaying)
				{
					tranFilmPlaying.gameObject.SetActive(false);
				}
				if (null != tranBlackMask)
				{
					tranBlackMask.gameObject.SetActive(true);
				}
			}
		}
		else if (status == WatchFilmStatus.GirlAskScore)
		{
			fTempTime += Time.deltaTime;
			if (delayShowGirlStar <= fTempTime)
			{
				fTempTime = 0;
				status = WatchFilmStatus.BoyGiveScore;
				if (null != tranBoyScore)
				{
					tranBoyScore.gameObject.SetActive(true);
				}
			}
		}
		else if (status == WatchFilmStatus.GirlGiveScore)
		{
			fTempTime += Time.deltaTime;
			if (delayShowSmile <= fTempTime)
			{
				fTempTime = 0;
				// 女生开心
				status = WatchFilmStatus.Smile;
				SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.showBubble);
				if (null != tranSmile)
				{
					tranSmile.gameObject.SetActive(true);
				}
			}
		}
		else if (status == WatchFilmStatus.Smile)
		{
			fTempTime += Time.deltaTime;
			if (showSmile <= fTempTime)
			{
				fTempTime = 0;
				// WhiteMask is left only through OnWhiteMaskShowComplete; the butterfly object is
				// activated now, but its Animator is enabled only in that callback.
				status = WatchFilmStatus.WhiteMask;
				if (null != tranWhiteMask)
				{
					tranWhiteMask.gameObject.SetActive(true);
				}
				if (null != tranButterfly)
				{
					tranButterfly.gameObject.SetActive(true);
				}
			}
		}
		else if (status == WatchFilmStatus.Butterfly)
		{
			fTempTime += Time.deltaTime;
			if (fButterflyLength <= fTempTime)
			{
				fTempTime = 0;
				status = WatchFilmStatus.Finish;

				// If the red-heart check passes, the panel closes after finishStayTime; otherwise
				// the end popup is set up with the level3 target and shown, and this panel is not
				// closed here.
				if (HorizontalSceneManager.instance.CheckRedHeartNumber())
				{
					StartCoroutine(WaitForClose());
				}
				else
				{
					UI_End.RefreshNextScene(GameScene.SceneType.Horizontal, "level3", 3, true, false, "错过了太多的机会，缘分还是不够~");
					UIManager.instance.ShowUI(EnumPopupUI.UI_End);
				}
			}
		}
	}

	public override void Show()
	{
		base.Show();
		Init();
	}

	/// <summary>
	/// Lists are cleared and nulled, and the root, which is this GameObject, is destroyed after 0.1
	/// seconds rather than at once.
	/// </summary>
	public override void Close()
	{
		base.Close();

		if (null != lstGirlScoreStar)
		{
			lstGirlScoreStar.Clear();
			lstGirlScoreStar = null;
		}
		if (null != lstBoyScore)
		{
			lstBoyScore.Clear();
			lstBoyScore = null;
		}
		if (null != lstBoyScoreStar)
		{
			lstBoyScoreStar.Clear();
			lstBoyScoreStar = null;
		}

		if (null != tranRoot)
		{
			Destroy(tranRoot.gameObject, 0.1f);
		}
	}

	/// <summary>
	/// Looks up children by fixed names under the root; a missing node or component throws, which
	/// is caught and logged, so fields after the failing lookup stay unassigned.
	/// </summary>
	private void Init()
	{
		try
		{
			if (null == tranRoot)
			{
				tranRoot = transform;
			}
			if (null == tranRoot)
			{
				Debug.LogError("UI_FilmWithGirl init fail, the root is not found!");
				return;
			}

			status = WatchFilmStatus.Start;
			// OnClickBoyScore accepts a click only while score is still -1.
			score = -1;

			tranFilmStart = tranRoot.Find("filmstart");
			tranFilmName = tranRoot.Find("filmname");
			tranFilmPlaying = tranRoot.Find("filmplaying");
			tranBlackMask = tranRoot.Find("blackmask");
			tranFilmScore = tranRoot.Find("scorebg");
			tranGirlScore = tranFilmScore.Find("girlscore");
			tranBoyScore = tranFilmScore.Find("boyscore");
			tranSmile = tranFilmScore.Find("smile");
			tranButterfly = tranFilmScore.Find("butterfly");
			tranWhiteMask = tranFilmScore.Find("mask");

			lstGirlScoreStar = new List<Transform>();
			lstBoyScoreStar = new List<Transform>();
			lstBoyScore = new List<FilmButton>();
			// Builds three lists indexed by star from children named star1..starN; with starNumber
			// 5, index 0 maps to "star1" and "star1/Image", and button i reports the zero-based
			// index i.
			for (int i = 0; i < starNumber; ++i)
			{
				Transform tranGirl = tranGirlScore.Find("star" + (i + 1).ToString());
				lstGirlScoreStar.Add(tranGirl);
				Transform tranBoy = tranBoyScore.Find("star" + (i + 1).ToString() + "/" + "Image");
				lstBoyScoreStar.Add(tranBoy);
				Button btn = tranBoyScore.Find("star" + (i + 1).ToString()).GetComponent<Button>();
				FilmButton filmBtn = new FilmButton(i, btn, OnClickBoyScore);
				lstBoyScore.Add(filmBtn);
			}

			UIEventListener.GetListener(tranFilmStart.gameObject).onPointerClick += OnClickFilmStart;
			UIEventListener.GetListener(tranFilmName.gameObject).onPointerClick += OnClickFilmName;

			var animator = tranFilmPlaying.GetComponent<Animator>();
			// Only the first clip of each controller sets the phase duration.
			fFilmPlayLength = animator.runtimeAnimatorController.animationClips[0].length;

			animButterfly = tranButterfly.GetComponent<Animator>();
			fButterflyLength = animButterfly.runtimeAnimatorController.animationClips[0].length;

			var tweenBlackMask = tranBlackMask.GetComponent<DOTweenAnimation>();
			// These completions drive BlackMask to GirlAskScore and WhiteMask to Butterfly.
			tweenBlackMask.hasOnComplete = true;
			tweenBlackMask.onComplete.AddListener(OnBlackMaskShowComplete);
			var tweenWhiteMask = tranWhiteMask.GetComponent<DOTweenAnimation>();
			tweenWhiteMask.hasOnComplete = true;
			tweenWhiteMask.onComplete.AddListener(OnWhiteMaskShowComplete);

			// Without a minigame, a start click still moves status to MiniGame, but nothing calls
			// OnMiniGameover, so the flow stays there.
			if (null != minigame)
			{
				minigame.OnInit();
				minigame.RegisterGameover(OnMiniGameover);
			}

			tranRoot.gameObject.SetActive(true);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Init exception: " + ex.ToString());
		}
	}

	private void OnClickFilmStart(GameObject go)
	{
		if (status != WatchFilmStatus.Start)
		{
			return;
		}
		status = WatchFilmStatus.MiniGame;

		if (null != minigame)
		{
			minigame.OnStart();
		}
	}

	/// <summary>
	/// On success or failure alike, the minigame is disposed and the film title shown. Only success
	/// adds a heart, and both analytics calls record the outcome as "True" or "False".
	/// </summary>
	private void OnMiniGameover(bool isSuccess)
	{
		if (status != WatchFilmStatus.MiniGame)
		{
			return;
		}

		if (null != minigame)
		{
			minigame.OnDispose();
		}

		if (null != tranFilmStart)
		{
			tranFilmStart.gameObject.SetActive(false);
		}
		if (null != tranFilmName)
		{
			tranFilmName.gameObject.SetActive(true);
		}

		// 统计红心
		if (isSuccess)
		{
			HorizontalSceneManager.instance.RefreshMenuHeart(true);
		}

		SolvoRioManager.AddRedHeartEvent("film", isSuccess.ToString());
		UMengSDKManager.AddRedHeartEvent("film", isSuccess.ToString());
	}

	private void OnClickFilmName(GameObject go)
	{
		// Unlike the other handlers, this one has no status check and switches to Playing on every
		// click on the title.
		status = WatchFilmStatus.Playing;
		if (null != tranFilmName)
		{
			tranFilmName.gameObject.SetActive(false);
		}
		if (null != tranFilmPlaying)
		{
			tranFilmPlaying.gameObject.SetActive(true);
		}
	}

	private void OnClickBoyScore(int index)
	{
		// The click must have an index in range, no earlier score and the BoyGiveScore phase. It
		// then lights stars 0..index, so index 3 lights four stars.
		if (0 > index || index >= starNumber)
		{
			return;
		}
		// 如果已经评论过则被忽略
		if (score != -1)
		{
			return;
		}
		if (status != WatchFilmStatus.BoyGiveScore)
		{
			return;
		}

		score = index;

		for (int i = 0; i <= index; ++i)
		{
			lstBoyScoreStar[i].gameObject.SetActive(true);
		}

		// Status stays BoyGiveScore during this wait, which Update does not time; the coroutine
		// switches to GirlGiveScore after delayShowGirlScore.
		StartCoroutine(WaitForShowGirlStar());
		
	}

	// 女生给分
	private void ShowGirlStar()
	{
		// The girl lights as many stars as the boy gave, 0..score.
		if (0 > score || score >= starNumber)
		{
			return;
		}
		if (status != WatchFilmStatus.GirlGiveScore)
		{
			return;
		}

		for (int i = 0; i <= score; ++i)
		{
			lstGirlScoreStar[i].gameObject.SetActive(true);
		}
	}

	private IEnumerator WaitForShowGirlStar()
	{
		yield return new WaitForSeconds(delayShowGirlScore);
		status = WatchFilmStatus.GirlGiveScore;
		ShowGirlStar();
	}
	// 黑幕渐弱
	private void OnBlackMaskShowComplete()
	{
		// The black mask is hidden and the score background and the girl's question are shown.
		// Update then waits delayShowGirlStar before showing the boy's stars.
		if (status != WatchFilmStatus.BlackMask)
		{
			return;
		}
		status = WatchFilmStatus.GirlAskScore;

		if (null != tranBlackMask)
		{
			tranBlackMask.gameObject.SetActive(false);
		}
		if (null != tranFilmScore)
		{
			tranFilmScore.gameObject.SetActive(true);
		}
		if (null != tranGirlScore)
		{
			tranGirlScore.gameObject.SetActive(true);
		}
	}

	// 白幕渐现
	private void OnWhiteMaskShowComplete()
	{
		if (status != WatchFilmStatus.WhiteMask)
		{
			return;
		}
		status = WatchFilmStatus.Butterfly;
		if (null != tranWhiteMask)
		{
			tranWhiteMask.gameObject.SetActive(false);
		}
		if (null != animButterfly)
		{
			// Enabling the Animator starts the butterfly, and the Butterfly branch in Update times
			// its first clip.
			animButterfly.enabled = true;
		}
	}

	private IEnumerator WaitForClose()
	{
		// Runs only on the path where the red-heart check passes.
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}
}
