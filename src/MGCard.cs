/*
 * A card button that shows either its face or its back, plus one border for each flag set in
 * cardType, and on every click passes its cardType to the callback given to OnInit. OnInit must
 * run first, because it finds the child objects, wires the button and shows the face.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MGCard: MonoBehaviour
{
	/// <summary>
	/// Each value is a single bit, so one card can carry several types at once.
	/// </summary>
	[Flags]
	public enum CardType
	{
		TypeFirst = 1,
		TypeSecond = 2,
		TypeThird = 4,
		TypeForth = 8,
	}

	[Header("卡牌类型")]
	[EnumFlagMaskField]
	public CardType cardType;
	private Action<CardType> onCardClick;
	private Transform tranRoot;
	private GameObject goFont;
	private GameObject goBack;
	private GameObject goBordFirst;
	private GameObject goBordSecond;
	private GameObject goBordThird;
	private GameObject goBordForth;
	public bool isTurnback{get; private set;}

	public void OnInit(Action<CardType> callback)
	{
		onCardClick = callback;

		tranRoot = transform;
		goFont = tranRoot.Find("font").gameObject;
		goBack = tranRoot.Find("back").gameObject;
		goBordFirst = tranRoot.Find("border1").gameObject;
		goBordSecond = tranRoot.Find("border2").gameObject;
		goBordThird = tranRoot.Find("border3").gameObject;
		goBordForth = tranRoot.Find("border4").gameObject;
		tranRoot.GetComponent<Button>().onClick.AddListener(OnClickButton);

		isTurnback = false;
		goFont.SetActive(true);
		goBack.SetActive(false);

		// Example: a cardType of 5 (TypeFirst | TypeThird) shows border1 and border3 and hides the
		// other two.
		if ((cardType & CardType.TypeFirst) == CardType.TypeFirst)
		{
			goBordFirst.SetActive(true);
		}
		else
		{
			goBordFirst.SetActive(false);
		}

		if ((cardType & CardType.TypeSecond) == CardType.TypeSecond)
		{
			goBordSecond.SetActive(true);
		}
		else
		{
			goBordSecond.SetActive(false);
		}

		if ((cardType & CardType.TypeThird) == CardType.TypeThird)
		{
			goBordThird.SetActive(true);
		}
		else
		{
			goBordThird.SetActive(false);
		}

		if ((cardType & CardType.TypeForth) == CardType.TypeForth)
		{
			goBordForth.SetActive(true);
		}
		else
		{
			goBordForth.SetActive(false);
		}
	}

	public void Turnover()
	{
		isTurnback = !isTurnback;

		// The null checks let Turnover run before OnInit without throwing, though in that case it
		// only flips the flag.
		if (null != goFont)
		{
			goFont.SetActive(!isTurnback);
		}
		if (null != goBack)
		{
			goBack.SetActive(isTurnback);
		}
	}

	private void OnClickButton()
	{
		if (null != onCardClick)
		{
			onCardClick(cardType);
		}
	}
}
