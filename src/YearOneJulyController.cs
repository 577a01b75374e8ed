/// <summary>
/// Runs a base screen with training and battle sub-screens and a boost button. It displays attack,
/// blood and a score of Attack * 5 + Blood, each shown at no more than 99999. ReturnToBase shows
/// the base view and snaps the shown numbers to the real ones through UpdateData. ChargeMoneyClick
/// adds random attack and blood scaled by radioValue, then UpdateData counts the shown numbers up
/// one step every 0.02 s. A filling mask locks the boost for maskShowTime after each use, and the
/// boost button is shown only from month 9.
/// </summary>
public class YearOneJulyController : UnityEngine.MonoBehaviour
{
	public int attack;

	public int blood;

	public int score;

	/// <summary>
	/// Shown values; during a boost they trail Attack and Blood.
	/// </summary>
	public int disp_attack;

	public int disp_blood;

	/// <summary>
	/// A display cap only; the stored values are not limited.
	/// </summary>
	private static readonly int maxShowValue = 99999;

	public int cmAddAttackMin;

	public int cmAddAttackMax;

	public int cmAddBloodMin;

	public int cmAddBloodMax;

	public float maskShowTime;

	public UnityEngine.GameObject baseGo;

	public UnityEngine.GameObject trainGo;

	public UnityEngine.GameObject battleGo;

	public UnityEngine.UI.Button trainBtn;

	public UnityEngine.UI.Button battleBtn;

	public UnityEngine.UI.Button chargeMoneyBtn;

	public UnityEngine.UI.Image imgBtnMask;

	public UnityEngine.UI.Text attackText;

	public UnityEngine.UI.Text bloodText;

	public UnityEngine.UI.Text scoreText;

	private YearOnePetingGameController grandFather;

	/// <summary>
	/// Multiplier for both boost rolls.
	/// </summary>
	public int radioValue;

	private bool isPlayBtnMask;

	private float fTmpTime;

	private int nDiffAttack;

	private int nDiffBlood;

	public int Attack
	{
		get
		{
			return this.attack;
		}
		set
		{
			this.attack = value;
		}
	}

	public int Blood
	{
		get 
		{ 
			return this.blood; 
		}
		set
		{
			this.blood = value;
		}
	}

	private void Awake()
	{
		this.grandFather = base.GetComponentInParent<YearOnePetingGameController>();
	}

	private void Start()
	{
		this.trainBtn.onClick.AddListener(this.TrainBtnClick);
		this.battleBtn.onClick.AddListener(this.BattleBtnClick);
		this.chargeMoneyBtn.onClick.AddListener(this.ChargeMoneyClick);
		this.ReturnToBase(false);
		this.score = this.Attack * 5 + this.Blood;
		// For example, Attack 20000 and Blood 1 give 100001, which is shown as 99999.
		this.scoreText.text = ((YearOneJulyController.maxShowValue < this.score) ? YearOneJulyController.maxShowValue : this.score).ToString();
	}

