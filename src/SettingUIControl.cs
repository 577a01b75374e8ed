/*
 * Wires the home button to switch to the normal scene named home through the GameScene singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingUIControl : MonoBehaviour {

    public Button homeBtn;
    // Use this for initialization
    void Start()
    {
        homeBtn.onClick.AddListener(HomeBtnClick);
    }



    public void HomeBtnClick()
    {
        SingletonForMono<GameScene>.Instance.ChangeNormalScene("home");
    }
}
