/*
 * Shows a name and a running total that grows with each ChangeValue call, hiding the number when
 * the initial value marker is notExist.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoTextDesc : MonoBehaviour {

    public string markName;

    public Text nameText;
    public Text valueText;

    public float currentValue;

    public void Init(string _name , string _initValue ,string hasValue = "")
    {
        markName = _name;
        // Resetting the total lets a slot be reused from zero.
        currentValue = 0;

        nameText.text = _name;
        valueText.text = _initValue;

        if(hasValue == "notExist")
        {
            valueText.gameObject.SetActive(false);
        }
    }

    public void ChangeValue(float _changeValue)
    {
        currentValue += _changeValue;
        // Shown with one decimal, e.g. 1.5 then 2 gives "3.5".
        valueText.text = currentValue.ToString("0.0");
    }


	void Start () {
		
	}

    void Update () {
		
	}
}
