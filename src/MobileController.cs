using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MobileController : MonoBehaviour,IListener
{

    //主界面上的按钮，点击激活不同的按钮
    public Button ChatBtn, MoneyBtn, todoBtn, selfBtn, settingBtn, helpBtn, photoBtn;

    //不同Go的按钮
    public List<Button> homeBtnList;

    #region 不同的界面
    [Header("不同的界面")]
	public GameObject homeGo;
	public GameObject chatGo, moneyGo, todoGo, selfGo, settingGo, helpGo, photoGo;
	#endregion


    //首页上显示“未读信息”的提示
    #region Hint
    [Header("Hint")]
    public GameObject chatHintGo;
    public GameObject moneyHintGo, todoHintGo, selfHintGo, photoHintGo;
    public List<int> hintCountList = new List<int>()
    {
        0,
        0,
        0,
        0,
        0
    };
    #endregion

    private void Start()
    {
        ChatBtn.onClick.AddListener(ChatBtnClick);
        MoneyBtn.onClick.AddListener(MoneyBtnClick);
        todoBtn.onClick.AddListener(TodoBtnClick);
        selfBtn.onClick.AddListener(SelfBtnClick);
        settingBtn.onClick.AddListener(SettingBtnClick);
        helpBtn.onClick.AddListener(HelpBtnClick);
        photoBtn.onClick.AddListener(PhotoBtnClick);

        homeBtnList.ForEach(x =>
        {
            x.onClick.AddListener(HomeBtnClick);
        });

        // OnEnable also calls this and runs before Start, so the home page shows on the first show
        // and on every later re-show.
        HomeBtnClick();
        HideAllHint();
        // Subscribes only after HideAllHint, so counts posted from then on are not hidden again by
        // it.
        EventManager.Instance.AddListener(EVENT_TYPE.HINT_COUNT_CHANGE, this);

    }

    private void OnEnable()
    {
        HomeBtnClick();

    }


    void ChatBtnClick()
    {
        HideAll();
        chatGo.SetActive(true);
    }

    void MoneyBtnClick()
    {
        HideAll();
        moneyGo.SetActive(true);
    }

    void TodoBtnClick()
    {
        HideAll();
        todoGo.SetActive(true);

    }

    void SettingBtnClick()
    {
        HideAll();
        settingGo.SetActive(true);
    }

    void HelpBtnClick()
    {
        HideAll();
        helpGo.SetActive(true);
    }

    void PhotoBtnClick()
    {
        HideAll();
        photoGo.SetActive(true);
    }

    void SelfBtnClick()
    {
        HideAll();
        selfGo.SetActive(true);

        // Index 3 is the self slot. Opening the page resets its count to 0 and hides the badge.
        hintCountList[3] = 0;
        selfHintGo.GetComponentInChildren<Text>().text = hintCountList[3].ToString();
        selfHintGo.SetActive(false);
    }

    void HomeBtnClick()
    {
        HideAll();
        homeGo.SetActive(true);
    }

    //隐藏所有的界面
    void HideAll()
    {
        // Turns off every page, home included, so only the page shown afterwards is visible.
        homeGo.SetActive(false);
        chatGo.SetActive(false);
        moneyGo.SetActive(false);
        todoGo.SetActive(false);
        selfGo.SetActive(false);
        settingGo.SetActive(false);
        helpGo.SetActive(false);
        photoGo.SetActive(false);
    }

    void HideAllHint()
    {
        chatHintGo.SetActive(false);
        moneyHintGo.SetActive(false);
        todoHintGo.SetActive(false);
        selfHintGo.SetActive(false);
        photoHintGo.SetActive(false);
    }

    public void OnEvent(EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        // Other event types return here.
        if (eventType != EVENT_TYPE.HINT_COUNT_CHANGE)
        {
            return;
        }
        // The posted value is the category's count. Counts and badges go chat, money, todo, self,
        // photo; a badge shows while its count is above 0.
        Event_HINT_COUNT_CHANGE_Struct hint = (Event_HINT_COUNT_CHANGE_Struct)param;
        // For example, Money with value 3 sets hintCountList[1] to 3 and shows moneyHintGo with
        // "3", while a value of 0 hides it. A category outside these five gives -1, and the lookup
        // below throws.
        int index = new List<HintCategory>() { HintCategory.Chat, HintCategory.Money, HintCategory.TODO, HintCategory.Self, HintCategory.Photo }.IndexOf(hint.category);
        GameObject hintGo = new List<GameObject>() { chatHintGo, moneyHintGo, todoHintGo, selfHintGo, photoHintGo }[index];
        hintCountList[index] = hint.value;
        hintGo.GetComponentInChildren<Text>().text = hint.value.ToString();
        hintGo.SetActive(hint.value > 0);
    }


}
