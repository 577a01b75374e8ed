/*
 * Turns on the attached Animator after a random delay, drawn once at Start, between min and max
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomStartAnimation : MonoBehaviour
{
	public float min;
	public float max;

	Animator anim;

	void Start ()
	{
		anim = GetComponent<Animator> ();

		// The float overload of Random.Range can return both min and max.
		float time = Random.Range (min, max);

		StartCoroutine (WaitForStart (time));
	}

	IEnumerator WaitForStart (float fWaitTime)
	{
		yield return new WaitForSeconds (fWaitTime);

		anim.enabled = true;
	}
}
