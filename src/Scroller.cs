/*
 * Scrolls five parallax layers sideways each frame, all in one direction, each at its own speed
 * scaled by a shared coefficient. Scrolling runs only while neither scene manager nor group
 * manager is outside PLAYER_RUN. Awake records the starting positions so that ResetPosition can
 * restore them. ChangeSpeedCoefficient starts a ramp toward a new coefficient. Update advances
 * that ramp in fixed 0.1-second steps before it moves the layers, so a step applies in the same
 * frame. The event handler reacts to no event type.
 */
using UnityEngine;

public class Scroller : MonoBehaviour,IListener
{
    [Header("向右移动")]
    public bool isMovingRight;
    [Header("移动系数")]
    public float speedCoefficient;

    [Header("最远景根物件")]
    public Transform farthest;
    [Header("最远景速度")]
    public float farthestSpeed;

    [Header("远景根物件")]
    public Transform far;
    [Header("远景速度")]
    public float farSpeed;

    [Header("中景根物件")]
    public Transform middle;
    [Header("中景速度")]
    public float middleSpeed;

    [Header("近景根物件")]
    public Transform near;
    [Header("近景速度")]
    public float nearSpeed;

    [Header("最近景根物件")]
    public Transform nearest;
    [Header("最近景速度")]
    public float nearestSpeed;

    private Transform tranRoot;

    private Vector3 oriFarthestPos;
    private Vector3 oriFarPos;
    private Vector3 oriMiddlePos;
    private Vector3 oriNearPos;
    private Vector3 oriNearestPos;

    /// <summary>
    /// Length of one ramp step in seconds; the coefficient changes once per step, not every frame.
    /// </summary>
    private static readonly float changeSpeedAverageTime = 0.1f;
    private bool isChangeSpeedCoefficient;
    private float fChangeEndValue;
    private float fChangeDuration;
    /// <summary>
    /// Time gathered toward the next ramp step; time beyond a full step carries over to the next
    /// one.
    /// </summary>
    private float fChangeTmpTime;
    /// <summary>
    /// Amount added to the coefficient at each step; it is negative when the ramp goes down.
    /// </summary>
    private float fChangeValue;

    void Awake()
    {
        tranRoot = transform;

        // These are world positions read in Awake, so all five layer references must be set before
        // the component wakes.
        oriFarthestPos = farthest.position;
        oriFarPos = far.position;
        oriMiddlePos = middle.position;
        oriNearPos = near.position;
        oriNearestPos = nearest.position;
    }

	// Use this for initialization
	void Start ()
    {
        isChangeSpeedCoefficient = false;
        fChangeTmpTime = 0.0f;
        fChangeValue = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Scrolling pauses whenever an existing scene or group manager is not PLAYER_RUN; an absent
        // manager does not block it.
        if (null != HorizontalSceneManager.instance && GAME_STATE.PLAYER_RUN != HorizontalSceneManager.instance.gameState)
        {
            return;
        }
        if (null != HorizontalGroupManager.instance && GAME_STATE.PLAYER_RUN != HorizontalGroupManager.instance.gameState)
        {
            return;
        }

        OnUpdateSpeedCoefficient();
        OnUpdateEachNodePosition();
    }

