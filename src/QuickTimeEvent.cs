/*
 * Runs a timing game where a handle sweeps back and forth across a slider and the player clicks
 * the background to stop it over target areas, winning once every area is lit at the same moment.
 * Each AreaItem holds its own hit state and lets it lapse after hitCD seconds. A queue in this
 * class keeps the order in which areas were hit, so a miss clears the oldest one still lit. Update
 * moves the handle, counts down perfectTime and ages the hit states, and does none of these once
 * isEnd is set. The win is reported as a full success only if perfectTime has not run out.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 快速反应
/// </summary>
public class QuickTimeEvent : MiniGameBase
{
	/// <summary>
	/// 区域击中有效时间
	/// </summary>
	[Header("区域击中有效时间")]
	public float hitCD = 0;
	/// <summary>
	/// 滑块移动时间
	/// </summary>
	[Header("滑块移动时间")]
	public float roundTime = 0;
	/// <summary>
	/// 未命中时特效时间
	/// </summary>
	[Header("未命中时特效时长")]
	public float missEffectLenght = 0;
	/// <summary>
	/// 完美时间
	/// </summary>
	[Header("完美过关时间")]
	public float perfectTime = 0;
	/// <summary>
	/// 区域组
	/// </summary>
	[Header("有效区域")]
	public List<Transform> areaGroup = new List<Transform>();
	/// <summary>
	/// 倒计时显示
	/// </summary>
	[Header("倒计时显示")]
	public Text leftTimeTips;

    public GameObject perfectIcon = null;

	// 每轮累加时间
	private float fTempTime = 0;
	// 滑块宽度
	private float sliderWidth = 0;
	// 右移标志
	private bool isMovingToRight = false;
	// 击中区域
	private Queue<int> hitArea;
	/// <summary>
	/// 根节点
	/// </summary>
	private Transform tranRoot = null;
	/// <summary>
	/// Miss特效
	/// </summary>
	private Transform tranMissEffect = null;

	/// <summary>
	/// 滑块组件
	/// </summary>
	private RectTransform rectTranHandle = null;

	/// <summary>
	/// 区域管理
	/// </summary>
	private List<AreaItem> lstArea = null;

	void Update()
	{
		if(true == isEnd)
		{
			return;
		}

		UpdateHandle();

		UpdatePerfectTime();

		UpdateAreaCD();
	}

	public override void OnInit()
	{
		base.OnInit();

		tranRoot = transform;
		RectTransform rectSlider = tranRoot.Find("slider").GetComponent<RectTransform>();
		sliderWidth = rectSlider.sizeDelta.x;

		Transform tranHandle = tranRoot.Find("slider/handle");
		tranMissEffect = tranRoot.Find("slider/miss");
		rectTranHandle = tranHandle.GetComponent<RectTransform>();

		lstArea = new List<AreaItem>();
		for(int i = 0; i < areaGroup.Count; i++)
		{
			AreaItem area = new AreaItem(areaGroup[i], i, hitCD);
			lstArea.Add(area);
		}

		//点击事件在背景上
		GameObject goBG = tranRoot.Find("bg").gameObject;
		UIEventListener.GetListener(goBG).onPointerClick += OnClickBackground;

		fTempTime = 0;
		isMovingToRight = true;

		hitArea = new Queue<int>();
	}

	public override void OnStart()
	{
		base.OnStart();

		if(null != tranRoot)
		{
			tranRoot.gameObject.SetActive(true);
		}
	}

	public override void OnDispose()
	{
		base.OnDispose();

		if(null != lstArea)
		{
			lstArea.Clear();
			lstArea = null;
		}

		if(null != areaGroup)
		{
			areaGroup.Clear();
			areaGroup = null;
		}

		if(null != tranRoot)
		{
			tranRoot.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 处理滑块逻辑
	/// </summary>
	private void UpdateHandle()
	{
		if(null == rectTranHandle)
		{
			return;
		}

		//当前滑块位置
		fTempTime += Time.deltaTime;
		float fX = 0;
		if(fTempTime <= roundTime) //单轮时间内
		{
			// One sweep covers the full slider width in roundTime seconds: with width 400 and
			// roundTime 2, at 0.5 seconds fX is 100 and a rightward handle sits at -200 + 100 =
			// -100.
			fX = sliderWidth * fTempTime / roundTime;
		}
		else //换轮
		{
			// On the frame a sweep ends, fX stays 0, so the handle sits at the edge it just
			// reached and starts back from there; the overshoot is kept in fTempTime for the next
			// sweep.
			isMovingToRight = !isMovingToRight;
			fTempTime -= roundTime;
		}

		if (isMovingToRight) //右移
		{
			rectTranHandle.anchoredPosition = new Vector2(-sliderWidth * 0.5f + fX, rectTranHandle.anchoredPosition.y);
		}
		else //左移
		{
			rectTranHandle.anchoredPosition = new Vector2(sliderWidth * 0.5f - fX, rectTranHandle.anchoredPosition.y);
		}
	}

	/// <summary>
	/// 更新完美时间
	/// </summary>
	private void UpdatePerfectTime()
	{
		// perfectTime is itself the remaining time and is counted down in place. Once it goes
		// negative this returns early. Without a text field it never counts down, so a
		// non-negative starting value keeps the result a full success.
		if(0 > perfectTime || null == leftTimeTips)
		{
			return;
		}

		perfectTime -= Time.deltaTime;

		float fTime = 0 <= perfectTime ? perfectTime : 0;

		leftTimeTips.text = fTime.ToString("f1");
		
		// The clamped value reaches 0 on the frame the countdown runs out, which plays the text's
		// tween forward.
		if (fTime == 0) //超时显示
		{
			DOTweenAnimation tweenAnim = leftTimeTips.GetComponent<DOTweenAnimation>();
			tweenAnim.DOPlayForward();
		}
	}

	/// <summary>
	/// 区域cd逻辑
	/// </summary>
	private void UpdateAreaCD()
	{
		if(null == lstArea)
		{
			return;
		}

		for(int i = 0; i < lstArea.Count; i++)
		{
			lstArea[i].OnUpdate();
		}
	}

	/// <summary>
	/// 点击背景
	/// </summary>
	private void OnClickBackground(GameObject go)
	{
		if(true == isEnd)
		{
			return;
		}

		CheckHitArea();
	}

	/// <summary>
	/// 检查击中区域
	/// </summary>
	private void CheckHitArea()
	{
		if(null == lstArea)
		{
			return;
		}
		
		if(null == rectTranHandle)
		{
			return;
		}

		// Hits that expired through their cooldown leave the queue, so a miss cancels a hit still
		// shown and an area hit again is queued again.
		int nQueueCount = hitArea.Count;
		for(int i = 0; i < nQueueCount; i++)
		{
			int id = hitArea.Dequeue();
			if(true == lstArea[id].IsInHitStatus())
			{
				hitArea.Enqueue(id);
			}
		}

		//检查击中
		float fX = rectTranHandle.anchoredPosition.x;
		bool isHit = false;
		for(int i = 0; i < lstArea.Count; i++)
		{
			if (lstArea[i].CheckHit(fX))
			{
				isHit = true;
				// An area already queued keeps its earlier place, so the queue still reflects
				// first-hit order.
				if (!hitArea.Contains(i))
				{
					hitArea.Enqueue(i);
				}
			}
		}

		if (isHit)
		{
			AudioManager.Instance.PlayUISound(AudioConfig.qteRight, 0.5f);
		}
		else
		{
			AudioManager.Instance.PlayUISound(AudioConfig.qteWrong, 0.5f);

			StartCoroutine(ShowHitMissEffect());

			// A miss clears only one area: the one hit first among those still lit.
			if (0 < hitArea.Count)
			{
				int id = hitArea.Dequeue();
				lstArea[id].DisableHitStatus();
			}
		}

		//检查成功
		bool isSuccess = true;
		// Success needs every area lit at once; with no areas at all, the first click wins.
		for(int i = 0; i < lstArea.Count; i++)
		{
			if(false == lstArea[i].IsInHitStatus())
			{
				isSuccess = false;
			}
		}

		if(true == isSuccess)
		{
			isEnd = true;

            if (null != perfectIcon)
            {
                perfectIcon.SetActive((0 <= perfectTime));
            }

            StartCoroutine(GameFinish());
		}
	}

    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <returns></returns>
    private IEnumerator GameFinish()
    {
        yield return new WaitForSeconds(delayFinishTime);

        if (null != onGameover)
        {
            // A win after the countdown has gone below zero is reported as false.
            onGameover(0 <= perfectTime);
        }
    }

	/// <summary>
	/// 显示击中错误的特效
	/// </summary>
	private IEnumerator ShowHitMissEffect()
	{
		if(null != tranMissEffect)
		{
			tranMissEffect.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(missEffectLenght);

		if(null != tranMissEffect)
		{
			tranMissEffect.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 区域管理节点
	/// </summary>
	public class AreaItem
	{
		/// <summary>
		/// 层级ID
		/// </summary>
		private int id;
		/// <summary>
		/// 击中标志
		/// </summary>
		private bool isHit;
		/// <summary>
		/// 之前开始坐标
		/// </summary>
		private float fLeftArea;
		/// <summary>
		/// 之前宽度
		/// </summary>
		private float fWidthArea;
		/// <summary>
		/// 是否有完美状态
		/// </summary>
		private bool enablePerfect;
		/// <summary>
		/// 完美是否击中
		/// </summary>
		private bool isHitPerfect;
		/// <summary>
		/// 完美区开始的x轴
		/// </summary>
		private float fLeftPerfect;
		/// <summary>
		/// 完美区宽度
		/// </summary>
		private float fWidthPerfect;
		/// <summary>
		/// 击中结果保持时长
		/// </summary>
		private float fHitCD;
		/// <summary>
		/// 缓存时间
		/// </summary>
		private float fTmpTime;
		/// <summary>
		/// 根节点
		/// </summary>
		private Transform root;
		/// <summary>
		/// 击中有效显示
		/// </summary>
		private Transform hitArea = null;
		/// <summary>
		/// 完美区显示
		/// </summary>
		private Transform perfect = null;
		/// <summary>
		/// 完美区击中显示
		/// </summary>
		private Transform perfectHitArea = null;

		public AreaItem(Transform tranRoot, int nID, float fCD)
		{
			if(null == tranRoot)
			{
				return;
			}

			id = nID;

			fHitCD = fCD;

			isHit = false;

			isHitPerfect = false;

			fTmpTime = 0;

			root = tranRoot;

			hitArea = root.Find("areahit");

			perfect = root.Find("perfect");

			perfectHitArea = root.Find("perfecthit");

			RectTransform rectTranArea = root.GetComponent<RectTransform>();
			fWidthArea = rectTranArea.sizeDelta.x;
			// For an area at x 50 with width 100, the hit range is 0 to 100.
			fLeftArea = rectTranArea.anchoredPosition.x - fWidthArea * 0.5f;

			if (null != perfect)
			{
				// The perfect zone only takes part if its child is active when the area is built.
				enablePerfect = perfect.gameObject.activeSelf;

				RectTransform rectPerfect = perfect.GetComponent<RectTransform>();
				fWidthPerfect = rectPerfect.sizeDelta.x;
				// The perfect child's x is relative to the area, so with the area at 50 and the
				// child at 20 with width 20, the perfect range is 60 to 80.
				fLeftPerfect = rectTranArea.anchoredPosition.x + rectPerfect.anchoredPosition.x - fWidthPerfect * 0.5f;
			}
			else
			{
				enablePerfect = false;
				fLeftPerfect = 0;
				fWidthPerfect = 0;
			}
		}

		/// <summary>
		/// 检查击中
		/// </summary>
		public bool CheckHit(float fPos)
		{
			bool isAnyHit = false;
			//当前区域上
			if(fLeftArea <= fPos && fPos <= fLeftArea + fWidthArea)
			{
				isHit = true;

				fTmpTime = 0;

				isAnyHit = true;

				//显示击中状态
				if(null != hitArea)
				{
					hitArea.gameObject.SetActive(true);
				}
				// A normal hit hides the perfect marker, but enablePerfect was cached at
				// construction, so the perfect zone is still tested below.
				if(null != perfect)
				{
					perfect.gameObject.SetActive(false);
				}
			}

			//检查完美区域
			if(true == enablePerfect)
			{
				if(fLeftPerfect <= fPos && fPos <= fLeftPerfect + fWidthPerfect)
				{
					isHitPerfect = true;

					fTmpTime = 0;

					isAnyHit = true;

					if(null != perfectHitArea)
					{
						perfectHitArea.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				isHitPerfect = false;
			}

			// A click lights the area through either zone, so a position in the perfect range
			// counts even if it lies outside the area range.
			return isAnyHit;
		}

		/// <summary>
		/// 是在击中状态中
		/// </summary>
		public bool IsInHitStatus()
		{
			return true == isHit || true == isHitPerfect;
		}

		/// <summary>
		/// 重置击中状态
		/// </summary>
		public void DisableHitStatus()
		{
			// Clearing the timer means a later hit starts a full hitCD again; the perfect marker
			// is shown again only for areas that have one enabled.
			fTmpTime = 0;

			isHit = false;

			isHitPerfect = false;

			if(null != hitArea)
			{
				hitArea.gameObject.SetActive(false);
			}
			if(true == enablePerfect)
			{
				if(null != perfectHitArea)
				{
					perfectHitArea.gameObject.SetActive(false);
				}

				if(null != perfect)
				{
					perfect.gameObject.SetActive(true);
				}
			}
		}

		public void OnUpdate()
		{
			if(true == isHit || true == isHitPerfect)
			{
				// Every new hit resets fTmpTime in CheckHit, so hitting a lit area again extends
				// how long it stays lit.
				fTmpTime += Time.deltaTime;

				//恢复击中状态
				if(fHitCD <= fTmpTime)
				{
					//重置击中状态
					DisableHitStatus();
				}
			}
		}
	}
}
