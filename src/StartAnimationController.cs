/*
 * Plays two intro animations one after the other, each timed by the length of the first clip in
 * its controller. When both have played, the start button is shown and the skip button is hidden.
 * Both buttons play the button sound and load horizontal scene 0, so skipping just leaves early.
 * Background music starts in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartAnimationController : MonoBehaviour {

    public Animator anim1;
    public Animator anim2;
    public Button startBtn;
    public Button skipBtn;

    private float fAnimTime1;
    private float fAnimTime2;
    private bool isShowAnim1;

    private float fTmpTime;
	// Use this for initialization
	void Start () {
        isShowAnim1 = true;
        // Each duration is the length in seconds of clip 0, so each controller must hold at least
        // one clip, and the timer follows only that clip.
        fAnimTime1 = anim1.runtimeAnimatorController.animationClips[0].length;
        fAnimTime2 = anim2.runtimeAnimatorController.animationClips[0].length;
	    // The start button is hidden until the second animation's time has run out.
	    startBtn.gameObject.SetActive(false);

        startBtn.onClick.AddListener(ClickStart);
        skipBtn.onClick.AddListener(ClickSkip);

        SingletonForMono<AudioManager>.Instance.PlayBackgroundSound(AudioBackgroundConfig.firstAnimation);
	}
	
	// Update is called once per frame
	void Update () {

	  
            // After the second phase the flag returns to true, so the timing cycle repeats and
            // only applies the same activations again.
            if (isShowAnim1)
            {
            fTmpTime += Time.deltaTime;
            if (fAnimTime1 <= fTmpTime)
                {
                    fTmpTime = 0;
                    isShowAnim1 = false;
                    ChangeAnim();
                }
            }else
            {
                fTmpTime += Time.deltaTime;
                if (fAnimTime2 <= fTmpTime)
                {
                    fTmpTime = 0;
                    isShowAnim1 = true;
                    startBtn.gameObject.SetActive(true);
                    skipBtn.gameObject.SetActive(false);
                }
            }
	}

    public void ChangeAnim()
    {
        anim1.gameObject.SetActive(false);
        anim2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Start and skip have the same effect here.
    /// </summary>
    public void ClickStart()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        SingletonForMono<GameScene>.Instance.ChangeHorizontalScene(0);
    }

    public void ClickSkip()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        SingletonForMono<GameScene>.Instance.ChangeHorizontalScene(0);
    }
}