    private void OnUpdateEachNodePosition()
    {
        // Each layer moves speed × deltaTime × coefficient along x only; with speed 2, coefficient
        // 1.5 and a 0.02 s frame, the layer moves 0.06 units.
        float deltaTime = Time.deltaTime;
        Vector3 vFarthestPos = farthest.position;
        float fCurFarthestXPos = vFarthestPos.x;
        if(isMovingRight)
        { fCurFarthestXPos += (farthestSpeed * deltaTime * speedCoefficient); }
        else
        { fCurFarthestXPos -= (farthestSpeed * deltaTime * speedCoefficient); }
        farthest.position = new Vector3(fCurFarthestXPos, vFarthestPos.y, vFarthestPos.z);

        Vector3 vFarPos = far.position;
        float fCurFarXPos = vFarPos.x;
        if (isMovingRight)
        { fCurFarXPos += (farSpeed * deltaTime * speedCoefficient); }
        else
        { fCurFarXPos -= (farSpeed * deltaTime * speedCoefficient); }
        far.position = new Vector3(fCurFarXPos, vFarPos.y, vFarPos.z);


        Vector3 vMiddlePos = middle.position;
        float fMiddleXPos = vMiddlePos.x;
        if (isMovingRight)
        { fMiddleXPos += (middleSpeed * deltaTime * speedCoefficient); }
        else
        { fMiddleXPos -= (middleSpeed * deltaTime * speedCoefficient); }
        middle.position = new Vector3(fMiddleXPos, vMiddlePos.y, vMiddlePos.z);


        Vector3 vNearPos = near.position;
        float fNearXPos = vNearPos.x;
        if (isMovingRight)
        { fNearXPos += (nearSpeed * deltaTime * speedCoefficient); }
        else
        { fNearXPos -= (nearSpeed * deltaTime * speedCoefficient); }
        near.position = new Vector3(fNearXPos, vNearPos.y, vNearPos.z);


        Vector3 vNearestPos = nearest.position;
        float fNearestXPos = vNearestPos.x;
        if (isMovingRight)
        { fNearestXPos += (nearestSpeed * deltaTime * speedCoefficient); }
        else
        { fNearestXPos -= (nearestSpeed * deltaTime * speedCoefficient); }
        nearest.position = new Vector3(fNearestXPos, vNearestPos.y, vNearestPos.z);
    }

    private void OnUpdateSpeedCoefficient()
    {
        if(false == isChangeSpeedCoefficient)
        {
            return;
        }

        fChangeTmpTime += Time.deltaTime;
        if(changeSpeedAverageTime <= fChangeTmpTime)
        {
            // Subtracting one step keeps the leftover time: a 0.25 s frame applies one step and
            // keeps 0.15 s, because at most one step is added per frame.
            fChangeTmpTime -= changeSpeedAverageTime;
            speedCoefficient += fChangeValue;
            // The ramp ends on reaching the end value, rising or falling.
            if(0.0f <= fChangeValue ? fChangeEndValue <= speedCoefficient : speedCoefficient <= fChangeEndValue)
            {
                // Snaps to the end value so any overshoot from the last step is discarded.
                speedCoefficient = fChangeEndValue;
                fChangeTmpTime = 0.0f;
                isChangeSpeedCoefficient = false;
            }
        }
    }

    /// <summary>
    /// Puts the layers back where Awake found them; the coefficient and any running ramp are left
    /// unchanged.
    /// </summary>
    public void ResetPosition()
    {
        farthest.position = oriFarthestPos;
        far.position = oriFarPos;
        middle.position = oriMiddlePos;
        near.position = oriNearPos;
        nearest.position = oriNearestPos;
    }

    public void ChangeSpeedCoefficient(float fEndValue, float fDuration)
    {
        // A zero duration would divide by zero below, so the error is logged and no ramp starts.
        if(float.Epsilon > Mathf.Abs(fDuration))
        {
            Debug.LogError("Duration can not be zero!");
            return;
        }

        isChangeSpeedCoefficient = true;
        fChangeEndValue = fEndValue;
        fChangeDuration = fDuration;
        // Spreads the gap over duration / 0.1 steps: going from 1 to 2 over 0.5 s adds 0.2 five
        // times. A new call during a ramp starts again from the current coefficient but keeps the
        // step time already gathered.
        fChangeValue = (fEndValue - speedCoefficient) * changeSpeedAverageTime / fDuration;
    }

    /// <summary>
    /// No event type is handled; every event falls to the default case.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
        switch (eventType)
        {
            default:
                break;
        }
    }
}
