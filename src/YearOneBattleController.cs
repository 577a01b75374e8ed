/*
 * Timed auto-battle between the player's character and a monster chosen by month. OnEnable takes
 * the enemy settings from enemyList[month - 8] and the character's blood and attack from the
 * parent YearOneJulyController. Update then starts an AutoBattle coroutine every timeInterval
 * seconds. In each round the character attacks, and 1 s later the monster attacks; each hit lands
 * 0.6 s after its attack through the EnemyBlood or AvtorBlood setter. The setters clamp at zero,
 * refresh the slider and text, and at zero stop the fight and start PauseAndQuit, which returns to
 * base 1.5 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Settings for one month's enemy, set in the inspector, including that enemy's own slider and
/// text.
/// </summary>
[Serializable]
public class EnemyDataClass
{
    public int blood;
    public int attack;
    public Animator enemy;
    public Slider slider;
    public Text desc;
}
public class YearOneBattleController : MonoBehaviour
{
    //my attr

    public GameObject avtorGo;
    public int enemyAttack;
    public int enemyBlood;
    public int maxEnemyBlood;
    public int avtorAttack;
    public int avtorBlood;
    public Slider avtorSlider;
    public Text avtorBloodDesc;
    public float timer;
    public float timeInterval;
    public YearOneJulyController father;



    public GameObject infoGo;
    public List<EnemyDataClass> enemyList;


    public bool isFight = true;
    EnemyDataClass currentEnemy;
    Animator currentMonster;
    Slider enemySlider;
    Text enemyBloodDesc;
    public YearOnePetingGameController grandFather;
    int numBattle = 0;
    DOTweenAnimation[] avtorTweenAnim;

    #region ------- publicly function -------

    public int EnemyBlood
    {
        get { return enemyBlood; }
        set
        {
            // Blood is clamped at zero: 5 minus an attack of 8 is stored as 0, shows "0 / max" and
            // ends the fight as a win.
            enemyBlood = value > 0 ? value : 0;
            if (null != enemySlider)
            {
                enemySlider.value = enemyBlood;
            }
            if (null != enemyBloodDesc)
            {
                enemyBloodDesc.text = enemyBlood.ToString() + " / " + maxEnemyBlood.ToString();
            }
            if (enemyBlood <= 0)
            {
                PauseAndQuit(true);
                isFight = false;
            }

        }
    }
    public int AvtorBlood
    {
        get { return avtorBlood; }
        set
        {
            // Unlike EnemyBlood, there are no null checks here, so avtorSlider and avtorBloodDesc
            // must be assigned.
            avtorBlood = value > 0 ? value : 0;
            avtorSlider.value = avtorBlood;
            avtorBloodDesc.text = avtorBlood.ToString() + " / " + avtorSlider.maxValue.ToString();
            if (avtorBlood <= 0)
            {
                PauseAndQuit(false);
                isFight = false;
            }
        }
    }
    #endregion

    #region  ------- private function ------

    #endregion



    #region -------- basic methods ---------



    // Use this for initialization
    void Awake()
    {
        // GetComponentInParent also checks this object before walking up its parents.
        father = GetComponentInParent<YearOneJulyController>();
        grandFather = GetComponentInParent<YearOnePetingGameController>();
    }

    void OnEnable()
    {
        if (grandFather.characterImages != null)
        {
            grandFather.characterImages.InitImage(avtorGo, grandFather.GirlType, 0);
        }


        // Month 8 maps to enemyList[0]. A month outside the list keeps whatever currentEnemy an
        // earlier enable set.
        if (0 <= (grandFather.month - 8) && (grandFather.month - 8) < enemyList.Count)
        {
            currentEnemy = enemyList[grandFather.month - 8];
        }
        if (currentEnemy != null)
        {
            // Hides the monster shown last time before switching to the new one.
            if (null != currentMonster)
            {
                currentMonster.gameObject.SetActive(false);
            }
            maxEnemyBlood = currentEnemy.blood;
            enemyAttack = currentEnemy.attack;
            enemySlider = currentEnemy.slider;
            enemyBloodDesc = currentEnemy.desc;
            currentMonster = currentEnemy.enemy;
            currentMonster.gameObject.SetActive(true);
            currentMonster.Play("idle");
        }
        if (null != enemySlider)
        {
            enemySlider.maxValue = maxEnemyBlood;
        }
        // Setting blood through the properties refreshes the sliders and texts. A maximum of 0
        // ends the fight at once.
        EnemyBlood = maxEnemyBlood;
        // maxValue is set first so the blood text shows the right maximum.
        avtorSlider.maxValue = father.blood;
        AvtorBlood = father.blood;
        avtorAttack = father.attack;
        isFight = true;
        grandFather.ShowNovQuitBtn(false);
        PauseAndBegin();
    }

    void Start()
    {
        // Index 0 is used for the attack tween and indices 1 and 2 for the hit tweens, so three
        // components are expected.
        avtorTweenAnim = avtorGo.GetComponents<DOTweenAnimation>();
        for (int i = 0; i < avtorTweenAnim.Length; i++)
        {
            print(avtorTweenAnim[i].name + " " + avtorTweenAnim[i].animationType);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isFight)
            return;
        timer += Time.deltaTime;
        if (timer >= timeInterval)
        {
            timer = 0;
            // A round takes about 1.6 s: 1 s between the two attacks, then 0.6 s before the second
            // hit lands. A shorter timeInterval starts a new round while the previous one is still
            // running.
            StartCoroutine(AutoBattle());
        }

    }
    #endregion

    void PauseAndBegin()
    {

        StartCoroutine(WaitAndBegin());
    }


    IEnumerator WaitAndBegin()
    {
        print("i am in ");
        yield return new WaitForSeconds(0.8f);
    }


    void PauseAndQuit(bool isWin = false)
    {
        if (isWin)
        {
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egBattleSuccess, 0.5f);
            grandFather.ShowInfo("战斗胜利", 1.5f);
        }
        else
        {
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egBattleFail, 0.4f);
            avtorGo.GetComponent<Animator>().SetTrigger("fail");
            grandFather.ShowInfo("战斗失败", 1.5f);
        }
        StartCoroutine(WaitAndReturn(isWin));
    }


    IEnumerator WaitAndReturn(bool isWin)
    {
        yield return new WaitForSeconds(1.5f);
        if (!isWin)
        {
            father.ReturnToBase(false);
            // Losses are counted only in months 10 and 11, and the count stays across enables. In
            // month 11, two counted losses show the quit button.
            if (grandFather.month == 10 || grandFather.month == 11)
            {
                numBattle++;
                if (grandFather.month == 11)
                {
                    if (numBattle >= 1)
                    {
                    }
                    if (numBattle >= 2)
                    {
                        grandFather.ShowNovQuitBtn(true);
                    }
                }
            }
        }
        else
        {
            father.ReturnToBase(true);
            grandFather.QuitGame();
            numBattle = 0;
        }

    }

    IEnumerator AutoBattle()
    {
        if (isFight)
        {
            AttackEnemy();
        }
        yield return new WaitForSeconds(1);
        // Checked again after the wait. The character's hit lands at 0.6 s, so a monster it killed
        // does not strike back at 1 s.
        if (isFight)
        {
            EnemyAttackMe();
        }
    }
    
    void EnemyAttackMe()
    {
        if (null != currentMonster)
        {
            currentMonster.gameObject.GetComponent<DOTweenAnimation>().DORestart();
            currentMonster.Play("attack");
        }
        StartCoroutine(OpearateBlood(false));
    }

    void AttackEnemy()
    {
        avtorTweenAnim[0].DORestartById("1");
        // Started by name with 0.1 s, so the animator's attack trigger fires just after the tween
        // begins.
        StartCoroutine("PlayAnimAfterTime", 0.1f);
        StartCoroutine(OpearateBlood());
    }

    IEnumerator PlayAnimAfterTime(float t)
    {
        yield return new WaitForSeconds(t);
        avtorGo.GetComponent<Animator>().SetTrigger("attack");

    }



    /// <summary>
    /// Damage lands 0.6 s after the call. isAvtor true means the character hits the monster.
    /// </summary>
    IEnumerator OpearateBlood(bool isAvtor = true)
    {
        yield return new WaitForSeconds(0.6f);
        if (isAvtor)
        {
            EnemyBlood = EnemyBlood - avtorAttack;
            if (null != currentMonster)
            {
                currentMonster.Play("hit");
            }
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egHitMonster, 0.5f);
        }
        else
        {
            AvtorBlood = AvtorBlood - enemyAttack;
            SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.egHitGirl, 0.5f);
            PlayEnemyAttackEffect();

        }

    }

    void PlayEnemyAttackEffect()
    {
        // avtorTweenAnim stays null until Start has run.
        if (null == avtorTweenAnim)
        {
            return;
        }
        avtorTweenAnim[1].DORestartById("2");
        avtorTweenAnim[2].DORestartById("3");
    }
}
