/*
 * Runs a typewriter panel under the HouseController. When enabled, it picks one of four texts by
 * the current month (1, 4, 8 or 12) and closes itself in any other month. Each button click sets
 * the typewriter's start flag. After maximumClick clicks, Update keeps setting it every
 * thresholdTime seconds until the text is finished. A click after that closes the panel one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardInput : MonoBehaviour {
    public TW_MultiStrings_Regular inputController;
    public List<Button> inputBtnList;
    public int maximumClick;
    public float thresholdTime;

    /// <summary>
    /// The positions follow the months in OnEnable: 0 for month 1, 1 for month 4, 2 for month 8 and
    /// 3 for month 12.
    /// </summary>
    private List<string> contentList = new List<string>() {
        "我毕业了。\n" +
        "但也失去了她。\n" +
        "终究，我无法摆脱那个诅咒。",
        "睡觉并没有让我好起来。睡觉怎么可能让我好起来。\n" +
        "换个方式，也许不会那么难过。",
        "一件事情，真正投入进去，才发现也是这么有趣。新闻有趣，游戏有趣，对明天的期待也有趣。\n" +
        "我又一次感受到了生活的意义。",
        "但是，这游戏真……\n" +
        "吃相太难看了吧喂！\n" +
        "看了那么多新闻，现在才突然觉得，外面的世界很精彩啊。\n" +
        "我，也许应该规划一下自己的人生，出去走走。"
    };
    private HouseController father;

    private int month;
    private int nCurClickCount = 0;
    private float fTempTime = 0f;

    private void Awake() {
        // Awake runs before the first OnEnable, so father is set in time. The panel must sit under
        // a HouseController, or OnEnable fails.
        father = GetComponentInParent<HouseController>();
    }

    void OnEnable() {
        month = father.Month;
        // The click count restarts on each opening; fTempTime carries over.
        nCurClickCount = 0;
        if (1 == month) {
            inputController.ORIGINAL_TEXT = contentList[0].ToString();
        } else if (4 == month) {
            inputController.ORIGINAL_TEXT = contentList[1].ToString();
        } else if (8 == month) {
            inputController.ORIGINAL_TEXT = contentList[2].ToString();
        } else if (12 == month) {
            inputController.ORIGINAL_TEXT = contentList[3].ToString();
        } else {
            gameObject.SetActive(false);
        }
    }

    void Start() {
        inputBtnList.ForEach(x => x.onClick.AddListener(this.BtnClick));
    }


    void Update() {        
        // Example: with maximumClick 5 and thresholdTime 0.5, after the fifth click start is set
        // every half second without further clicks.
        if (nCurClickCount >= maximumClick && !inputController.isFinished) {
            fTempTime += Time.deltaTime;
            if (fTempTime >= thresholdTime) {
                fTempTime = 0f;
                inputController.start = true;
            }
        }
    }

    private void BtnClick() {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonMobile, 0.5f);
        nCurClickCount++;
        StartCoroutine(BtnClickCor());
    }

    

    IEnumerator BtnClickCor()
    {
        // While the text is unfinished a click only sets start. Once it is finished, the next
        // click hides the panel after one second.
        if (!inputController.isFinished)
        {
            inputController.start = true;
            yield return new WaitForSeconds(thresholdTime);
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            gameObject.SetActive(false);
        }
    }
}
