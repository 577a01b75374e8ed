/*
 * Pause and settings menu. The icon opens the "on" panel, moves the root to the last sibling so it
 * draws on top, and sets Time.timeScale to 0; "go" hides the panel and restores the scale to 1.
 * The two music buttons swap visibility and switch AudioManager sound off or on. Home and return
 * both close the menu through OnClickBtnGo before they change scene, so the next scene starts
 * unpaused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_SystemSettings : MonoBehaviour {

    Transform tranRoot = null;
    Transform tranOn = null;
    Button btnIcon = null;
    Button btnGo = null;
    Button btnReturn = null;
    Button btnHome = null;
    Button btnMusicOn = null;
    Button btnMusicOff = null;

    Action onHomeCallback = null;

    private void Start()
    {
        tranRoot = transform;
        // The layout expects an "icon" child and an "on" child holding "go", "musicon",
        // "musicoff", "home" and "return".
        tranOn = tranRoot.Find("on");
        btnIcon = tranRoot.Find("icon").GetComponent<Button>();
        btnGo = tranOn.Find("go").GetComponent<Button>();
        btnMusicOn = tranOn.Find("musicon").GetComponent<Button>();
        btnMusicOff = tranOn.Find("musicoff").GetComponent<Button>();
        btnHome = tranOn.Find("home").GetComponent<Button>();
        btnReturn = tranOn.Find("return").GetComponent<Button>();
        btnIcon.onClick.AddListener(OnClickBtnIcon);
        btnGo.onClick.AddListener(OnClickBtnGo);
        btnMusicOn.onClick.AddListener(OnClickBtnMusicOn);
        btnMusicOff.onClick.AddListener(OnClickBtnMusicOff);
        btnHome.onClick.AddListener(OnClickBtnHome);
        btnReturn.onClick.AddListener(OnClickBtnReturn);
        // The starting visibility follows AudioManager.isDisableSound, so only one of the two
        // music buttons is shown.
        if (null != btnMusicOn)
        {
            btnMusicOn.gameObject.SetActive(!SingletonForMono<AudioManager>.Instance.isDisableSound);
        }
        if (null != btnMusicOff)
        {
            btnMusicOff.gameObject.SetActive(SingletonForMono<AudioManager>.Instance.isDisableSound);
        }
    }

    /// <summary>
    /// Only one callback is held; a later registration replaces the earlier one.
    /// </summary>
    public void RegisterGoHomeCallback(Action callback)
    {
        onHomeCallback = callback;
    }

    void OnClickBtnIcon()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        if (null != tranOn)
        {
            tranOn.gameObject.SetActive(true);
        }
        tranRoot.SetAsLastSibling();
        // A scale of 0 freezes Time.deltaTime and WaitForSeconds across the scene until
        // OnClickBtnGo sets it back to 1.
        Time.timeScale = 0f;
    }

    void OnClickBtnGo()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        if (null != tranOn)
        {
            tranOn.gameObject.SetActive(false);
        }
        Time.timeScale = 1f;
    }

    void OnClickBtnMusicOn()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        // The "musicon" button stands for sound being on, so clicking it turns sound off and shows
        // the off button instead.
        if (null != btnMusicOn)
        {
            btnMusicOn.gameObject.SetActive(false);
        }
        if (null != btnMusicOff)
        {
            btnMusicOff.gameObject.SetActive(true);
        }
        SingletonForMono<AudioManager>.Instance.DisableSound();
    }

    void OnClickBtnMusicOff()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        if (null != btnMusicOn)
        {
            btnMusicOn.gameObject.SetActive(true);
        }
        if (null != btnMusicOff)
        {
            btnMusicOff.gameObject.SetActive(false);
        }
        SingletonForMono<AudioManager>.Instance.EnableSound();
    }

    void OnClickBtnHome()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        if (null != onHomeCallback)
        {
            onHomeCallback();
            // Cleared after it runs, so each registration fires at most once.
            onHomeCallback = null;
        }
        OnClickBtnGo();
        SingletonForMono<GameScene>.Instance.ChangeNormalScene("home");
    }

    void OnClickBtnReturn()
    {
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);
        OnClickBtnGo();
        // UIPanelBase's static show count is reset before the scene returns.
        UIPanelBase.ResetTotalShowCount();
        SingletonForMono<GameScene>.Instance.ReturnScene();
    }
}
