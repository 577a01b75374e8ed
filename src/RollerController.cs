/*
 * Animates a die: after BeginRoller, Update shows a random face every timeInterval seconds until
 * totalTime has passed. It then settles on the preset targetNum face and calls the popup's
 * EndRollReact 0.1 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RollerController : MonoBehaviour {

    public List<Sprite> pointNumImgList;
    public Image currentImg;

    private RollPopupController fatherPopup; // 用来回调结束后的处理的

    public int targetNum;

    public bool isRunning=false;

    public float timer;

    public float timerTwo;

    public float timeInterval=0.2f;
    public float totalTime = 2;

    void Start()
    {
    }

    void Update()
    {
        if(isRunning)
        {
            Roll();
        }
    }

    public void Init(int inNum,RollPopupController inPopup)
    {
        targetNum = inNum;
        fatherPopup = inPopup;
    }

    public void BeginRoller()
    {
        isRunning = true;
    }

    public void Roll()
    {
        timer += Time.deltaTime;
        if (timer >= timeInterval)
        {
            timer = 0;
            int tmpI=Random.Range(0, 6);
            Debug.print(string.Format("@@@@ the value is : {0} ", tmpI));
            // pointNumImgList needs six sprites, indexes 0 to 5.
            currentImg.sprite = pointNumImgList[tmpI];
            
        }

        timerTwo+= Time.deltaTime;
        if (timerTwo >= totalTime)
        {
            isRunning = false;
            Debug.print(string.Format("@@@@ the value targetNum is : {0} ", targetNum));
            currentImg.sprite = pointNumImgList[targetNum];
            // Started by name, so the string must match the endRoll method.
            StartCoroutine("endRoll");
        }
    }

    IEnumerator endRoll()
    {
        yield return new WaitForSeconds(0.1f);
        fatherPopup.EndRollReact();
    }
}
