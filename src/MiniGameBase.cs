/*
 * Base class for mini-games: OnInit clears isEnd, subclasses override the lifecycle hooks, and
 * RegisterGameover stores one result callback, replacing any earlier one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameBase: MonoBehaviour
{
	protected static readonly float delayFinishTime = 1f;
	protected Action<bool> onGameover;
	protected bool isEnd;

	public virtual void OnInit()
	{
		isEnd = false;
	}

	public virtual void OnStart()
	{

	}

	public virtual void OnDispose()
	{

	}

	public void RegisterGameover(Action<bool> callback)
	{
		onGameover = callback;
	}
}
