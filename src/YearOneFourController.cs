/// <summary>
/// Runs an egg game in which the player gets maxOperateTime actions, each accepted only while the
/// egg animator is in "idle". Touch sets Score to a random 30 to 79, music shifts it by -16 to 15,
/// and shower adds 2. Each action disables the three buttons until its clip length plus half a
/// second has passed, while Update makes the shown score trail Score one point per frame. Reaching
/// maxScore, or clicking with no actions left, sets the parent's GirlType from the score band
/// (below 50, below 80, else) and opens the quit popup.
/// </summary>
public class YearOneFourController : UnityEngine.MonoBehaviour
{
	public int maxScore = 100;

	public int maxOperateTime = 8;

	public int score;

	public int currentOperateTime;

	public float clickTimer = 0.2f;

	public UnityEngine.UI.Button touchBtn;

	public UnityEngine.UI.Button musicBtn;

	public UnityEngine.UI.Button showerBtn;

	public UnityEngine.UI.Text scoreText;

	public UnityEngine.UI.Text operateTimeText;

	public UnityEngine.Animator eggAnimator;

	public bool isButtnClicked;

	public float timer;

	private YearOnePetingGameController grandFather;

	/// <summary>
	/// Shown score; it lags behind Score.
	/// </summary>
	private int displayScore;

	public System.Collections.Generic.List<UnityEngine.UI.Image> operateTimeList;

	/// <summary>
	/// Set when the game ends; every click handler stops on it.
	/// </summary>
	private bool isFinish;

	private float fTouchAnimTime;

	private float fMusicAnimTime;

	private float fShowerAnimTime;

	public int Score
	{
		get 
		{
			return this.score; 
		}
		set
		{
			// Clamped to 0..maxScore: 10 plus a music roll of -16 stores 0, and 95 plus 15 stores
			// 100 with the default cap.
			if (value < 0)
			{
				this.score = 0;
			}
			else
			{
				this.score = ((value <= this.maxScore) ? value : this.maxScore);
			}
		}
	}

	public int CurrentOperateTime
	{
		get 
		{ 
			return this.currentOperateTime; 
		}
		set
		{
			// The label counts the remaining actions and the used ones are greyed. operateTimeList
			// needs at least maxOperateTime images, and greyed icons are not restored here.
			this.currentOperateTime = ((value <= this.maxOperateTime) ? value : this.maxOperateTime);
			this.operateTimeText.text = (this.maxOperateTime - this.currentOperateTime).ToString();
			for (int i = 0; i < this.currentOperateTime; i++)
			{
				this.operateTimeList[i].color = UnityEngine.Color.grey;
			}
		}
	}

	private void Awake()
	{
		this.grandFather = base.GetComponentInParent<YearOnePetingGameController>();
	}

	private void Update()
	{
		// displayScore is the displayed value. It moves one point toward Score each frame after the
		// clickTimer delay, and the timer is not reset between steps.
		if (this.displayScore == this.Score)
		{
			this.timer = 0f;
		}
		else
		{
			this.timer += UnityEngine.Time.deltaTime;
			// For example, going from 0 to 45 takes clickTimer once, then 44 more frames.
			if (this.timer >= this.clickTimer)
			{
				if (this.displayScore > this.Score)
				{
					this.displayScore--;
				}
				else
				{
					this.displayScore++;
				}
				this.scoreText.text = this.displayScore.ToString();
			}
		}
	}

	private void Start()
	{
		this.isFinish = false;
		this.touchBtn.onClick.AddListener(this.ClickTouch);
		this.musicBtn.onClick.AddListener(this.ClickMusic);
		this.showerBtn.onClick.AddListener(this.ClickShower);
		this.scoreText.text = this.Score.ToString();
		this.CurrentOperateTime = 0;
		// Clips 1 to 3 of the egg controller serve as the touch, music and shower lengths, so
		// their order in the controller must match.
		this.fTouchAnimTime = this.eggAnimator.runtimeAnimatorController.animationClips[1].length;
		this.fMusicAnimTime = this.eggAnimator.runtimeAnimatorController.animationClips[2].length;
		this.fShowerAnimTime = this.eggAnimator.runtimeAnimatorController.animationClips[3].length;
	}

