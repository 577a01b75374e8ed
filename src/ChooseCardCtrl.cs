/*
 * Card-picking screen: Init parents each offered card under its slot with its Card component
 * disabled, and a button click posts the chosen card as BUILD_OPERATE_CARD, destroys every offered
 * card and hides the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChooseCardCtrl : MonoBehaviour ,ICardListener{


    //选牌第一界面入口

    public GameObject pos1;
    public GameObject pos2;
    public GameObject target1;
    public GameObject target2;
    public Button btn1;
    public Button btn2;
    public List<GameObject> posList;
    public List<GameObject> targetList;
    public List<Button> buttonList;
    

    
    // Use this for initialization
    void Start () {

        for (int i = 0; i < buttonList.Count; i++)
        {
            // A copy of i, so each listener keeps its own button index instead of sharing the loop
            // variable.
            int tmp = i;
            buttonList[tmp].onClick.AddListener(delegate {
                this.OnClickBtn(tmp);
            });

        }

    }

    public void Init(List<GameObject> inGoList)
    {
        //将卡片放置在指定位置
        for (int i = 0; i < posList.Count; i++)
        {
            // inGoList and targetList need at least as many entries as posList; extra entries in
            // inGoList are ignored.
            targetList[i] = inGoList[i];
            targetList[i].transform.SetParent(posList[i].transform, false);
            targetList[i].transform.localPosition = Vector3.zero;
            targetList[i].GetComponent<Card>().enabled = false;
            targetList[i].SetActive(true);
        }

        
    }

    //处理点击事件，将被点击的卡片派发出去，销毁所有候选卡片，并隐藏自身
    public void OnClickBtn(int index)
    {
        //被点击的卡片被派发到事件中.然后卡片被销毁
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        // Posted before the Destroy calls, which Unity defers to the end of the frame, so
        // listeners still receive a live object.
        CardEventManager.Instance.PostNotification(CARD_EVENT_TYPE.BUILD_OPERATE_CARD, this, targetList[index]);
        targetList.ForEach(x => { Destroy(x); });


        this.gameObject.SetActive(false);
    }

    #region CardEvent 响应
    public void OnEvent(CARD_EVENT_TYPE eventType, Component sender, Object param = null)
    {

    }
    #endregion

}
