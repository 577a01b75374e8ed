/*
 * Wraps an inspector-assigned MiniGameBase. Init calls its OnInit and registers OnGameOver; the
 * start button calls OnStart and hides itself; the restart panel's button hides that panel and
 * calls OnStart again. On success the chat button appears and becomes clickable after 3 seconds.
 * Clicking it swaps the girl bubble for the boy bubble and closes after finishStayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LineupGame : UIPanelBase
{
	[Header("关卡结束延迟关闭UI的时间")]
	public float finishStayTime;
	[Header("小游戏")]
	public MiniGameBase minigame;
	private Transform tranRoot;
	private Transform tranFail;
	private Button btnStart;
	private Button btnChat;
	private Transform tranBoyTalk;
	private Transform tranGirlTalk;
	/// <summary>
	/// False until WaitForEnableClick completes, so chat clicks made before a win, or within 3
	/// seconds of it, are ignored.
	/// </summary>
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
				Debug.LogError("UI_LineupGame init fail, the root is not found!");
			}
			else
			{
				btnChat = tranRoot.Find("chat").GetComponent<Button>();
				btnChat.onClick.AddListener(OnClickChat);
				btnStart = tranRoot.Find("btn").GetComponent<Button>();
				btnStart.onClick.AddListener(OnClickBtnStart);
				tranFail = tranRoot.Find("restart");
				tranFail.Find("btn").GetComponent<Button>().onClick.AddListener(OnClickBtn);
				tranBoyTalk = tranRoot.Find("chat/boytalk");
				tranGirlTalk = tranRoot.Find("chat/girltalk");
				if (null != minigame)
				{
					minigame.OnInit();
					minigame.RegisterGameover(OnGameOver);
				}
				tranRoot.gameObject.SetActive(true);
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("Init exception: " + exception.ToString());
		}
	}

	private void OnClickChat()
	{
		if (!isCanClick)
		{
			return;
		}
		tranGirlTalk.gameObject.SetActive(false);
		tranBoyTalk.gameObject.SetActive(true);
		// Each accepted click starts its own close delay; Close returns early once isClosed is
		// set.
		StartCoroutine(WaitForClose());
	}

	private void OnClickBtnStart()
	{
		if (null != minigame)
		{
			minigame.OnStart();
		}
		btnStart.gameObject.SetActive(false);
	}

	private void OnClickBtn()
	{
		tranFail.gameObject.SetActive(false);
		if (null != minigame)
		{
			minigame.OnStart();
		}
	}

	private void OnGameOver(bool isSuccess)
	{
		if (isSuccess)
		{
			btnChat.gameObject.SetActive(true);
			StartCoroutine(WaitForEnableClick());
		}
		else
		{
			// After a loss, the restart panel's button is the only route back into the game.
			tranFail.gameObject.SetActive(true);
		}
		if (null != minigame)
		{
			// OnDispose runs after every game over, won or lost; a restart then calls OnStart
			// without another OnInit.
			minigame.OnDispose();
		}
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
		uiName = "LineupGamePopup";
		Show();
	}

	public override void Show()
	{
		base.Show();
		Init();
	}

	public override void Close()
	{
		if (isClosed)
		{
			return;
		}
		base.Close();
		if (null != tranRoot)
		{
			UnityEngine.Object.Destroy(tranRoot.gameObject, 0.1f);
		}
	}
}
