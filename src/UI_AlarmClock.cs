/*
 * Runs the alarm clock panel: on Start it shows itself and Init wires a desk clock button and a
 * second clock button that appears after three seconds. Clicking that button hides it and starts
 * the mini game; when the game reports over, the desk reappears and its clock tween plays.
 * Clicking the desk clock pauses the tween and closes the panel after finishStayTime. Close runs
 * once, disposes the mini game, shows the player again, swaps the quilt scene objects and destroys
 * the panel 0.1 seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_AlarmClock : UIPanelBase {

    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("小游戏")]
    public MiniGameBase minigame;



    // Path
    private static readonly string boyinquilt = "Group1/Horizontal/Farthest/bgFarthest8/boyinquilt";
    // Hidden until Close, so looked up beside boyinquilt: GameObject.Find sees only active objects
    private static readonly string emptyquilt = "quilt";


    // Comp
    private Transform tranRoot;
    private Transform tranDesk;
    private Button btnClock;

    private DOTweenAnimation tweenAnim;



    void Start()
    {
        uiName = "AlarmClockPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // isClosed from the base class keeps a second Close from disposing and swapping again.
        if (isClosed)
            return;

        base.Close();

        if (null != minigame)
        {
            minigame.OnDispose();
        }

        HorizontalGroupManager.instance.ShowPlayer(true);

        // Closing hides the quilt object with the boy and shows the sibling quilt object in its
        // place.
        GameObject goBoyInQuilt = GameObject.Find(boyinquilt);
        goBoyInQuilt.SetActive(false);

        GameObject goEmptyQuilt = goBoyInQuilt.transform.parent.Find(emptyquilt).gameObject;
        goEmptyQuilt.SetActive(true);

        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }


    private void Init()
    {
        // Any missing child throws, is logged here, and stops the rest of the setup, e.g. without
        // "desk" no button is wired.
        try
        {
            if (null == tranRoot)
            {
                tranRoot = this.transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_AlarmClock init fail, the root is not found!");
                return;
            }

            if (null != minigame)
            {
                minigame.OnInit();
                // Registered before the game starts, so its end always reaches OnMiniGameover.
                minigame.RegisterGameover(this.OnMiniGameover);
            }

            tranDesk = tranRoot.Find("desk");

            // Btn
            Button clockBtn = tranDesk.Find("clock").GetComponent<Button>();
            clockBtn.onClick.AddListener(this.OnClickDesk);

            tweenAnim = clockBtn.GetComponent<DOTweenAnimation>();

            btnClock = tranRoot.Find("clock").GetComponent<Button>();
            btnClock.onClick.AddListener(this.OnClickBtn);
            StartCoroutine(this.WaitForShowBtn());


            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnClickBtn()
    {
        btnClock.gameObject.SetActive(false);
        if (null != minigame)
        {
            minigame.OnStart();
        }
    }

    private void OnClickDesk()
    {
        tweenAnim.DOPause();
        StartCoroutine(this.WaitForCloseUI());
    }

    /// <summary>
    /// Success and failure are handled the same way.
    /// </summary>
    private void OnMiniGameover(bool isSuccess)
    {
        tranDesk.gameObject.SetActive(true);
        tweenAnim.DOPlay();
    }


    private IEnumerator WaitForShowBtn()
    {
        yield return new WaitForSeconds(3.0f);
        btnClock.gameObject.SetActive(true);
    }


    private IEnumerator WaitForCloseUI()
    {
        yield return new WaitForSeconds(this.finishStayTime);
        this.Close();
    }
}
