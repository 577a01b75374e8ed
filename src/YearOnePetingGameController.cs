/*
 * Drives a pet-raising mini game inside the house. Enabling it reads the house's current month,
 * starts the game music and resets to the start page; the start button then shows the stage for
 * that month. It also provides helpers for the stages: a timed info banner, a quit popup, spawning
 * character prefabs under a named parent, and passing attack, blood and radio values to a
 * YearOneJulyController child. Quitting hides all stages after 1.5 seconds, then disables this
 * object, which stops the music through OnDisable, and asks the house to refresh its calendar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class YearOnePetingGameController : MonoBehaviour {
    public GameObject infoGo;
    public GameObject gameOverPopup;
    public Text gameOverTips;
    public Button quitGameBtn;
    public Button hiddenPopupBtn;
    public HouseController myHouseController;
    /// <summary>
    /// The month is copied from the house on each enable. StartBtnClick handles only 4 to 11, so
    /// any other month just hides the start page.
    /// </summary>
    public int month = 0;
    public GameObject startPageGo;
    //四月
    public GameObject yearOneGameFatherGo;
    public GameObject yearOneGetEggGo;
    //五月
    public GameObject yearOneEggGo;
    //六月
    public GameObject yearOneBabyGo;
    //7,8,9,10,11
    public GameObject yearOneGirlGo;
    public Button startBtn;   //开始按钮
    public Button NovQuitGameBtn;//新版本返回按钮
    public CharacterImagesController characterImages;
    //女孩类型
    public int GirlType =0;
    private YearOneJulyController son;

    void Awake() {
        // Awake runs before OnEnable, so this reference is ready when OnEnable reads the month.
        myHouseController = GetComponentInParent<HouseController> ();
        // This search covers only active children. SetPetingParam searches again, including
        // inactive ones, if nothing was found here.
        son = GetComponentInChildren<YearOneJulyController> ();
        characterImages = new CharacterImagesController ();
    }

    void OnEnable() {
        month = myHouseController.currentMonth;
        myHouseController.PlayPetingGameMusic (true);
        yearOneEggGo.SetActive (false);
        yearOneBabyGo.SetActive (false);
        yearOneGirlGo.SetActive (false);
        startPageGo.SetActive (true);
        gameOverPopup.SetActive (false);
        NovQuitGameBtn.gameObject.SetActive (false);
    }

    void OnDisable() {
        myHouseController.PlayPetingGameMusic (false);
    }

    // Use this for initialization
    void Start() {
        infoGo.SetActive (false);
        quitGameBtn.onClick.AddListener (OnClickQuitGame);
        hiddenPopupBtn.onClick.AddListener (OnClickHidePopup);
        startBtn.onClick.AddListener (StartBtnClick);
        NovQuitGameBtn.onClick.AddListener (OnClickQuitGame);
    }

    //开始按钮点击
    public void StartBtnClick() {
        SingletonForMono<AudioManager>.Instance.PlayUISound (AudioConfig.egButton, 0.5f);
        startPageGo.SetActive (false);
        // Each case hides the stage of the month before and shows its own.
        switch (month) {
            //游戏4月份
            case 4:
                yearOneGetEggGo.SetActive (true);
                break;
            //游戏5月份
            case 5:
                yearOneGetEggGo.SetActive (false);
                yearOneEggGo.SetActive (true);
                break;
            //游戏6月份
            //游戏7月份
            case 6:case 7:
                yearOneEggGo.SetActive (false);
                yearOneBabyGo.SetActive (true);
                break;
            //游戏8,9,10,11月份
            case 8:case 9:case 10:case 11:
                yearOneBabyGo.SetActive (false);
                yearOneGirlGo.SetActive (true);
                break;
        }

    }

    /// <summary>
    /// Sets the banner text, shows the banner for lastTime seconds and moves it to the last sibling
    /// so it draws over the other UI.
    /// </summary>
    public void ShowInfo(string inStr,float lastTime=1.5f) {

        infoGo.GetComponentInChildren<Text>().text = inStr;
        StartCoroutine(ShowInfoCor(lastTime));
        infoGo.transform.SetAsLastSibling();

    }

    public GameObject InitCharactor(string root,List<GameObject> charactors, Vector2 spawnPoint) {

        // Reads the score from the April stage child. A score up to 30 picks prefab 0, up to 80
        // picks prefab 1 and anything higher picks prefab 2, so 55 gives prefab 1. The list
        // therefore needs at least three entries.
        int offerScore = gameObject.transform.Find("father/Apirl4").gameObject.GetComponent<YearOneFourController>().Score;
        int charactorIndex = 0;
        if (offerScore <= 30) {
            charactorIndex = 0;	//1级
        } else if (offerScore <= 80) {
            charactorIndex = 1;//2级
        } else {
            charactorIndex = 2;//3级
        }

        GameObject go = Instantiate<GameObject>(charactors[charactorIndex]);
        // The parent is looked up by name in the scene. Position and unit scale are set after
        // reparenting, so the spawn point is local to that parent.
        go.transform.SetParent(GameObject.Find(root).transform);
        go.GetComponent<RectTransform>().localPosition = spawnPoint;
        go.GetComponent<RectTransform>().localScale = Vector3.one;

        return go;
    }
    /// <summary>
    /// Spawns the same way as the overload above, but without the score-based choice of prefab.
    /// </summary>
    public GameObject InitCharactor(string root, GameObject charactor, Vector2 spawnPoint) {

        GameObject go = Instantiate<GameObject>(charactor);
        go.transform.SetParent(GameObject.Find(root).transform);
        go.GetComponent<RectTransform>().localPosition = spawnPoint;
        go.GetComponent<RectTransform>().localScale = Vector3.one;

        return go;
    }
    IEnumerator ShowInfoCor(float lastTime) {
        infoGo.SetActive (true);
        yield return new WaitForSeconds (lastTime);
        infoGo.SetActive (false);
    }

    public void QuitGame() {
        ShowInfo("退出游戏", 1.5f);
        StartCoroutine(WaitAndSetFalse());
    }

    /// <summary>
    /// Waiting the same 1.5 seconds as the quit banner lets the message show before the stages are
    /// hidden.
    /// </summary>
    IEnumerator WaitAndSetFalse() {
        yield return new WaitForSeconds (1.5f);
        yearOneGetEggGo.SetActive (false);
        yearOneEggGo.SetActive (false);
        yearOneBabyGo.SetActive (false);
        yearOneGirlGo.SetActive (false);

        gameObject.SetActive (false);
        myHouseController.UpdateCaledar ();
    }


    /// <summary>
    /// isShowHidden decides whether the dismiss button appears. Without it, the popup can only be
    /// left through the quit button.
    /// </summary>
    public void QuitGamePopup(bool isShowHidden = true, string strTips = "退出游戏？") {
        gameOverTips.text = strTips;
        hiddenPopupBtn.gameObject.SetActive (isShowHidden);
        gameOverPopup.SetActive (true);
        gameOverPopup.transform.SetAsLastSibling ();
    }

    public void SetPetingParam(int nAttack,int nBlood,int nRadio) {
        // Falls back to a search that includes inactive children, since the search in Awake skips
        // inactive objects.
        if (null == son) {
            son = GetComponentInChildren<YearOneJulyController> (true);
        }
        son.Attack = nAttack;
        son.Blood = nBlood;
        son.radioValue = nRadio;
    }

    public void ShowNovQuitBtn(bool isShow = true) {
        NovQuitGameBtn.gameObject.SetActive (isShow);
    }

    void OnClickQuitGame() {
        SingletonForMono<AudioManager>.Instance.PlayUISound (AudioConfig.egButton, 0.5f);
        QuitGame ();
    }

    void OnClickHidePopup() {
        SingletonForMono<AudioManager>.Instance.PlayUISound (AudioConfig.egButton, 0.5f);
        gameOverPopup.SetActive (false);
    }

} //YearOnePetingGameController
