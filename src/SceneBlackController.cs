/*
 * When an object tagged Player enters this trigger, waits delayTime and then tweens this object's
 * sprite to desColor, linearly over duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneBlackController : MonoBehaviour {

    [Header("变化延迟时间")]
    public float delayTime;
    [Header("变化时间")]
    public float duration;
    [Header("目标颜色")]
    public Color desColor;

	void OnTriggerEnter2D(Collider2D other)
    {
        // An exception from the tag check or the coroutine start is logged, not rethrown.
        try
        {
            if (other.gameObject.tag == "Player")
            {
                StartCoroutine(WaitforShowBlcok());
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    IEnumerator WaitforShowBlcok()
    {
        yield return new WaitForSeconds(delayTime);
        this.GetComponent<SpriteRenderer>().DOColor(desColor, duration).SetEase(Ease.Linear);
    }

}
