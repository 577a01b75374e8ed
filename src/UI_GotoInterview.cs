/*
 * Runs a dress-up level. The boy's clothes and pants are cycled separately with left and right
 * arrows. Each accepted change uses up one "perfect" try and closes a curtain for changingTime.
 * When the curtain opens, the girl's face shows whether the two pieces match. Matching the last
 * suit plays a sound, waits 2 s and calls EndShow. After finishStayTime in Exiting, Update reports
 * a lost heart unless the result was perfect, then closes or hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GotoInterview : UIPanelBase {
    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;

    [Header("换装时间")]
    public float changingTime;

    [Header("套装数量")]
    public int suitNumber;

    [Header("女孩表情数量")]
    public int girlFaceNumber;

    [Header("完美换衣次数")]
    public int perfectTime;

    /// <summary>
    /// Index of the visible clothes; ranges 0..suitNumber-1 and wraps at both ends.
    /// </summary>
    private int clothesIndex;
    /// <summary>
    /// Index of the visible pants, with the same range and wrapping as clothesIndex.
    /// </summary>
    private int pantsIndex;
    /// <summary>
    /// Shared by the Changing and Exiting phases and zeroed at the end of each.
    /// </summary>
    private float fTickTime;
    /// <summary>
    /// Set once both pieces reach the last suit; from then on every arrow click is ignored.
    /// </summary>
    private bool isSuccess;

    /// <summary>
    /// Changed accepts clicks; Changing keeps the curtain closed; Exiting waits before closing;
    /// Close leaves Update idle.
    /// </summary>
    public enum SuitStatus
    {
        Changed,
        Changing,
        Exiting,
        Close,
    }

    private SuitStatus suitStatus;
    /// <summary>
    /// True only if the last suit was reached while perfectTime was still 0 or more.
    /// </summary>
    private bool isPerfect;

    private Transform tranRoot;
    private Button btnLeftChooseClothes;
    private Button btnRightChooseClothes;
    private Button btnLeftChoosePants;
    private Button btnRightChoosePants;
    private Text txtPerfect;
    private Transform tranCurtainClose;
    private List<Transform> lstClothes;
    private List<Transform> lstPants;
    private List<Transform> lstGirl;

    private void Start()
    {
        uiName = "GotoInterviewPopup";
        Show();
    }

    /// <summary>
    /// The two phases are separate ifs. The end of Changing opens the curtain and updates the face,
    /// which may start the closing coroutine.
    /// </summary>
    private void Update()
    {
        if (SuitStatus.Changing == suitStatus)
        {
            fTickTime += Time.deltaTime;
            if (changingTime <= fTickTime)
            {
                suitStatus = SuitStatus.Changed;
                fTickTime = 0;
                RefreshCurtainStatus();
                RefreshGirlStatus();
            }
        }

        if (SuitStatus.Exiting == suitStatus)
        {
            fTickTime += Time.deltaTime;
            if (finishStayTime <= fTickTime)
            {
                suitStatus = SuitStatus.Close;
                fTickTime = 0;
                // When not perfect, the heart is refreshed with false, and the analytics calls
                // send "True" in that case.
                if (!isPerfect)
                {
                    HorizontalSceneManager.instance.RefreshMenuHeart(false);
                }

                SolvoRioManager.ReduceRedHeartEvent("Interview", (!isPerfect).ToString());
                UMengSDKManager.ReduceRedHeartEvent("Interview", (!isPerfect).ToString());
                // If CheckRedHeartNumber returns true the panel closes. Otherwise only the root is
                // hidden, and status Close leaves Update with nothing to do.
                if (HorizontalSceneManager.instance.CheckRedHeartNumber())
                {
                    Close();
                    return;
                }
                tranRoot.gameObject.SetActive(false);
            }
        }
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    /// <summary>
    /// Empties and drops the three lists, then destroys the root 0.1 s later.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (null != lstClothes)
        {
            lstClothes.Clear();
            lstClothes = null;
        }

        if (null != lstPants)
        {
            lstPants.Clear();
            lstPants = null;
        }

        if (null != lstGirl)
        {
            lstGirl.Clear();
            lstGirl = null;
        }

        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }

    /// <summary>
    /// Resets the progress and shows perfectTime as the remaining tries. It finds suits
    /// "boy/clothesN" and "boy/pantsN" for N = 1..suitNumber, with only the first suit visible. A
    /// missing child throws, which is caught and logged.
    /// </summary>
    private void Init()
    {
        try
        {
            if (null == tranRoot)
            {
                tranRoot = transform;
            }

            if (null == tranRoot)
            {
                Debug.LogError("UI_GotoInterview init fail, the root is not found!");
                return;
            }

            isSuccess = false;
            isPerfect = false;
            clothesIndex = 0;
            pantsIndex = 0;
            fTickTime = 0;
            suitStatus = SuitStatus.Changed;

            Transform trancanvas = tranRoot.Find("Panel_Interview");
            btnLeftChooseClothes = trancanvas.Find("clothes_left").GetComponent<Button>();
            btnRightChooseClothes = trancanvas.Find("clothes_right").GetComponent<Button>();
            btnLeftChoosePants = trancanvas.Find("pants_left").GetComponent<Button>();
            btnRightChoosePants = trancanvas.Find("pants_right").GetComponent<Button>();
            txtPerfect = trancanvas.Find("Text").GetComponent<Text>();
            txtPerfect.text = perfectTime.ToString();

            // Each lambda passes (isLeft, isClothes) to the shared handler.
            btnLeftChooseClothes.onClick.AddListener(() => { OnClickChooseClothes(true, true); });
            btnRightChooseClothes.onClick.AddListener(() => { OnClickChooseClothes(false, true); });
            btnLeftChoosePants.onClick.AddListener(() => { OnClickChooseClothes(true, false); });
            btnRightChoosePants.onClick.AddListener(() => { OnClickChooseClothes(false, false); });

            tranCurtainClose = trancanvas.Find("curtainclose");

            lstClothes = new List<Transform>();
            lstPants = new List<Transform>();
            lstGirl = new List<Transform>();

            for(int i=0; i<suitNumber; i++)
            {
                Transform childClothes = trancanvas.Find("boy/clothes" + (i + 1).ToString());
                lstClothes.Add(childClothes);

                Transform childPants = trancanvas.Find("boy/pants" + (i + 1).ToString());
                lstPants.Add(childPants);

                childClothes.gameObject.SetActive(0 == i);
                childPants.gameObject.SetActive(0 == i);
            }

            // RefreshGirlStatus uses faces 0, 1 and 2.
            for(int i=0; i<girlFaceNumber; i++)
            {
                Transform child = trancanvas.Find("girl/face" + (i + 1).ToString());
                lstGirl.Add(child);
            }

            // Both indices start at 0, so with suitNumber 1 this call already picks face 2 and
            // starts closing.
            RefreshCurtainStatus();
            RefreshGirlStatus();
        }
        catch(Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Face 0 means a mismatch, face 1 a matching suit other than the last, and face 2 the last
    /// suit matched. With suitNumber 3: (0,2) gives 0, (1,1) gives 1, and (2,2) gives 2 and starts
    /// the close sequence.
    /// </summary>
    private void RefreshGirlStatus()
    {
        int index = 0;
        if (clothesIndex != pantsIndex)
        {
            index = 0;
        }
        else
        {
            if (clothesIndex != suitNumber - 1)
            {
                index = 1;
            }
            else
            {
                index = 2;
                SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.interviewFinish, 0.5f);
                TryWaitAndClose();
            }
        }

        for(int i=0; i<lstGirl.Count; i++)
        {
            lstGirl[i].gameObject.SetActive(i == index);
        }
    }

    private void TryWaitAndClose()
    {
        StartCoroutine(WaitAndCloseCor());
    }

    /// <summary>
    /// After 2 s, EndShow is called and Exiting lets Update run the finishStayTime countdown.
    /// </summary>
    private IEnumerator WaitAndCloseCor()
    {
        yield return new WaitForSeconds(2);
        EndShow();
        suitStatus = SuitStatus.Exiting;
    }

    /// <summary>
    /// The closed curtain is shown only while Changing and hidden in every other state.
    /// </summary>
    private void RefreshCurtainStatus()
    {
        if (SuitStatus.Changing == suitStatus)
        {
            if (null != tranCurtainClose)
            {
                tranCurtainClose.gameObject.SetActive(true);
            }
        }
        else
        {
            if (null != tranCurtainClose)
            {
                tranCurtainClose.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignored after success and while the curtain is closed. Every accepted click decrements
    /// perfectTime, which may go below 0, while the label stays clamped at 0. Example: perfectTime
    /// 2, then left on clothes and left on pants wrap both pieces from 0 to the last suit, leaving
    /// 0 tries, so the result is perfect.
    /// </summary>
    private void OnClickChooseClothes(bool isLeft, bool isClothes)
    {
        if (isSuccess)
        {
            return;
        }

        if (SuitStatus.Changed != suitStatus)
        {
            return;
        }

        perfectTime--;
        int n = 0 > perfectTime ? 0 : perfectTime;
        txtPerfect.text = n.ToString();

        List<Transform> list = isClothes ? lstClothes : lstPants;
        int index = isClothes ? clothesIndex : pantsIndex;

        list[index].gameObject.SetActive(false);

        if (isLeft)
        {
            // Left wraps from 0 to suitNumber-1. Right wraps using lstClothes.Count for both
            // lists, which Init fills with the same suitNumber entries.
            index = 0 < index ? index - 1 : (suitNumber - 1);
        }
        else
        {
            index = index < lstClothes.Count - 1 ? index + 1 : 0;
        }

        list[index].gameObject.SetActive(true);

        if (isClothes)
        {
            clothesIndex = index;
        }
        else
        {
            pantsIndex = index;
        }

        if ((clothesIndex == (suitNumber - 1)) && (pantsIndex == (suitNumber - 1)))
        {
            isSuccess = true;

            if (0 <= perfectTime)
            {
                isPerfect = true;
            }
        }

        // The curtain closes even on the winning click. The face update that triggers the ending
        // runs only when Update reopens the curtain.
        suitStatus = SuitStatus.Changing;
        RefreshCurtainStatus();
    }

    private void OnClickChooseClothesLeft()
    {
        if (SuitStatus.Changed != suitStatus)
        {
            return;
        }

        if(0 < clothesIndex)
        {
            clothesIndex--;
        }
        else
        {
            clothesIndex = suitNumber - 1;
        }

        lstClothes[clothesIndex].gameObject.SetActive(false); 
        lstClothes[clothesIndex].gameObject.SetActive(true);
        suitStatus = SuitStatus.Changing;
        RefreshCurtainStatus();
    }

    private void OnClickChooseClothesRight()
    {
        if (SuitStatus.Changed != suitStatus)
        {
            return;
        }

        if (clothesIndex < lstClothes.Count - 1)
        {
            clothesIndex++;
        }
        else
        {
            clothesIndex = 0;
        }

        lstClothes[clothesIndex].gameObject.SetActive(false);
        lstClothes[clothesIndex].gameObject.SetActive(true);
        suitStatus = SuitStatus.Changing;
        RefreshCurtainStatus();
    }

    private void OnClickChoosePantsLeft()
    {
        if (SuitStatus.Changed != suitStatus)
        {
            return;
        }

        if(0 < pantsIndex)
        {
            lstPants[pantsIndex--].gameObject.SetActive(false);
            lstPants[pantsIndex].gameObject.SetActive(true);
            suitStatus = SuitStatus.Changing;
            RefreshCurtainStatus();
        }
    }

    private void OnClickChoosePantsRight()
    {
        if (SuitStatus.Changed != suitStatus)
        {
            return;
        }

        if(pantsIndex < lstPants.Count - 1)
        {
            lstPants[pantsIndex++].gameObject.SetActive(false);
            lstPants[pantsIndex].gameObject.SetActive(true);
            suitStatus = SuitStatus.Changing;
            RefreshCurtainStatus();
        }
    }
}
