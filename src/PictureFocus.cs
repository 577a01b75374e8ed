/*
 * Runs a focus puzzle where one slider moves two blurred images at once, one along x and one along
 * y, and the player wins by holding both near their rest point long enough. OnInit looks up the
 * child objects, subscribes OnSliderValueChange to the slider and calls it once, so the images
 * start at the slider's current value. The handler sets isValid and clears the held time whenever
 * either image leaves its band. Update adds frame time while isValid stays true and, once
 * validTime is reached, locks the slider, shows the smile and starts GameFinish, which reports a
 * win after delayFinishTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PicFocus-找出不模糊的能量之源
/// </summary>
public class PictureFocus : MiniGameBase {

    /// <summary>
    /// 水平偏移范围
    /// </summary>
    [Header("水平偏移范围最小值")]
    public float horizontalMinShift;
    [Header("水平偏移范围最大值")]
    public float horizontalMaxShift;

    /// <summary>
    /// 垂直偏移范围
    /// </summary>
    [Header("垂直偏移范围最小值")]
    public float verticalMinShift;
    [Header("垂直偏移范围最大值")]
    public float verticalMaxShift;

    /// <summary>
    /// 有效范围
    /// </summary>
    [Header("成功有效范围")]
	public float validRange;
	/// <summary>
	/// 成功时长
	/// </summary>
	[Header("成功时长阈值")]
	public float validTime;
	/// <summary>
	/// y轴默认偏移量
	/// </summary>
	[Header("Y轴默认偏移量")]
	public float shiftY;
	/// <summary>
	/// 成功标志
	/// </summary>
	private bool isValid = false;
	/// <summary>
	/// 临时保持时间
	/// </summary>
	private float fTempTime = 0;
	/// <summary>
	/// 滑块根节点
	/// </summary>
	private Transform tranRoot;
	/// <summary>
	/// 水平模糊图片
	/// </summary>
	private RectTransform recttranHorizontalImg;

	/// <summary>
	/// 垂直模糊图片
	/// </summary>
	private RectTransform recttranVerticalImg;
	/// <summary>
	/// 拖动滑块
	/// </summary>
	private Slider sliderShift;
	/// <summary>
	/// 笑脸
	/// </summary>
	private GameObject goSmile = null;

	void Update()
	{
		if(true == isEnd)
		{
			return;
		}

		if(true == isValid)
		{
			//成功时长
			fTempTime += Time.deltaTime;
			// The timer is cleared only by the slider handler, so the player must stay inside both
			// bands for validTime seconds in a row.
			if(validTime <= fTempTime)
			{
				if(null != sliderShift)
				{
					sliderShift.interactable = false;
				}

				//出现笑脸
				if (null != goSmile)
				{
					goSmile.gameObject.SetActive(true);
				}

				// Setting isEnd stops both Update and the slider handler, so the finish coroutine
				// starts once.
				isEnd = true;
				StartCoroutine(GameFinish());
			}
		}
	}

    public override void OnInit()
    {
        base.OnInit();
	
		tranRoot= transform;
		recttranHorizontalImg = tranRoot.Find("group/img2").GetComponent<RectTransform>();

		recttranVerticalImg = tranRoot.Find("group/img3").GetComponent<RectTransform>();

		goSmile = tranRoot.Find("smile").gameObject;

		sliderShift = tranRoot.Find("Slider").GetComponent<Slider>();

		sliderShift.onValueChanged.AddListener(OnSliderValueChange);

		OnSliderValueChange(sliderShift.value);
	}

	public override void OnStart()
	{
		base.OnStart();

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

	/// <summary>
	/// 滑块拖动
	/// </summary>
	private void OnSliderValueChange(float fValue)
	{
		if(true == isEnd)
		{
			return;
		}

		bool horizontalIsValid = false;

		bool verticalIsValid = false;

		//原始值
		float fShiftX = fValue * (horizontalMaxShift - horizontalMinShift) + horizontalMinShift;
		// Both axes follow the same slider value linearly: with minimum -50, maximum 150, shiftY
		// 20 and value 0.25, fShiftY is 0.25 * 200 - 50 + 20 = 20.
		float fShiftY = fValue * (verticalMaxShift - verticalMinShift) + verticalMinShift + shiftY;
		if (null != recttranHorizontalImg)
		{
			recttranHorizontalImg.anchoredPosition = new Vector2(fShiftX, recttranHorizontalImg.anchoredPosition.y);

			if (-validRange <= fShiftX && fShiftX <= validRange)
			{
				horizontalIsValid = true;
			}
		}

		if (null != recttranVerticalImg)
		{
			recttranVerticalImg.anchoredPosition = new Vector2(recttranVerticalImg.anchoredPosition.x, fShiftY);

			// The vertical band is centred on shiftY rather than zero, matching the offset added
			// above, so in that example 20 is dead centre.
			if (-validRange + shiftY <= fShiftY && fShiftY <= validRange + shiftY)
			{
				verticalIsValid = true;
			}
		}

		if (horizontalIsValid && verticalIsValid)
		{
			isValid = true;

		}
		else
		{
			isValid = false;

			fTempTime = 0;
		}


	}

	private IEnumerator GameFinish()
	{
		yield return new WaitForSeconds(delayFinishTime);

		if (null != onGameover)
		{
			onGameover(true);
		}
	}
}
