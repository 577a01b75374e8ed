/*
 * Plays a two-speaker dialogue from the static boyTalk and girlTalk lists, one line per background
 * click. Speakers alternate, starting with the one set by boyFirstTalk. The first line appears
 * automatically 2 seconds after Init, and each accepted click locks input for 3 seconds. When both
 * lists are used up, canCloseUI is set if it was false; if it was already true, the panel closes
 * after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Lineup : UIPanelBase
{
	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	/// <summary>
	/// Static, so its value outlives this panel: the first finished dialogue only sets it, and a
	/// later finish while it is set triggers the close.
	/// </summary>
	public static bool canCloseUI;
	public static bool boyFirstTalk;
	public static List<string> boyTalk;
	public static List<string> girlTalk;
	private Transform tranRoot;
	private Transform tranBoyTalk;
	private Transform tranGirlTalk;
	private Text txtBoy;
	private Text txtGirl;
	private int nBoyTalkCount;
	private int nGirlTalkCount;
	private bool isBoyTalkNow;
	private bool isChatFinish;
	private bool isCanClick;

	private void Init()
	{
		try
		{
			if (null == tranRoot)
			{
				tranRoot = base.transform;
			}
			if (null == tranRoot)
			{
				Debug.LogError("UI_Lineup init fail, the root is not found!");
			}
			else
			{
				// When both lists are empty, the chat counts as finished from the start, and the
				// automatic first click just hides both bubbles.
				if (boyTalk.Count <= nBoyTalkCount && girlTalk.Count <= nGirlTalkCount)
				{
					isChatFinish = true;
				}
				isCanClick = false;
				nBoyTalkCount = 0;
				nGirlTalkCount = 0;
				isBoyTalkNow = boyFirstTalk;
				tranBoyTalk = tranRoot.Find("boytalk");
				txtBoy = tranBoyTalk.Find("Text").GetComponent<Text>();
				tranGirlTalk = tranRoot.Find("girltalk");
				txtGirl = tranGirlTalk.Find("Text").GetComponent<Text>();
				tranRoot.Find("bg").GetComponent<Button>().onClick.AddListener(OnClickBg);
				StartCoroutine(WaitForShowChat());
				tranRoot.gameObject.SetActive(true);
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("Init exception: " + exception.ToString());
		}
	}

	private void OnClickBg()
	{
		if (!isCanClick)
		{
			return;
		}
		// The 3-second lock starts even when the click only hides the bubbles.
		StartCoroutine(WaitForEnableClick());
		if (isChatFinish)
		{
			tranBoyTalk.gameObject.SetActive(false);
			tranGirlTalk.gameObject.SetActive(false);
			return;
		}
		// Once one speaker's lines are used up, the other speaks on to the end of theirs.
		if (isBoyTalkNow ? boyTalk.Count <= nBoyTalkCount : girlTalk.Count <= nGirlTalkCount)
		{
			isBoyTalkNow = !isBoyTalkNow;
		}
		// Example with 3 boy lines, 1 girl line and boyFirstTalk true: the clicks give boy, girl,
		// boy, then boy again, because girl is used up, and the last click finishes the chat.
		if (isBoyTalkNow)
		{
			txtBoy.text = boyTalk[nBoyTalkCount];
			tranBoyTalk.gameObject.SetActive(true);
			tranGirlTalk.gameObject.SetActive(false);
			nBoyTalkCount++;
			isBoyTalkNow = false;
			CheckTalkFinish();
			return;
		}
		txtGirl.text = girlTalk[nGirlTalkCount];
		tranGirlTalk.gameObject.SetActive(true);
		tranBoyTalk.gameObject.SetActive(false);
		nGirlTalkCount++;
		isBoyTalkNow = true;
		CheckTalkFinish();
	}

	private void CheckTalkFinish()
	{
		if (boyTalk.Count > nBoyTalkCount || girlTalk.Count > nGirlTalkCount)
		{
			return;
		}
		isChatFinish = true;
		if (!canCloseUI)
		{
			canCloseUI = true;
		}
		else
		{
			StartCoroutine(WaitForClose());
		}
	}

	private IEnumerator WaitForShowChat()
	{
		yield return new WaitForSeconds(2f);
		isCanClick = true;
		// The automatic first line goes through the same isCanClick gate, so it also starts the
		// 3-second lock.
		OnClickBg();
	}

	private IEnumerator WaitForEnableClick()
	{
		isCanClick = false;
		yield return new WaitForSeconds(3f);
		isCanClick = true;
	}

	private IEnumerator WaitForClose()
	{
		yield return new WaitForSeconds(finishStayTime);
		Close();
	}

	private void Start()
	{
		uiName = "LineupPopup";
		Show();
	}

	public override void Show()
	{
		base.Show();
		Init();
	}

	public override void Close()
	{
		base.Close();
		if (null != tranRoot)
		{
			UnityEngine.Object.Destroy(tranRoot.gameObject, 0.1f);
		}
	}
}
