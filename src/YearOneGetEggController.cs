/// <summary>
/// Drives a sign-in and lottery screen. Each sign-in reveals the next calendar mark and earns one
/// diamond, then a filling mask locks the button for maskShowTime. Draws spend diamonds, swap the
/// normal view for the lottery animation and decide the egg in TryGetEgg. WaitForShowEgg then shows
/// the award view on a win or returns to the normal view on a miss. After the award has played, a
/// background click opens the parent's quit popup.
/// </summary>
public class YearOneGetEggController : UnityEngine.MonoBehaviour
{
	[UnityEngine.Header("最大签到次数")]
	public int maxSignInCount;

	[UnityEngine.Header("每次抽奖消耗钻石数")]
	public int costDiamond;

	[UnityEngine.Header("单次抽中概率百分数")]
	public int awardProbability;

	[UnityEngine.Header("中奖索引")]
	public int awardIndex;

	[UnityEngine.Header("图片段数")]
	public int picLen;

	[UnityEngine.Header("按钮遮罩显示时间")]
	public float maskShowTime;

	[UnityEngine.Header("UI")]
	public UnityEngine.GameObject goNormal;

	public UnityEngine.GameObject goLottery;

	public UnityEngine.GameObject goAward;

	public UnityEngine.UI.Button btnSignIn;

	public UnityEngine.UI.Button btnOneDraw;

	public UnityEngine.UI.Button btnTenDraw;

	public UnityEngine.UI.Button btnBg;

	public UnityEngine.UI.Text txtDiamond;

	public UnityEngine.UI.Text txtAwardTips;

	public UnityEngine.UI.Image imgBtnMask;

	private int nSignInCount;

	private int nDiamondNumber;

	/// <summary>
	/// Counts single draws: draws 1 to 8 are random, and the ninth onward always wins.
	/// </summary>
	private int nDrawOneTime;

	/// <summary>
	/// Once set, every further draw is refused.
	/// </summary>
	private bool isGetEgg;

	private float fGetEggAnimLen;

	private float fEggAwardAnimLen;

	private bool isFinish;

	private bool isPlayBtnMask;

	private float fTmpTime;

	private YearOnePetingGameController grandFather;

	private System.Collections.Generic.List<UnityEngine.GameObject> lstSign;

	private void Awake()
	{
		this.grandFather = base.GetComponentInParent<YearOnePetingGameController>();
	}

	private void Start()
	{
		this.isGetEgg = false;
		this.isFinish = false;
		this.nDrawOneTime = 0;
		this.nSignInCount = 0;
		this.nDiamondNumber = 0;
		this.btnSignIn.onClick.AddListener(this.OnClickBtnSignIn);
		this.btnOneDraw.onClick.AddListener(this.OnClickBtnOneDraw);
		this.btnTenDraw.onClick.AddListener(this.OnClickBtnTenDraw);
		this.btnBg.onClick.AddListener(this.OnClickBtnBg);
		// Marks are found by name, so the children of rili/sign must be named 1 up to their count;
		// lstSign[k] is the child named k+1.
		UnityEngine.Transform signRoot = this.goNormal.transform.Find("rili/sign");
		int childCount = signRoot.childCount;
		this.lstSign = new System.Collections.Generic.List<UnityEngine.GameObject>();
		for (int i = 1; i <= childCount; i++)
		{
			this.lstSign.Add(signRoot.Find(i.ToString()).gameObject);
		}
		this.fGetEggAnimLen = this.goLottery.GetComponent<UnityEngine.Animator>().runtimeAnimatorController.animationClips[0].length;
		this.fEggAwardAnimLen = this.goAward.GetComponent<UnityEngine.Animator>().runtimeAnimatorController.animationClips[0].length;
		this.goNormal.SetActive(true);
		this.goLottery.SetActive(false);
		this.goAward.SetActive(false);
	}

