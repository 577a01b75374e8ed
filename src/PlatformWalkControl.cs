/*
 * Holds an inspector reference to a HeroController; Start and Update do nothing.
 */
using UnityEngine;

public class PlatformWalkControl : MonoBehaviour {
	public HeroController myHero;

	void Start () {
	}
	
	void Update () {
	}
}
