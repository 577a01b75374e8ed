/*
 * Plays keypad typing of strContent through inputController. Each button press plays a sound,
 * counts the press, and sets the controller's start flag. After more than maximumClick presses,
 * Update keeps setting start every thresholdTime seconds until the controller reports finished. A
 * press after that point waits one second, deactivates this object and calls onFinish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class NewMobileController : MonoBehaviour
{
    //显示字母按键窗体
    public TW_MultiStrings_Regular inputController;
    //查询数字按键窗体
    public List<Button> inputBtnList;
    //最大点击次数
    public int maximumClick = 3;
    //延迟时间
    public float thresholdTime = 0.2f;

    public System.Action onFinish = null;
    //显示文字
    private string strContent = "";
    //已经点击次数
    private int nCurClickCount = 0;
    private float fTempTime = 0;



    private int month = 1;

    void Awake()
    {
    }

    private void OnEnable()
    {
        nCurClickCount = 0;
        // The text is handed over on each enable, so RefreshShowContent must come before
        // ShowUI(true). Resetting the press count means automatic steps again wait for enough
        // presses.
        inputController.ORIGINAL_TEXT = strContent;
    }

    void Start()
    {
        inputBtnList.ForEach(x =>
        {
            x.onClick.AddListener(BtnClick);
        });

    }


    void Update()
    {
        // The comparison is strictly greater than, so with maximumClick 3 automatic steps begin on
        // the fourth press.
        if (maximumClick < nCurClickCount && !inputController.isFinished)
        {
            fTempTime += Time.deltaTime;

            if (thresholdTime <= fTempTime)
            {
                fTempTime = 0f;
                inputController.start = true;
            }
        }
    }

    private void BtnClick()
    {
        AudioManager.Instance.PlayUISound(AudioConfig.buttonMobile, 0.5f);

        nCurClickCount++;

        StartCoroutine(BtnClickCor());
    }

    private IEnumerator BtnClickCor()
    {
        if (!inputController.isFinished)
        {
            inputController.start = true;
            yield return new WaitForSeconds(thresholdTime);
        }
        else
        {
            // Both the deactivation and onFinish come one second after the press, and only once
            // the text has finished.
            yield return new WaitForSeconds(1f);
            this.gameObject.SetActive(false);
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    public void ResetThreshold(int nNum, float fThreshold)
    {
        // Changes both how many presses come before automatic steps and the interval between those
        // steps.
        this.maximumClick = nNum;
        this.thresholdTime = fThreshold;
    }

    public void RefreshShowContent(string str)
    {
        this.strContent = str;
    }

    public void ShowUI(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }
}
