using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour of its own yet.
/// </summary>
public class ShowButton : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
