/*
 * Shows news headlines unlocked by the month read from the parent HouseController, and opens a
 * detail panel with the title and body of the one clicked. OnEnable hides the detail panel and
 * every entry, then reveals entry k once the month is at least 4 + k, up to eight entries at month
 * 11, and scrolls back to the top. Start binds the close button and each entry's button. Reading
 * an entry hides its unread marker, and IsHaveUnreadNews reports whether any unlocked entry still
 * shows one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewsController : MonoBehaviour {
	public List<GameObject> newsGoList;
	private List<string> titleList;
	private List<string> contentList;
	private List<bool> unreadReadList;
	public List<GameObject> unreadGoList;
	private HouseController father;
	private int month;

	//读取一条新闻
	public Text titleText;
	public Text contentText;
	public Button closeBtn;
	public GameObject newsGo;        // 新闻面板
	public ScrollRect srTitle;		 // 新闻滚动列表

	void Awake()
	{
		// Cached here because OnEnable reads the month right away.
		father = this.GetComponentInParent<HouseController>();
	}

	void OnEnable () {
		newsGo.SetActive(false);
		newsGoList.ForEach((x) => {
			x.SetActive(false);
		});

		month = father.Month;
		// For example, month 6 reveals entries 0, 1 and 2; months below 4 reveal none.
		if (month >= 4)
			newsGoList[0].SetActive(true);
		if (month >= 5)
			newsGoList[1].SetActive(true);
		if (month >= 6)
			newsGoList[2].SetActive(true);
		if (month >= 7)
			newsGoList[3].SetActive(true);
		if (month >= 8)
			newsGoList[4].SetActive(true);
		if (month >= 9)
            newsGoList[5].SetActive(true);
        if (month >= 10)
            newsGoList[6].SetActive(true);
		if (month >=11)
            newsGoList[7].SetActive(true);

		// A value of 1 scrolls the list to its top.
		srTitle.verticalNormalizedPosition = 1f;
    }

	void Start () {
		closeBtn.onClick.AddListener(CloseClick);
		for(int i=0; i<newsGoList.Count; i++)
		{
			// A fresh copy per pass gives each handler its own index; capturing i directly would
			// give every handler the loop's final value.
			int tmp = i;
			newsGoList[i].GetComponentInChildren<Button>().onClick.AddListener(() => {
                SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault,0.5f);
				ReadANews(tmp);
            });
		}
	}

	public NewsController(){
		titleList = new List<string>(){"《蛋生少女》上线！",
									   "小长假期间各景区人数创历史最低",
									   "五十大学毕业大牌演讲",
									   "YFG-2 型病毒",
									   "震惊！见面会竟是这样",
									   "除了给我你们还能给谁",
									   "著名画师M昨日去世",
									   "为敌新专辑发布"};
		
		// Entries line up by index with titleList, newsGoList and unreadGoList.
		contentList = new List<string>(){
			"《蛋生少女》上线！预约过百万！二次元大厂十年磨一剑！知名声优倾情献声！",
			"五一小长假本是个出去游玩的好时候，可今年却一反常态，各个景区都汇报小长假期间的旅客人数创历史同时期最低。经记者访问各地居民，得知他们不出去旅游的原因竟是前段时间上线的《蛋生少女》太好玩了。",
			"如今正值大学毕业季，在这芸芸学子在学校的最后一段时间，吴(wu)氏(shi)集团的总经理吴世游受邀来到五十大学并就现在大学生就业问题展开了一场深刻的演讲。",
			"报道确诊第九千五百二十七例YFG-2型病毒携带者。患者表示情绪稳定。",
			"前段时间，海鲜台知名主播小鱼儿举办了一个粉丝见面会。这本应是个开心愉悦的见面会，可谁知该主播却遭粉丝暴打。",
			"知名青年小说家继武斩获新概念最佳新锐作家奖。继武发表获奖感言，“我真不知道这个奖除了给我你们还能给谁。”",
			"昨日晚间8点15分，著名画师M在工作时突然昏阙被送入急救室。2个小时后经医院确认抢救无效，不幸去世。今日早些时候其粉丝已在网上发起“永远的M”的粉丝追悼会，以感谢M对他们产生的积极乐观的影响。",
			"为敌新专辑《我不是一个人在成都看大熊猫》平台首发，首周销量20万套。"
		};
		unreadReadList = new List<bool>(){false, false, false, false};
	}

	void ReadANews(int index){
		newsGo.SetActive(true);
		// OnEnable never touches unreadGoList, so a marker stays hidden on later visits.
		unreadGoList[index].SetActive(false);
		titleText.text = titleList[index];
		contentText.text = contentList[index];
	}

	void CloseClick(){
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault,0.5f);

        // Closes the whole news view, not only the detail panel.
        this.gameObject.SetActive(false);
	}

	public bool IsHaveUnreadNews(){
        // Awake does not run on an object that has never been active, so the parent may still need
        // looking up here.
        if (null == father)
            father = GetComponentInParent<HouseController>();

		bool result = false;
		// With month 6 this checks markers 0 to 2; a month of 3 or less skips the loop and returns
		// false.
		for (int i = 0; i <= father.Month-4; i++){
			result |= unreadGoList[i].activeSelf;
		}
		return result;
	}
}
