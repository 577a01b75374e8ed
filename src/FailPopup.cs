/*
 * Wires the return button in Start so a click loads the scene named "home", replacing the current
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FailPopup : MonoBehaviour {
	public Text failText;
	public Image failImage;
	public Button returnBtn;

	void Start () {
		returnBtn.onClick.AddListener (BackHome);
	}

	void Update () {
	}

	public void Init(string deadDesc)
	{
	}

	public void BackHome()
	{
		SceneManager.LoadScene ("home");
	}
}
