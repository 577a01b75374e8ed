/*
 * Controls a figure that is dragged left on request and then walks back. DoDragLeft shows the
 * sprite and tweens it left by a distance that grows with the drag count. When the tween ends,
 * Update walks the figure right until x reaches 0; there it goes idle and becomes fully
 * transparent. When the count is maxTime or higher, it also fades itself and the object named
 * positionblack1 two seconds after the drag, then deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SoulController : MonoBehaviour
{
    public static readonly int maxTime = 3;
    [Header("每次点击分隔距离")]
    public float sperateDistance;

    [Header("追赶速度")]
    public float catchingSpeed;

    public Animator anim;

    private bool isCatching;
    private int nCurTime;
    private float fTmpTime;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(isCatching)
        {
            Vector3 vCurPos = transform.position;
            // The figure moves right at catchingSpeed units per second and is clamped at x = 0, so
            // it is expected to start the walk from negative x.
            float fCurXPos = vCurPos.x + Time.deltaTime * catchingSpeed;
            if (0.0f < fCurXPos)
            {
                fCurXPos = 0.0f;
                isCatching = false;
                anim.Play("idle");
                GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            }
            transform.position = new Vector3(fCurXPos, vCurPos.y, vCurPos.z);
        }
	}

    public void DoDragLeft(int nTime)
    {
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        this.transform.gameObject.SetActive(true);
        isCatching = false;
        nCurTime = nTime;
        anim.Play("che");
        // The target x is absolute: with sperateDistance 2, a second drag sends the figure to x =
        // -4 over 0.4 s, wherever it currently is.
        transform.DOMoveX(-sperateDistance * nTime, 0.4f).SetEase(Ease.Linear).OnComplete(OnDragComplete);
    }

    private void OnDragComplete()
    {
        // Rotation on the figure and its parent is cleared before the walk back starts.
        transform.rotation = Quaternion.identity;
        transform.parent.rotation = Quaternion.identity;
        isCatching = true;
        anim.Play("walk");
        // With maxTime 3, the fade-out starts from the third drag onward.
        if (maxTime <= nCurTime)
        {
            StartCoroutine(WaitforHide());
        }
    }

    IEnumerator WaitforHide()
    {
        yield return new WaitForSeconds(2.0f);
        GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f),1.0f).SetEase(Ease.Linear).OnComplete(OnTweenComplete);
        GameObject.Find("positionblack1").GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1.0f).SetEase(Ease.Linear);
    }

    void OnTweenComplete()
    {
        this.gameObject.SetActive(false);
    }

   
}
