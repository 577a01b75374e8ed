/*
 * Drives an incoming-call panel. Answering posts FINISH_THIS_PART with a phone-category parameter,
 * declining posts OPEN_PART with a 1.6 parameter, and either choice hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneController : MonoBehaviour, IListener
{
    public Text timeText;
    public Button answerBtn;
    public Button notAnswerBtn;
    public Text phoneWhoText;

    // Start is called before the first frame update
    void Start()
    {
        notAnswerBtn.onClick.AddListener(NotAnswerPhone);
        answerBtn.onClick.AddListener(AnswerClicked);
    }

    #region 按钮响应

    public void AnswerClicked() 
    {
        OpenPartPara para = new OpenPartPara(PART_CATEGORY.PHONE,1);
        EventManager.Instance.PostNotification(EVENT_TYPE.FINISH_THIS_PART,this, para);
        // The notification is posted before the panel is hidden. NotAnswerPhone hides the panel
        // first and then posts.
        this.gameObject.SetActive(false);
    }

    public void NotAnswerPhone() 
    {
        this.gameObject.SetActive(false);
        OpenPartPara para = new OpenPartPara(1.6f);
        EventManager.Instance.PostNotification(EVENT_TYPE.OPEN_PART, this, para);
    }

    #endregion

    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
        
    }
}
