/// <summary>
/// Runs a pet-care round where paid actions raise three stats (eat, clean, mood), each capped at
/// maxValue and drawn as a row of filled and hollow dots. The stats sit in valueList behind three
/// setters that clamp them and redraw their text. Animated actions go through TriggerAnimation,
/// which locks the buttons and starts WaitUntilIdle. That coroutine polls the animator until it is
/// back in "stand", then unlocks the buttons or, once every stat is full, opens the completion
/// popup. Both that ending and running out of money pass a grade from the stat sum to the parent
/// YearOnePetingGameController before its popup opens.
/// </summary>
public class YearOneFeedController : UnityEngine.MonoBehaviour
{
	public int money;

	/// <summary>
	/// Index 0 is eat, 1 clean, 2 mood; the properties index it directly, so it needs at least
	/// three entries.
	/// </summary>
	public System.Collections.Generic.List<int> valueList = new System.Collections.Generic.List<int>
	{
		0,
		0,
		0
	};

	public UnityEngine.UI.Button eatBtn;

	public UnityEngine.UI.Button cleanBtn;

	public UnityEngine.UI.Button touchBtn;

	public System.Collections.Generic.List<UnityEngine.UI.Button> eatStaffBtnList;

	public UnityEngine.UI.Button backBtn;

	public UnityEngine.GameObject eatDetailGo;

	public UnityEngine.UI.Text moneyText;

	public UnityEngine.UI.Text eatValueText;

	public UnityEngine.UI.Text cleanValueText;

	public UnityEngine.UI.Text moodValueText;

	public UnityEngine.Animator myAnimator;

	private YearOnePetingGameController grandFather;

	public int level;

	public int maxValue = 3;

	public int Money
	{
		get 
		{ 
			return this.money; 
		}
		set
		{
			// Zero or less is stored as 0, e.g. 10 - 20 stores 0, and the label is redrawn on
			// every write.
			this.money = (value <= 0) ? 0 : value;
			this.moneyText.text = this.money.ToString();
		}
	}

	public int EatValue
	{
		get 
		{ 
			return this.valueList[0]; 
		
		}
		set
		{
			this.valueList[0] = (value <= this.maxValue) ? value : this.maxValue;
			this.eatValueText.text = this.GetStrangeShape(this.valueList[0]);
		}
	}

	public int CleanValue
	{
		get 
		{ 
			return this.valueList[1]; 
		}
		set
		{
			this.valueList[1] = (value <= this.maxValue) ? value : this.maxValue;
			this.cleanValueText.text = this.GetStrangeShape(this.valueList[1]);
		}
	}

	public int MoodValue
	{
		get 
		{ 
			return this.valueList[2]; 
		}
		set
		{
			// Food purchases can lower mood, so unlike the other two stats it is also floored: 1 -
			// 2 stores 0, and 4 with a cap of 3 stores 3.
			this.valueList[2] = (value <= this.maxValue) ? value : this.maxValue;
			if (this.valueList[2] < 0)
			{
				this.valueList[2] = 0;
			}
			this.moodValueText.text = this.GetStrangeShape(this.valueList[2]);
		}
	}

	private void Awake()
	{
		this.grandFather = base.GetComponentInParent<YearOnePetingGameController>();
	}

