/*
 * Fills the self screen from the Board. Four property grades are shown as labels. Each shown tag
 * gets one button, in list order, and clicking it shows that tag's description. The screen
 * rebuilds each time it is enabled and whenever a TAG_CHANGE event arrives; it registers for that
 * event in Awake. Every rebuild hides the description text again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelfUIController : MonoBehaviour, IListener {

    public Text selfAwareText;
    public Text imaginationText;
    public Text conscienceText;
    public Text independText;
    public List<Button> tagBtnList;

    private Board myBoard;
    public List<Sprite> emotionalVSpriteList;
    public Image emotionalVImg;
    public Text infoText;

    private void Awake()
    {
        // Awake runs before OnEnable, so myBoard is set before the first Init reads it; the scene
        // must contain an object tagged Board.
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
        EventManager.Instance.AddListener(EVENT_TYPE.TAG_CHANGE, this);
    }

	// Use this for initialization
	void Start () {
		
	}
    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        print("Self 界面 ～ ");
        var tmpProprety = myBoard.myProprety;
        this.selfAwareText.text = tmpProprety.SelfAwareness.ToFriendlyString();
        this.imaginationText.text = tmpProprety.Imagination.ToFriendlyString();
        this.conscienceText.text = tmpProprety.Conscience.ToFriendlyString();
        this.independText.text = tmpProprety.IndependentWill.ToFriendlyString();

        //Init Tag
        tagBtnList.ForEach(x =>
        {
            x.gameObject.SetActive(false);
            x.onClick.RemoveAllListeners();
        });
        var tmpTagList = this.myBoard.myTagController.myTagList;
        // i counts filled buttons and j counts list entries, so the third shown tag goes to button
        // 2 whatever its list index; the list needs at least as many buttons as there are shown
        // tags.
        var i = 0;
        for (int j = 0; j < tmpTagList.Count; j++)
        {
            if (tmpTagList[j].isShow)
            {
                this.tagBtnList[i].gameObject.GetComponentInChildren<Text>().text = tmpTagList[j].myTag.ToFriendlyString();
                this.tagBtnList[i].gameObject.SetActive(true);
                // A copy of j is taken so each closure keeps its own index, not the loop
                // variable's final value; the handler reads the list entry when the button is
                // clicked.
                int tmp = j;
                // Init removed the button's old listener above, so one click shows one tag.
                this.tagBtnList[i].onClick.AddListener(() => { this.tagBtnClick(tmpTagList[tmp]); });
                i++;
            }
        }

        

        SetImage();

        this.infoText.gameObject.SetActive(false);
    }

    public void SetImage()
    {
    }

    /// <summary>
    /// The description stays visible until the next Init hides it.
    /// </summary>
    public void tagBtnClick(TagStruct tmpTag)
    {
        this.infoText.text = tmpTag.desc.ToString();
        this.infoText.gameObject.SetActive(true);
    }
	

    public void OnEvent(EVENT_TYPE eventType,Component sender,Object param = null)
    {
        switch (eventType)
        {
            // Init also runs when this event arrives while the screen is disabled, because the
            // listener stays registered from Awake.
            case EVENT_TYPE.TAG_CHANGE:
                {
                    Init();
                }
                break;
            default:
                break;
        }
    }
}
