/*
 * Shows the result panel after a level. RefreshNextScene sets it up by storing the next scene, the
 * success flag, the tips and an optional callback in static fields that Init later reads. Init
 * shows the success or fail group, rewires its buttons, fills the tip text, and on success saves
 * nextSceneID - 1 through GameScene. The success panel's Next button either runs the callback once
 * or switches to the end page. After the end page's tween completes, the scene changes either on a
 * tap on its image or after stayTime seconds. isClosed stops the second of these from changing the
 * scene again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UI_End : UIPanelBase
{
    /// <summary>
    /// Seconds counted in Update after the end tween completes, before the panel closes by itself.
    /// </summary>
    [Header("停留时间")]
    public float stayTime;
    //下一个场景类型
    private static GameScene.SceneType nextSceneType;
    //下一个场景名字
    private static string nextSceneName;
    //下一个场景ID
    private static int nextSceneID;
    //是否删除自身
    private static bool destroySelf;
    //是否显示成功界面
    private static bool showSuccess;
    //成功提示
    private static string successTips;
    //失败提示
    private static string failTips;
    //点击下一个的时候回调
    private static Action clickNext;
    //是否已经完成动画
    private bool isCompleted;
    //本来应该执行的时间
    private float fDuration;
    //已经执行的时间
    private float fTempTime;

    private Transform tranRoot;
    //成功界面父节点
    private Transform tranSuccess;
    //失败界面父节点
    private Transform tranFail;
    //通关界面父节点
    private Transform tranEnd;
    //成功失败动画节点
    private Transform tranAnim;
    //key对应成功提示
    private static readonly Dictionary<int,string> dicSuccessTips=new Dictionary<int, string>()
    {
        {0,"回家" },
        {1,"人生流流长，又会有怎样的际遇呢？" },
        {2,"很高兴遇到你，照亮我的太阳" },
        {3,"我总不能，阻止你奔向比我更好的未来吧" },
        {4,"剥开空洞的生活，是迷路的心" },
        {6,"儿身之所向，乃母心之所往" },
        {8,"虽然如我所愿，心中难道没有遗憾？" },
    };

    // Start is called before the first frame update
    void Start()
    {
        uiName = "EndPopup";
        Show();
    }

    // Update is called once per frame
    void Update()
    {
        // isCompleted is set only by OnTweenComplete, so this countdown starts after the end tween
        // has finished.
        if (isCompleted)
        {
            if (!isClosed)
            {
                fTempTime += Time.deltaTime;
                if (stayTime <= fTempTime)
                {
                    fTempTime = 0;
                    // Close runs before ChangeScene, which sets isClosed, so neither this timer
                    // nor OnClickBackground can trigger a second change.
                    Close();
                    SingletonForMono<GameScene>.Instance.ChangeScene(nextSceneType, nextSceneName, nextSceneID);
                }
            }
        }
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // Returns early when already closed, so base.Close and the destroy run once per close.
        if (isClosed)
        {
            return;
        }
        base.Close();
        // With destroySelf false, the object stays in the scene after closing.
        if ((null != tranRoot) && destroySelf)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }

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
                Debug.LogError("UI_End init fail, the root is not found!");
                return;
            }

            tranSuccess = tranRoot.Find("success");
            tranFail = tranRoot.Find("fail");
            tranEnd = tranRoot.Find("end");
            // A panel shown again starts over: its end page hidden and its end tween not yet done.
            tranEnd.gameObject.SetActive(false);
            isCompleted = false;
            fTempTime = 0;
            Transform tranImg = tranEnd.Find("Image");
            DG.Tweening.DOTweenAnimation dt = tranImg.GetComponent<DG.Tweening.DOTweenAnimation>();
            // Removing before adding leaves a single tap handler on the end image when the panel
            // is shown again.
            UIEventListener.GetListener(tranImg.gameObject).onPointerClick -= OnClickBackground;
            UIEventListener.GetListener(tranImg.gameObject).onPointerClick += OnClickBackground;
            tranAnim = tranEnd.Find("anim");
            tranAnim.gameObject.SetActive(false);
            // OnTweenComplete sets isCompleted, which gates both the tap handler and the timed
            // close.
            dt.hasOnComplete = true;
            dt.onComplete.AddListener(OnTweenComplete);
            if (showSuccess)
            {
                tranSuccess.gameObject.SetActive(true);
            }
            else
            {
                tranFail.gameObject.SetActive(true);
            }
            // Listeners from an earlier Show are taken off first, so each tap runs its handler once.
            //成功界面
            tranSuccess.Find("home").GetComponent<Button>().onClick.RemoveAllListeners();
            tranSuccess.Find("home").GetComponent<Button>().onClick.AddListener(OnClickHome);
            tranSuccess.Find("next").GetComponent<Button>().onClick.RemoveAllListeners();
            tranSuccess.Find("next").GetComponent<Button>().onClick.AddListener(OnClickNext);
            tranSuccess.Find("Image/Text").GetComponent<Text>().text = string.IsNullOrEmpty(successTips) ? "成功" : successTips;
            //失败界面
            tranFail.Find("home").GetComponent<Button>().onClick.RemoveAllListeners();
            tranFail.Find("home").GetComponent<Button>().onClick.AddListener(OnClickHome);
            tranFail.Find("restart").GetComponent<Button>().onClick.RemoveAllListeners();
            tranFail.Find("restart").GetComponent<Button>().onClick.AddListener(OnClickRestart);
            tranFail.Find("tips").GetComponent<Text>().text = string.IsNullOrEmpty(failTips) ? string.Empty : failTips;

            if (showSuccess)
            {
                // Example: a success panel with nextSceneID 3 saves ID 2.
                SingletonForMono<GameScene>.Instance.TrySaveSceneID(nextSceneID - 1);
            }
            tranRoot.gameObject.SetActive(true);

        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    private void OnClickNext()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.showEnd, 0.5f);
        // The callback is cleared after it runs, so a second tap falls through to showing the end
        // page.
        if (null != clickNext)
        {
            clickNext();
            clickNext = null;
        }
        else
        {
            if (null != tranSuccess)
            {
                tranSuccess.gameObject.SetActive(false);
            }
            if (null != tranFail)
            {
                tranFail.gameObject.SetActive(false);
            }
            if (null != tranEnd)
            {
                tranEnd.gameObject.SetActive(true);
            }
        }
    }

    private void OnClickRestart()
    {
        Close();
        ResetTotalShowCount();
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        SingletonForMono<GameScene>.Instance.ReturnScene();
    }

    private void OnClickHome()
    {
        Close();
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        SingletonForMono<GameScene>.Instance.ChangeNormalScene("home");
    }

    private void OnTweenComplete()
    {
        isCompleted = true;
        if (null != tranAnim)
        {
            tranAnim.gameObject.SetActive(true);
        }
    }

    private void OnClickBackground(GameObject go)
    {
        // The click sound plays even when the tap is ignored, whether before the tween ends or
        // after closing.
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        if (!isCompleted)
        {
            return;
        }
        if (isClosed)
        {
            return;
        }
        Close();
        SingletonForMono<GameScene>.Instance.ChangeScene(nextSceneType, nextSceneName, nextSceneID);
    }

    /// <summary>
    /// Init reads every value stored here, so this has to run before the panel is shown for the
    /// values to apply.
    /// </summary>
    public static void RefreshNextScene(GameScene.SceneType type, string name, int id, bool isDestroySelf,bool isShowSuccess=true,string strFail=null, string strSuccess=null,
        Action onClickNext=null)
    {
        nextSceneType = type;
        nextSceneName = name;
        nextSceneID = id;
        destroySelf = isDestroySelf;
        showSuccess = isShowSuccess;
        failTips = strFail;
        clickNext = onClickNext;
        //未指定成功提示时使用默认提示，否则使用特定语句
        if (string.IsNullOrEmpty(strSuccess))
        {
            // Default tips are keyed by nextSceneID - 1. For a missing key, such as 5 when the ID
            // is 6, TryGetValue sets successTips to null and Init falls back to its default text.
            dicSuccessTips.TryGetValue(nextSceneID-1, out successTips);
        }
        else
        {
            successTips = strSuccess;
        }
    }
}
