using UnityEngine;
using DG.Tweening;

/// <summary>
/// Has no behaviour of its own; it only marks an object for lookup or later use.
/// </summary>
public class ReadAirPopup : MonoBehaviour
{
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