	public void ClickTouch()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		// CanOperate runs before the isFinish check, so once the actions are used up, the next
		// click ends the game itself.
		if (!this.CanOperate())
		{
			return;
		}
		if (this.isFinish)
		{
			return;
		}
		// A click outside idle is ignored and uses no action.
		if (this.eggAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			// Touch replaces the score rather than adding to it.
			this.Score = UnityEngine.Random.Range(30, 80);
			this.eggAnimator.SetTrigger("touch");
			this.CurrentOperateTime++;
			this.OnDisableBtnInteractive();
			// A finished game skips re-enabling, so the buttons stay off while the tips coroutine
			// runs.
			if (this.maxScore <= this.Score)
			{
				this.isFinish = true;
				base.StartCoroutine(this.WaitForShowTips(this.fTouchAnimTime));
			}
			else
			{
				base.StartCoroutine(this.WaitForEnableBtnInteractive(this.fTouchAnimTime));
			}
		}
	}

	public void ClickMusic()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		if (!this.CanOperate())
		{
			return;
		}
		if (this.isFinish)
		{
			return;
		}
		if (this.eggAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			// The int overload excludes the upper bound, so the roll is -16 to 15.
			this.Score += UnityEngine.Random.Range(-16, 16);
			this.eggAnimator.SetTrigger("music");
			this.CurrentOperateTime++;
			this.OnDisableBtnInteractive();
			if (this.maxScore <= this.Score)
			{
				this.isFinish = true;
				base.StartCoroutine(this.WaitForShowTips(this.fMusicAnimTime));
			}
			else
			{
				base.StartCoroutine(this.WaitForEnableBtnInteractive(this.fMusicAnimTime));
			}
		}
	}

	public void ClickShower()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		if (!this.CanOperate())
		{
			return;
		}
		if (this.isFinish)
		{
			return;
		}
		if (this.eggAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			this.Score += 2;
			this.eggAnimator.SetTrigger("shower");
			this.CurrentOperateTime++;
			this.OnDisableBtnInteractive();
			if (this.maxScore <= this.Score)
			{
				this.isFinish = true;
				base.StartCoroutine(this.WaitForShowTips(this.fShowerAnimTime));
			}
			else
			{
				base.StartCoroutine(this.WaitForEnableBtnInteractive(this.fShowerAnimTime));
			}
		}
	}

	/// <summary>
	/// Waits for the clip, shows the message, then grades after a further second. Score here is at
	/// least maxScore, so with the default 100, GirlType becomes 2.
	/// </summary>
	private System.Collections.IEnumerator WaitForShowTips(float fTime)
	{
		yield return new UnityEngine.WaitForSeconds(fTime);
		this.grandFather.ShowInfo("哇，100分耶~超级幸运！", 1.5f);
		yield return new UnityEngine.WaitForSeconds(1f);
		if (this.Score < 50)
		{
			this.grandFather.GirlType = 0;
		}
		else if (this.Score < 80)
		{
			this.grandFather.GirlType = 1;
		}
		else
		{
			this.grandFather.GirlType = 2;
		}
		this.grandFather.QuitGamePopup(true, "退出游戏？");
		yield break;
	}

	private System.Collections.IEnumerator WaitForEnableBtnInteractive(float fTime)
	{
		yield return new UnityEngine.WaitForSeconds(fTime + 0.5f);
		this.touchBtn.interactable = true;
		this.musicBtn.interactable = true;
		this.showerBtn.interactable = true;
		yield break;
	}

	/// <summary>
	/// Called only from clicks, so after the last allowed action the game ends on the next click; a
	/// score of 65 then gives GirlType 1.
	/// </summary>
	private bool CanOperate()
	{
		UnityEngine.MonoBehaviour.print(string.Format("@@@@#### the value is : {0} {1}", this.CurrentOperateTime, this.maxOperateTime));
		if (this.CurrentOperateTime < this.maxOperateTime)
		{
			return true;
		}
		this.isFinish = true;
		this.grandFather.QuitGamePopup(true, "退出游戏？");
		if (this.Score < 50)
		{
			this.grandFather.GirlType = 0;
		}
		else if (this.Score < 80)
		{
			this.grandFather.GirlType = 1;
		}
		else
		{
			this.grandFather.GirlType = 2;
		}
		return false;
	}

	private void OnDisableBtnInteractive()
	{
		this.touchBtn.interactable = false;
		this.musicBtn.interactable = false;
		this.showerBtn.interactable = false;
	}
}
