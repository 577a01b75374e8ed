/*
 * Plays a short two-click dialogue and then closes: Init resets the click count, hooks the
 * background button, finds both speech objects and turns the player around. The first background
 * click shows the girl's line; the second hides both lines, turns the player back and closes the
 * panel after finishStayTime. Close runs once and destroys the panel 0.1 seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_AskCoffee : UIPanelBase
{
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;


    // Comp
    private Transform tranRoot;
    private Transform tranBoyTalk;
    private Transform tranGirlTalk;

    /// <summary>
    /// Counts background clicks; only the values 0 and 1 lead to any action.
    /// </summary>
    private int nClickCount;



    void Start()
    {
        uiName = "AskCoffeePopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        // isClosed from the base class makes repeated calls do nothing.
        if (isClosed)
            return;

        base.Close();

        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }


    private void Init()
    {
        try
        {
            if (null == tranRoot)
            {
                tranRoot = this.transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_AskCoffee init fail, the root is not found!");
                return;
            }

            // Reset on each Show so the dialogue starts from the first click.
            this.nClickCount = 0;
            tranRoot.Find("bg").GetComponent<Button>().onClick.AddListener(this.OnClickBg);
    
            tranBoyTalk = tranRoot.Find("boytalk");
            tranGirlTalk = tranRoot.Find("girltalk");

            HorizontalGroupManager.instance.ShowPlayerTurnback(true);

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void OnClickBg()
    {
        // Clicks after the second are ignored.
        if (this.nClickCount == 0)
        {
            this.nClickCount++;
            tranGirlTalk.gameObject.SetActive(true);
        }
        else if (this.nClickCount == 1)
        {
            this.nClickCount++;
            tranBoyTalk.gameObject.SetActive(false);
            tranGirlTalk.gameObject.SetActive(false);

            // The player is turned back before the delayed close, so it is restored even while the
            // panel lingers.
            HorizontalGroupManager.instance.ShowPlayerTurnback(false);
            
            StartCoroutine(this.WaitForClose());
        }
    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(this.finishStayTime);
        this.Close();
    }
}
