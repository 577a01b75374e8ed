/*
 * Runs a mini-game where several bars drift left on their own and the player clicks each bar to
 * push it back right. The player loses if any bar drifts into the die zone and wins once every bar
 * sits in the born zone in the same frame. OnInit reads the background, die and born widths and
 * builds one GrowAreaItem per areaSpeed entry. OnStart puts the bars back at their starting
 * positions and enables clicks. Update steps every bar and checks the end conditions each frame,
 * and the static isCanClick flag, shared by all bars, shuts off clicks once the game ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 禁止区域
/// </summary>
public class ProhibitArea : MiniGameBase
{
	/// <summary>
	/// 区域速度
	/// </summary>
	[Header("每个区域速度")]
	public List<float> areaSpeed = new List<float>();
	/// <summary>
	/// 减少宽度
	/// </summary>
	[Header("减少宽度")]
	public float redeuceWidth = 0;
	/// <summary>
	/// 死刑区域宽度
	/// </summary>
	private float fDieWidth = 0;
	/// <summary>
	/// 生命区域宽度
	/// </summary>
	private float fBornWidth = 0;
	/// <summary>
	/// 总宽度
	/// </summary>
	private float totalWidth = 0;
	/// <summary>
	/// 标记开始
	/// </summary>
	private bool isStart = false;
	/// <summary>
	/// 根节点
	/// </summary>
	private Transform tranRoot;
	/// <summary>
	/// 成长区域
	/// </summary>
	private List<GrowAreaItem> lstArea = null;

	void Update()
	{
		if(true == isEnd)
		{
			return;
		}

		if(false == isStart)
		{
			return;
		}

		if(null != lstArea)
		{
			bool isFinish = true;
			// Bars are stepped and checked in list order, so a loss on one bar returns before
			// later bars are stepped that frame.
			for(int i = 0; i < lstArea.Count; i++)
			{
				lstArea[i].OnUpdate();

				// Any single bar reaching the die zone ends the game as a loss, reported once.
				if(true == lstArea[i].CheckInDieArea(fDieWidth))
				{
					isEnd = true;

					ProhibitArea.GrowAreaItem.isCanClick = false;

					StartCoroutine(GameFinishFail());
					return;
				}

				// The win line is measured from the right: with a background 1000 wide and a born
				// area 150 wide, a bar counts once its x is 850 or more.
				if(false == lstArea[i].CheckInBornArea(totalWidth - fBornWidth))
				{
					isFinish = false;
				}
			}

			// If areaSpeed is empty nothing clears isFinish, so the game is won on the first frame
			// after OnStart.
			if(true == isFinish)
			{
				isEnd = true;

				ProhibitArea.GrowAreaItem.isCanClick = false;

				StartCoroutine(GameFinishSuccess());
			}
		}
	}

    public override void OnInit()
    {
        base.OnInit();
	
		tranRoot= transform;
		RectTransform rectBG = tranRoot.Find("bg").GetComponent<RectTransform>();
		RectTransform rectDieArea = tranRoot.Find("diearea").GetComponent<RectTransform>();
		RectTransform rectBornArea = tranRoot.Find("bornarea").GetComponent<RectTransform>();

		totalWidth = rectBG.sizeDelta.x;
		fDieWidth = rectDieArea.sizeDelta.x;
		fBornWidth = rectBornArea.sizeDelta.x;

		Transform tranGrow = tranRoot.Find("grow");
		lstArea = new List<GrowAreaItem>();
		for(int i = 0; i < areaSpeed.Count; i++)
		{
			// Children are looked up by one-based name, so areaSpeed entry 0 drives item1.
			Transform tranItem = tranGrow.Find("item" + (i + 1).ToString());
			GrowAreaItem areaItem = new GrowAreaItem(i, redeuceWidth, areaSpeed[i], tranItem);
			lstArea.Add(areaItem);
		}

		GrowAreaItem.isCanClick = true;
	}

	public override void OnStart()
	{
		base.OnStart();

		isEnd = false;

		GrowAreaItem.isCanClick = true;

		isStart = true;

		for(int i = 0; i < lstArea.Count; i++)
		{
			lstArea[i].Reset();
		}

		//显示
		if(null != tranRoot)
		{
			tranRoot.gameObject.SetActive(true);
		}
	}

	public override void OnDispose()
	{
		base.OnDispose();

		if(null != tranRoot)
		{
			tranRoot.gameObject.SetActive(false);
		}
	}

	private IEnumerator GameFinishSuccess()
	{
		yield return new WaitForSeconds(delayFinishTime);

		if (null != onGameover)
		{
			onGameover(true);
		}
	}
	
	private IEnumerator GameFinishFail()
	{
		yield return new WaitForSeconds(delayFinishTime);

		if (null != onGameover)
		{
			onGameover(false);
		}
	}
	
	/// <summary>
	/// 成长区域
	/// </summary>
	public class GrowAreaItem
	{
		/// <summary>
		/// 可以点击
		/// </summary>
		public static bool isCanClick = false;
		/// <summary>
		/// 层级ID
		/// </summary>
		private int id = 0;
		/// <summary>
		/// 减少的宽度
		/// </summary>
		private float reduceWidth = 0;
		/// <summary>
		/// 速度
		/// </summary>
		private float speed = 0;
		/// <summary>
		/// 动画时长
		/// </summary>
		private float fAnimTime = 0;
		/// <summary>
		/// 减少中剩余时间
		/// </summary>
		private float fReduceTime = 0;
		/// <summary>
		/// 是否减少
		/// </summary>
		private bool isReducing = false;
		/// <summary>
		/// 区域根节点
		/// </summary>
		private Transform root = null;
		/// <summary>
		/// 动画
		/// </summary>
		private Animator anim = null;
		/// <summary>
		/// 源坐标
		/// </summary>
		private Vector2 v2OriPos = Vector2.zero;
		/// <summary>
		/// 根节点组件
		/// </summary>
		private RectTransform rectRoot = null;

		public GrowAreaItem(int nID, float fReduceWidth, float fSpeed, Transform tranRoot)
		{
			id = nID;
			reduceWidth = fReduceWidth;
			speed = fSpeed;
			isReducing = false;
			fReduceTime = 0;

			root = tranRoot;

			anim = root.GetComponent<Animator>();

			// The pause after a click uses the length of the second clip in the bar's animator
			// controller, read once here.
			fAnimTime = anim.runtimeAnimatorController.animationClips[1].length;
		
			rectRoot = root.GetComponent<RectTransform>();

			v2OriPos = rectRoot.anchoredPosition;
			//点击按钮
			Transform tranBtn = root.Find("click");
			Button btnClick = tranBtn.GetComponent<Button>();
			btnClick.onClick.AddListener(OnClickBtn);
		}

		public void OnUpdate()
		{
			//如果在减少中则等待逻辑
			if(true == isReducing)
			{
				// While the click pause runs the bar does not drift; time left over past zero is
				// dropped rather than carried into drift.
				fReduceTime -= Time.deltaTime;
				if(0 >= fReduceTime)
				{
					fReduceTime = 0;
					isReducing = false;
				}

				return;
			}

			//常规逻辑
			Vector2 v2Pos = rectRoot.anchoredPosition;
			// Drift is speed units per second: at speed 50, a bar at x 300 reaches a die width of
			// 100 after 4 seconds without clicks.
			float fX = v2Pos.x - Time.deltaTime * speed;
			rectRoot.anchoredPosition = new Vector2(fX, v2Pos.y);
		}

		public void Reset()
		{
			rectRoot.anchoredPosition = v2OriPos;
		}

		public bool CheckInBornArea(float fBornPos)
		{
			return fBornPos <= rectRoot.anchoredPosition.x;
		}

		public bool CheckInDieArea(float fDiePos)
		{
			return rectRoot.anchoredPosition.x <= fDiePos;
		}

		private void OnClickBtn()
		{
			if(false == isCanClick)
			{
				return;
			}

			//播放动画
			anim.Play("g");

			//位置减少
			Vector2 v2Now = rectRoot.anchoredPosition;
			float fX = v2Now.x + reduceWidth;
			rectRoot.anchoredPosition = new Vector2(fX, v2Now.y);

			isReducing = true;

			// Pause time adds up, so two quick clicks on a 0.5 second clip hold the bar for about
			// a second from the first click.
			fReduceTime += fAnimTime;
		}
	}
}
