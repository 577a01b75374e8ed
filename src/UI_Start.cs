/*
 * Plays the opening of the scene chosen by the static sceneID. If animInfo has an entry for that
 * ID, its animation root is shown. After the first clip's length, the root is hidden and the mask
 * image is shown. Otherwise the mask is shown at once. Init pauses the background sound, which
 * resumes with the scene's track when the mask appears, if the ID has one. Completion of the
 * mask's DOTweenAnimation closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_Start : UIPanelBase
{
    [System.Serializable] public class StartAnimInfo
    {
        public int sceneID;
        public GameObject root;
        public Animator anim;
    }

    /// <summary>
    /// Static, so it must be set through RefreshSceneID before this panel's Init runs. It is read
    /// again when the start animation finishes.
    /// </summary>
    public static int sceneID;
    [Header("开场动画配置信息")]
    public List<StartAnimInfo> animInfo;

    private Dictionary<int, int> dicBackgroundSound;
    private float fDuration;
    private Transform tranRoot;
    private Transform tranMask;
    private StartAnimInfo info;

    public UI_Start()
    {
        // Only scene IDs 0, 2 and 3 have a background track. For any other ID, such as 1, the
        // sound stays paused.
        dicBackgroundSound = new Dictionary<int, int>()
        {
            { 0 , AudioBackgroundConfig.level0},
            { 2 , AudioBackgroundConfig.level2},
            { 3 , AudioBackgroundConfig.level3},
        };
    }

    private void Start()
    {
        uiName = "StartPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        base.Close();
        if(null != tranRoot)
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
                tranRoot = transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_Start init fail, the root is not found!");
                return;
            }

            SingletonForMono<AudioManager>.Instance.PauseBackgroundSound();
            tranMask = tranRoot.Find("Image");
            var tween = tranMask.GetComponent<DG.Tweening.DOTweenAnimation>();
            // Enabled so the onComplete listener added next is used. The end of the mask's tween
            // is what calls Close.
            tween.hasOnComplete = true;
            tween.onComplete.AddListener(OnMaskShowComplete);

            info = TryGetStartAnimInfo();
            if(null != info)
            {
                // The wait is set by the first clip of the animator's controller alone. A
                // controller with no clips throws here, the catch logs it, and the root stays
                // hidden.
                fDuration = info.anim.runtimeAnimatorController.animationClips[0].length;
                info.root.SetActive(true);
                StartCoroutine(WaitForStartAnimComplete());
            }
            else
            {
                tranMask.gameObject.SetActive(true);
                int SoundID;
                if (dicBackgroundSound.TryGetValue(sceneID, out SoundID))
                {
                    SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(SoundID);
                    SingletonForMono<AudioManager>.Instance.UnPauseBackgroundSound();
                }
            }
            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Init exception: " + e.ToString());
        }
    }

    IEnumerator WaitForStartAnimComplete() 
    {
        yield return new WaitForSeconds(fDuration);
        info.root.SetActive(false);
        tranMask.gameObject.SetActive(true);
        int nSoundID;
        if (dicBackgroundSound.TryGetValue(sceneID, out nSoundID))
        {
            SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(nSoundID);
            SingletonForMono<AudioManager>.Instance.UnPauseBackgroundSound();
        }
    }

    private void OnMaskShowComplete()
    {
        Close();
    }

    private StartAnimInfo TryGetStartAnimInfo()
    {
        // Returns the first entry whose sceneID matches, so a later entry with the same ID is
        // never used. Returns null when none matches.
        for(int index = 0; index < animInfo.Count; index ++)
        {
            if(animInfo[index].sceneID == sceneID)
            {
                return animInfo[index];
            }
        }
        return null;
    }

    public static void RefreshSceneID(int nID) 
    {
        sceneID = nID;
    }
}
