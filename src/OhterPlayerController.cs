/*
 * Moves a character right at moveSpeed world units per second while walking is enabled, keeps a
 * child Animator's "isWalk" flag in step, and can show or hide the character.
 */
using UnityEngine;

/// <summary>
/// 其他玩家管理
/// </summary>
public class OhterPlayerController : MonoBehaviour
{
    /// <summary>
    /// 移动速度
    /// </summary>
    [Header("移动速度")]
    public float            moveSpeed;

    private Transform       tranRoot;
    private Animator        animPlayer;
    //是否正在走动
    private bool            isWalk;

    private void Start()
    {
        // Both references are set in Start, so ShowPlayer and EnableWalk need Start to have run
        // first.
        tranRoot    = transform;
        animPlayer  = GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        if(true == isWalk)
        {
            Vector3 tempPos     = tranRoot.position;
            // With moveSpeed 2 and a 0.02-second frame the character moves 0.04 units.
            tempPos.x           += (Time.deltaTime * moveSpeed);
            tranRoot.position   = new Vector3(tempPos.x, tempPos.y, tempPos.z);
        }
    }

    /// <summary>
    /// 展示
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowPlayer(bool isShow)
    {
        tranRoot.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 激活移动
    /// </summary>
    public void EnableWalk(bool isEnable)
    {
        isWalk = isEnable;
        if (null != animPlayer)
            animPlayer.SetBool("isWalk", isWalk);
        else
            Debug.LogWarning("Can not find animator in otherplayer controller.");
    }
}