	private void OnEnable()
	{
		UnityEngine.MonoBehaviour.print(string.Format("@@@@ the value is : {0} ", grandFather.month));
		// Month 6 is the entrance: the character image is built from the parent's GirlType and
		// plays its showup animation.
		if (grandFather.month == 6)
		{
			if (this.grandFather.characterImages != null)
			{
				this.grandFather.characterImages.InitImage(this.myAnimator.gameObject, this.grandFather.GirlType, 1);
				this.grandFather.characterImages.ComeOnStage(this.myAnimator.gameObject, "showup");
			}
			this.BtnSetActive(false);
			base.StartCoroutine(this.WaitUntilIdle("stand"));
			SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egHatch, 0.45f);
		}
		// Month 7 is level 1, with a five-dot cap and larger text; any other month is level 0 with
		// a cap of 3. Money is reset to 200 either way.
		if (this.grandFather.month == 7)
		{
			this.level = 1;
		}
		else
		{
			this.level = 0;
		}
		if (this.level == 0)
		{
			this.maxValue = 3;
			this.Money = 200;
		}
		else
		{
			this.maxValue = 5;
			this.Money = 200;
			int fontSize = 36;
			this.eatValueText.fontSize = fontSize;
			this.cleanValueText.fontSize = fontSize;
			this.moodValueText.fontSize = fontSize;
		}
		// Self-assignment reruns each setter, clamping the stat to the new cap and redrawing its
		// dots at the new length: three full dots become ●●●○○ at a cap of 5.
		this.EatValue = this.EatValue;
		this.CleanValue = this.CleanValue;
		this.MoodValue = this.MoodValue;
		// In month 6 the buttons stay locked until WaitUntilIdle sees the entrance end.
		this.BtnSetActive(this.grandFather.month != 6);
	}

	/// <summary>
	/// Start runs once, after the first OnEnable, so on first activation its zeroed stats and
	/// balance of 160 replace what OnEnable set; later re-enables keep the stats and get 200.
	/// </summary>
	private void Start()
	{
		this.eatBtn.onClick.AddListener(this.EatBtnClick);
		this.cleanBtn.onClick.AddListener(this.CleanBtnClick);
		this.touchBtn.onClick.AddListener(this.TouchBtnClick);
		this.backBtn.onClick.AddListener(this.BackBtnClick);
		for (int i = 0; i < this.eatStaffBtnList.Count; i++)
		{
			// Each listener needs its own copy of the index, because the for variable is shared by
			// every closure.
			int tmp = i;
			this.eatStaffBtnList[tmp].onClick.AddListener(delegate()
			{
				this.EatStaffClick(tmp);
			});
		}
		this.EatValue = 0;
		this.CleanValue = 0;
		this.MoodValue = 0;
		this.Money = 160;
	}

	public void EatBtnClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		this.eatBtn.gameObject.SetActive(false);
		this.cleanBtn.gameObject.SetActive(false);
		this.touchBtn.gameObject.SetActive(false);
		this.eatDetailGo.SetActive(true);
	}

	public void CleanBtnClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		if (this.CheckMoney(20))
		{
			this.CleanValue++;
			this.MoodValue++;
			this.Money -= 20;
			this.TriggerAnimation("shower");
		}
	}

	/// <summary>
	/// Returns whether inValue is affordable; if not, it reports the grade and opens the quit popup
	/// rather than only refusing the purchase.
	/// </summary>
	private bool CheckMoney(int inValue)
	{
		if (this.Money >= inValue)
		{
			return true;
		}
		this.SetPetingParam();
		this.grandFather.QuitGamePopup(true, "退出游戏？");
		return false;
	}

	public void TouchBtnClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		this.TriggerAnimation("touch");
	}

	public void BackBtnClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		this.eatBtn.gameObject.SetActive(true);
		this.cleanBtn.gameObject.SetActive(true);
		this.touchBtn.gameObject.SetActive(true);
		this.eatDetailGo.SetActive(false);
	}

	/// <summary>
	/// All three foods raise eat by one: 0 costs 50 and lowers mood by 2, 1 costs 40 and raises
	/// mood by 1, and 2 costs 30 and lowers mood by 1. CheckMoney runs only for the matching index.
	/// </summary>
	public void EatStaffClick(int index)
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		if (index == 0 && this.CheckMoney(50))
		{
			this.EatValue++;
			this.MoodValue -= 2;
			this.Money -= 50;
			this.TriggerAnimation("eatChicken");
		}
		else if (index == 1 && this.CheckMoney(40))
		{
			this.EatValue++;
			this.MoodValue++;
			this.Money -= 40;
			this.TriggerAnimation("drink");
		}
		else if (index == 2 && this.CheckMoney(30))
		{
			this.EatValue++;
			this.MoodValue--;
			this.Money -= 30;
			this.TriggerAnimation("eatChip");
		}
		// Outside month 6 every food click also fires emotional, which relocks the buttons until
		// the animator stands again.
		if (this.grandFather.month != 6)
		{
			this.TriggerAnimation("emotional");
		}
	}

	/// <summary>
	/// inValue 2 with maxValue 5 gives ●●○○○; a value at or above the cap gives only filled dots.
	/// </summary>
	private string GetStrangeShape(int inValue)
	{
		string text = string.Empty;
		for (int i = 0; i < inValue; i++)
		{
			text += "●";
		}
		for (int j = inValue; j < this.maxValue; j++)
		{
			text += "○";
		}
		return text;
	}

	private void TriggerAnimation(string inStr)
	{
		this.BtnSetActive(false);
		this.myAnimator.SetTrigger(inStr);
		base.StartCoroutine(this.WaitUntilIdle("stand"));
	}

	public void BtnSetActive(bool act)
	{
		this.eatStaffBtnList.ForEach(delegate(UnityEngine.UI.Button x)
		{
			x.interactable = act;
		});
		this.eatBtn.interactable = act;
		this.touchBtn.interactable = act;
		this.cleanBtn.interactable = act;
	}

	private System.Collections.IEnumerator WaitAndActiveBtn()
	{
		this.eatStaffBtnList.ForEach(delegate(UnityEngine.UI.Button x)
		{
			x.interactable = false;
		});
		this.eatBtn.interactable = false;
		this.touchBtn.interactable = false;
		this.cleanBtn.interactable = false;
		yield return new UnityEngine.WaitForSeconds(3f);
		this.eatStaffBtnList.ForEach(delegate(UnityEngine.UI.Button x) 
		{
			x.interactable = true;
		});
		this.eatBtn.interactable = true;
		this.touchBtn.interactable = true;
		this.cleanBtn.interactable = true;
		yield break;
	}

	/// <summary>
	/// If the animator is not yet in statename, it starts a new copy of itself and ends, so the
	/// check repeats every half second. The first wait lets the trigger move the animator out of
	/// stand. Once it is standing, full stars report the grade and open the completion popup;
	/// otherwise the buttons unlock.
	/// </summary>
	private System.Collections.IEnumerator WaitUntilIdle(string statename)
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		UnityEngine.AnimatorStateInfo stateinfo = this.myAnimator.GetCurrentAnimatorStateInfo(0);
		if (stateinfo.IsName(statename))
		{
			if (this.CheckStarFull())
			{
				this.SetPetingParam();
				this.grandFather.QuitGamePopup(false, "哇，全部培养满啦~超级棒！");
			}
			else
			{
				this.BtnSetActive(true);
			}
		}
		else
		{
			base.StartCoroutine(this.WaitUntilIdle(statename));
		}
		yield break;
	}

	private bool CheckStarFull()
	{
		return this.maxValue <= this.EatValue && this.maxValue <= this.CleanValue && this.maxValue <= this.MoodValue;
	}

	/// <summary>
	/// The grade bands by stat sum are 15 or more, 10 to 14, 6 to 9, and below 6. At level 0 the
	/// sum tops out at 9, so 3+3+3 gives (1, 5, 1), and only level 1 can reach the top band.
	/// </summary>
	private void SetPetingParam()
	{
		int sum = this.EatValue + this.CleanValue + this.MoodValue;
		if (15 <= sum)
		{
			this.grandFather.SetPetingParam(3, 10, 1);
		}
		else if (10 <= sum)
		{
			this.grandFather.SetPetingParam(2, 8, 1);
		}
		else if (6 <= sum)
		{
			this.grandFather.SetPetingParam(1, 5, 1);
		}
		else
		{
			this.grandFather.SetPetingParam(1, 1, 2);
		}
	}
}
