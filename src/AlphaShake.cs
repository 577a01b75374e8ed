using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the attached Outline's alpha to zero and back forever, giving a pulsing outline.
/// </summary>
public class AlphaShake : MonoBehaviour
{

    private Outline myOutline;

	// Use this for initialization
	void Start ()
	{
	    myOutline = GetComponent<Outline>();
        FadeToValue(0f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void FadeToValue(float inValue)
    {
        // 9999 yoyo loops of one second each act as an endless pulse; a Unity Outline component
        // must be on the same object or Start throws.
        myOutline.DOFade(inValue, 1).SetLoops(9999, LoopType.Yoyo);
    }
}
