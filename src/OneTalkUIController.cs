/*
 * Shows one dialogue line: Init copies a non-null string into content and ignores null.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneTalkUIController : MonoBehaviour {

    public Text content;
    public Image mydialogueImage;
    public int maxSizeOneRow = 10;

	// Use this for initialization
	void Start () {
		
	}
	
	
    
    public void Init(string inStr)
    {
        if(inStr!=null)
        {
            content.text = inStr.ToString();
        }
    }
}
