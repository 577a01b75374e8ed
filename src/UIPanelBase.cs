using UnityEngine;

/// <summary>
/// Base of the UI_* panels. While any panel is shown the player stops walking; closing the last
/// shown panel lets the walk go on and starts the menu's day count.
/// </summary>
public class UIPanelBase : MonoBehaviour
{
    /// <summary>
    /// 界面名字，各界面在Start里设置
    /// </summary>
    [HideInInspector] public string uiName;

    /// <summary>
    /// 是否已经关闭
    /// </summary>
    [HideInInspector] public bool isClosed;

    /// <summary>
    /// Length of the panel's opening animation; panels wait this long before their play starts.
    /// </summary>
    [Header("开场动画时间")]
    public float beginShowTime;

    /// <summary>
    /// Panels shown and not closed yet. A scene left with panels still up never closes them, so
    /// leaving or restarting a scene resets the count.
    /// </summary>
    private static int totalShowCount = 0;

    public static void ResetTotalShowCount()
    {
        totalShowCount = 0;
    }

    public virtual void Show()
    {
        isClosed = false;
        totalShowCount++;
        // 界面打开，角色停止走动
        if (null != HorizontalSceneManager.instance)
        {
            HorizontalSceneManager.instance.NotifyShowUI();
        }
        if (null != HorizontalGroupManager.instance)
        {
            HorizontalGroupManager.instance.NotifyShowUI();
        }
    }

    /// <summary>
    /// Only the first call counts; the walk resumes once no shown panel is left.
    /// </summary>
    public virtual void Close()
    {
        if (isClosed)
        {
            return;
        }
        isClosed = true;
        totalShowCount--;
        if (0 < totalShowCount)
        {
            return;
        }
        totalShowCount = 0;
        // 全部界面都关闭了，角色继续走动
        if (null != HorizontalSceneManager.instance)
        {
            HorizontalSceneManager.instance.NotifyCloseUI();
        }
        if (null != HorizontalGroupManager.instance)
        {
            HorizontalGroupManager.instance.NotifyCloseUI();
        }
    }

    /// <summary>
    /// 播放结束音效，调用者随后等待结束动画
    /// </summary>
    public void EndShow()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.showEnd, 0.5f);
    }
}
