using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//为对话提供服务
public class TalkController : MonoBehaviour, IListener
{
    public GameObject otherGoFather;
    public GameObject otherTalkGo;

    public GameObject mineGoFather;
    public GameObject mineTalkGo;
    float timer = 0;
    float timeInterval = 1;
    int otherIndex = 0;
    
    public List<Button> chooseBtnList;
    public ScrollRect scroll;

    public List<string> otherTalkList = new List<string> { "我是史密斯博士", "给你打这个电话是跟你的病有关", "我们目前有一个解决方案，不过还在试验阶段...","你想试试看吗？"};
    public GameObject chooseGo;


    // Start is called before the first frame update
    void Start()
    {
        // Each listener reads its button's label when clicked, so the relabelled text from
        // WaitMineTalk is what gets posted as the player's reply.
        chooseBtnList.ForEach(x => { x.onClick.AddListener(() => { AddMine(x.GetComponentInChildren<Text>().text); }); });
        chooseGo.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > timeInterval)
        {
            AddOther();
            // A huge negative timer stops Update from firing again; after the first line, the next
            // lines come from WaitOtherTalk.
            timer = -1e13f;
        }
    }
    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
       
    }

    public void Answer()
    {
        
    }

    #region 对话体自增
    public void AddOther() 
    { 

        // Reaching this means the player has answered the last line, which ends the conversation
        // instead of adding a bubble.
        if (otherIndex >= otherTalkList.Count)
        {
            OpenPartPara para = new OpenPartPara( 1);
            EventManager.Instance.PostNotification(EVENT_TYPE.FINISH_THIS_PART, this, para);
            gameObject.SetActive(false);
            return;
        }

        GameObject newTalk = Instantiate(otherTalkGo);
        newTalk.transform.SetParent(otherGoFather.transform,false) ;
        newTalk.GetComponentInChildren<Text>().text = otherTalkList[otherIndex];
        // The bubble is activated explicitly so an inactive template still produces a visible
        // bubble.
        newTalk.SetActive(true);
        otherIndex++;
        // The index was just incremented, so this is true when the line just shown was the final
        // one.
        if ( otherIndex >= otherTalkList.Count)
        {
            StartCoroutine(WaitMineTalk(true));
        } 
        else
        {
            StartCoroutine(WaitMineTalk(false));
        }
        OnBottom();
    }
    public IEnumerator WaitMineTalk(bool isEnd) 
    {
        yield return new WaitForSeconds(1f);
        if (isEnd) { 
            // Passing true lets the search find labels under inactive objects, since chooseGo is
            // still hidden here. At least two buttons are needed.
            chooseBtnList[0].GetComponentInChildren<Text>(true).text = "你是认真的吗？";
            chooseBtnList[1].GetComponentInChildren<Text>(true).text = "天呐我为什么不愿意。";
            yield return new WaitForSeconds(1f);
        }
        chooseGo.SetActive(true);
        
    }
    public void AddMine(string inText) 
    {
        GameObject newTalk = Instantiate(mineTalkGo);
        newTalk.transform.SetParent(mineGoFather.transform, false);
        newTalk.GetComponentInChildren<Text>().text = inText;
        newTalk.SetActive(true);
        StartCoroutine(WaitOtherTalk());
        OnBottom();
    }
    public IEnumerator WaitOtherTalk() 
    {
        // The choices are hidden before the wait so a second reply can't be sent while the next
        // line is pending.
        chooseGo.SetActive(false);
        yield return new WaitForSeconds(1.2f);
        AddOther();
    }
    public void OnBottom() 
    {
    }
    #endregion


}
