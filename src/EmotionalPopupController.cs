/*
 * A popup with a close button that only deactivates it. Each time it is disabled, it unregisters
 * its own GameObject from the board's UI parent. The board is found in Awake through the object
 * tagged "Board", so that object must exist when the popup wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EmotionalPopupController : MonoBehaviour {

    public int maxValue = 200;
    public Image point;
    public Image pointAcceleration;
    private Board myBoard;
    private List<float> speedLocList = new List<float>()
    {
        -25,
        -12.5f,
        0
    };
    public Button closeBtn;

    #region Mono

    void Awake()
    {
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        myBoard.myUIFather.UnregisterPopup(this.gameObject);
    }

    // Use this for initialization
    void Start () {
        closeBtn.onClick.AddListener(close);
	}
	
    // Update is called once per frame
	void Update () {
	    
	}

    #endregion

    public void close()
    {
        this.gameObject.SetActive(false);
    }


}
