using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tag on a fired candy that records its colour for hit checks in the mini-game.
/// </summary>
public class BallController : MonoBehaviour {

    public ColorCategory color;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