	private void Update()
	{
		if (this.isPlayBtnMask)
		{
			this.fTmpTime += UnityEngine.Time.deltaTime;
			// The mask fills from 0 to 1: with a maskShowTime of 2, 0.5 s gives 0.25.
			this.imgBtnMask.fillAmount = this.fTmpTime / this.maskShowTime;
			if (this.maskShowTime <= this.fTmpTime)
			{
				this.fTmpTime = 0f;
				this.isPlayBtnMask = false;
				this.imgBtnMask.gameObject.SetActive(false);
				this.btnSignIn.interactable = true;
			}
		}
	}

	/// <summary>
	/// A win waits for the award clip plus one second before isFinish allows leaving.
	/// </summary>
	private System.Collections.IEnumerator WaitForShowEgg()
	{
		yield return new UnityEngine.WaitForSeconds(this.fGetEggAnimLen);
		if (this.isGetEgg)
		{
			SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egEggAward, 0.5f);
			this.txtAwardTips.gameObject.SetActive(true);
			this.goAward.SetActive(true);
			this.goLottery.SetActive(false);
			yield return new UnityEngine.WaitForSeconds(this.fEggAwardAnimLen + 1f);
			this.isFinish = true;
		}
		else
		{
			this.goNormal.SetActive(true);
			this.goLottery.SetActive(false);
		}
		yield break;
	}

	private void OnClickBtnSignIn()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		// The click sound plays even when sign-in is refused.
		if (this.maxSignInCount <= this.nSignInCount || this.isPlayBtnMask)
		{
			return;
		}
		this.isPlayBtnMask = true;
		this.imgBtnMask.gameObject.SetActive(true);
		this.imgBtnMask.fillAmount = 0f;
		this.btnSignIn.interactable = false;
		// maxSignInCount must not exceed the number of marks, or this index runs past the end of
		// lstSign.
		this.lstSign[this.nSignInCount].SetActive(true);
		this.nSignInCount++;
		this.nDiamondNumber++;
		this.txtDiamond.text = this.nDiamondNumber.ToString();
	}

	private void OnClickBtnOneDraw()
	{
		if (this.isGetEgg)
		{
			return;
		}
		if (this.nDiamondNumber < this.costDiamond)
		{
			this.grandFather.ShowInfo("钻石数量不足！", 1.5f);
			return;
		}
		this.nDrawOneTime++;
		this.nDiamondNumber -= this.costDiamond;
		this.txtDiamond.text = this.nDiamondNumber.ToString();
		this.goNormal.SetActive(false);
		this.goLottery.SetActive(true);
		// nDrawOneTime is 9 on the ninth single draw, so the argument is false and the egg is
		// certain.
		this.TryGetEgg(this.nDrawOneTime < 9);
	}

	/// <summary>
	/// Costs ten draws and always wins, without advancing nDrawOneTime.
	/// </summary>
	private void OnClickBtnTenDraw()
	{
		if (this.isGetEgg)
		{
			return;
		}
		if (this.nDiamondNumber < this.costDiamond * 10)
		{
			this.grandFather.ShowInfo("钻石数量不足！", 1.5f);
			return;
		}
		this.nDiamondNumber -= this.costDiamond * 10;
		this.txtDiamond.text = this.nDiamondNumber.ToString();
		this.goNormal.SetActive(false);
		this.goLottery.SetActive(true);
		this.TryGetEgg(false);
	}

	private void OnClickBtnBg()
	{
		if (this.isFinish)
		{
			this.grandFather.QuitGamePopup(false, "退出游戏？");
		}
	}

	private void TryGetEgg(bool isNeedRandom)
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egLotteryStart, 0.5f);
		// Integer division sets the odds: an awardProbability of 10 gives Range(0, 10), a
		// one-in-ten chance of 0, while 30 gives 100/30 = 3, a one-in-three chance.
		// awardProbability must be positive, since it is a divisor.
		int draw = UnityEngine.Random.Range(0, 100 / this.awardProbability);
		if (draw == 0 || !isNeedRandom)
		{
			// A miss leaves isGetEgg false, so drawing is allowed again.
			this.isGetEgg = true;
		}
		base.StartCoroutine(this.WaitForShowEgg());
	}
}
