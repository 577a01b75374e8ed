/*
 * Base for all work cards: holds display data, the star level and its icons, three button actions
 * with their descriptions, and a CheckClickable gate that subclasses override. Every effect leaves
 * the card as a WorkEventManager notification: MODIFY_VALUE for values and text, and
 * DROP_CEMETERY, REMOVE_CARD or CHANGE_CARD with the card itself as parameter to move it out.
 * Subclasses call the base click handlers first so the click sound plays before their own effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkCard : MonoBehaviour, IWorkListener
{
    [Header("是否是剧情卡")]
    public bool scenarioCard;

    /// <summary>
    /// 提升星级的好感度需求
    /// </summary>
    public int seekHelpNeedStar;

    /// <summary>
    /// 卡牌类型
    /// </summary>
    public WORK_CARD_CATEGORY cardCategory;

    /// <summary>
    /// 名字文本
    /// </summary>
    public string cardName = "未设定";

    /// <summary>
    /// 卡片描述文本
    /// </summary>
    [TextArea]
    public string content = "未设定";

    /// <summary>
    /// 最大星级
    /// </summary>
    public int maxStar = 3;

    /// <summary>
    /// 卡片长描述
    /// </summary>
    [HideInInspector]
    public string longContent = string.Empty;

    /// <summary>
    /// 名字的文本控件
    /// </summary>
    private Text cardNameText;

    /// <summary>
    /// Backing field; subclasses may change it directly, skipping the setter's check and icon
    /// update.
    /// </summary>
    protected int star;
    /// <summary>
    /// Star icons lit by index; must hold at least maxStar entries for the setter loop.
    /// </summary>
    public List<GameObject> starGo;
    public List<GameObject> starBgGo;

    public int Star
    {
        get { return star; }
        set
        {
            // A value above maxStar is dropped.
            if (value > maxStar)
                return;
            star = value;
            // The loop only turns icons on, so lowering Star leaves higher icons lit.
            for (int i = 0; i < star; i++)
                starGo[i].SetActive(true);
        }
    }

    /// <summary>
    /// 启动方法
    /// </summary>
    public virtual void Awake()
    {

    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// 卡片第一个按钮点击回调方法
    /// </summary>
    public virtual void ButtonOneClicked()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
    }

    /// <summary>
    /// 卡片第二个按钮点击回调方法
    /// </summary>
    public virtual void ButtonTwoClicked()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
    }

    /// <summary>
    /// 卡片第三个按钮点击回调方法
    /// </summary>
    public virtual void ButtonThreeClicked()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonClick, 0.5f);
        // The default third button costs one mood, posts a text line and asks for a swap via
        // CHANGE_CARD.
        var subHeartPara = new ModifyValuePara(Work_Value_Type.Heart, -1);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, subHeartPara);
        var textPara = new ModifyValuePara("换卡片。");
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.MODIFY_VALUE, this, textPara);
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.CHANGE_CARD, this, this);
    }

    /// <summary>
    /// 卡片第一个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public virtual string GetBtnOneDesc()
    {
        return "未设定";
    }

    /// <summary>
    /// 卡片第二个按钮的文字描述
    /// </summary>
    /// <returns></returns>
    public virtual string GetBtnTwoDesc()
    {
        return "未设定";
    }

    /// <summary>
    /// 卡片第三个按钮的文字描述
    /// </summary>
    public virtual string GetBtnThreeDesc()
    {
        return "换卡 \n消耗1心情。";
    }

    /// <summary>
    /// 检查按钮使用条件
    /// </summary>
    /// <param name="buttonIndex">按钮下标</param>
    public virtual bool CheckClickable(int buttonIndex)
    {
        // The default allows every button.
        return true;
    }

    /// <summary>
    /// 扔进墓地
    /// </summary>
    public void DropToCemetery()
    {
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.DROP_CEMETERY, this, this);
    }

    public IEnumerator WaitDropToCemetery()
    {
        // WaitForSeconds uses scaled time, so the 0.2 s delay stretches or stops with
        // Time.timeScale.
        yield return new WaitForSeconds(0.2f);
        DropToCemetery();
    }

    /// <summary>
    /// 移除卡片
    /// </summary>
    public void RemoveCard()
    {
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.REMOVE_CARD, this, this);
    }

    public void AutoDraw()
    {
        WorkEventManager.Instance.PostNotification(WORK_EVENT_TYPE.AUTO_DRAW, this, null);
    }

    /// <summary>
    /// Does nothing here; a subclass override receives the event type, sender and optional
    /// parameter.
    /// </summary>
    public virtual void OnEvent(WORK_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
    }
}