	private void OnEnable()
	{
		this.trainBtn.interactable = true;
		this.battleBtn.interactable = true;
		// In month 8 both girl images get the parent's GirlType and the base one plays showup, so
		// both views need a child named girl.
		if (this.grandFather.month == 8)
		{
			System.Collections.Generic.List<UnityEngine.Transform> list = new System.Collections.Generic.List<UnityEngine.Transform>
			{
				this.trainGo.transform.Find("girl"),
				this.baseGo.transform.Find("girl")
			};
			if (this.grandFather.characterImages != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					this.grandFather.characterImages.InitImage(list[i].gameObject, this.grandFather.GirlType, 2);
				}
				this.grandFather.characterImages.ComeOnStage(this.baseGo.transform.Find("girl").gameObject, "showup");
			}
		}
		this.chargeMoneyBtn.gameObject.SetActive(9 <= this.grandFather.month);
	}

	private void Update()
	{
		if (this.isPlayBtnMask)
		{
			this.fTmpTime += UnityEngine.Time.deltaTime;
			// Fills from 0 to 1 over maskShowTime, then re-enables the boost.
			this.imgBtnMask.fillAmount = this.fTmpTime / this.maskShowTime;
			if (this.maskShowTime <= this.fTmpTime)
			{
				this.fTmpTime = 0f;
				this.isPlayBtnMask = false;
				this.imgBtnMask.gameObject.SetActive(false);
				this.chargeMoneyBtn.interactable = true;
			}
		}
	}

	private void TrainBtnClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		this.baseGo.SetActive(false);
		this.battleGo.SetActive(false);
		this.trainGo.SetActive(true);
	}

	private void BattleBtnClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		this.baseGo.SetActive(false);
		this.battleGo.SetActive(true);
		this.trainGo.SetActive(false);
	}

	private void ChargeMoneyClick()
	{
		SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egButton, 0.5f);
		if (this.isPlayBtnMask)
		{
			return;
		}
		this.isPlayBtnMask = true;
		this.imgBtnMask.gameObject.SetActive(true);
		this.imgBtnMask.fillAmount = 0f;
		this.chargeMoneyBtn.interactable = false;
		// The int overload excludes the max, so +1 makes both bounds inclusive: a min of 1 and a
		// max of 3 give 1 to 3.
		int addAttack = UnityEngine.Random.Range(this.cmAddAttackMin, this.cmAddAttackMax + 1);
		int addBlood = UnityEngine.Random.Range(this.cmAddBloodMin, this.cmAddBloodMax + 1);
		this.Attack += addAttack * this.radioValue;
		this.Blood += addBlood * this.radioValue;
		// The score text is updated only once the shown values catch up.
		this.score = this.Attack * 5 + this.Blood;
		this.ChargeMoneyUpdate();
	}

	/// <summary>
	/// With isBtnDisable true, train and battle stay disabled until the next OnEnable.
	/// </summary>
	public void ReturnToBase(bool isBtnDisable = false)
	{
		if (isBtnDisable)
		{
			this.trainBtn.interactable = false;
			this.battleBtn.interactable = false;
		}
		this.baseGo.SetActive(true);
		this.battleGo.SetActive(false);
		this.trainGo.SetActive(false);
		base.StartCoroutine(this.UpdateData(false));
	}

	public void ChargeMoneyUpdate()
	{
		base.StartCoroutine(this.UpdateData(true));
	}

	/// <summary>
	/// Snap mode copies the real values and redraws once. Charge mode raises each shown value by
	/// one per pass and sets the score text only when both match. A pass restarts itself after 0.02
	/// s while a shown value differs, so a gain of 3 attack and 50 blood takes 50 passes, about a
	/// second.
	/// </summary>
	private System.Collections.IEnumerator UpdateData(bool isCharge)
	{
		if (isCharge)
		{
			if (this.disp_attack < this.Attack)
			{
				this.disp_attack++;
			}
			if (this.disp_blood < this.Blood)
			{
				this.disp_blood++;
			}
			if (this.disp_attack == this.Attack && this.disp_blood == this.Blood)
			{
				if (YearOneJulyController.maxShowValue < this.score)
				{
					this.scoreText.text = YearOneJulyController.maxShowValue.ToString();
				}
				else
				{
					this.scoreText.text = this.score.ToString();
				}
			}
		}
		else
		{
			this.disp_blood = this.Blood;
			this.disp_attack = this.Attack;
			this.score = this.Attack * 5 + this.Blood;
			if (YearOneJulyController.maxShowValue < this.score)
			{
				this.scoreText.text = YearOneJulyController.maxShowValue.ToString();
			}
			else
			{
				this.scoreText.text = this.score.ToString();
			}
		}
		// Shown values above the cap display as 99999.
		if (YearOneJulyController.maxShowValue < this.disp_blood)
		{
			this.bloodText.text = YearOneJulyController.maxShowValue.ToString();
		}
		else
		{
			this.bloodText.text = this.disp_blood.ToString();
		}
		if (YearOneJulyController.maxShowValue < this.disp_attack)
		{
			this.attackText.text = YearOneJulyController.maxShowValue.ToString();
		}
		else
		{
			this.attackText.text = this.disp_attack.ToString();
		}
		yield return new UnityEngine.WaitForSeconds(0.02f);
		if (this.disp_attack != this.Attack || this.disp_blood != this.Blood)
		{
			base.StartCoroutine(this.UpdateData(true));
		}
		yield break;
	}
}
