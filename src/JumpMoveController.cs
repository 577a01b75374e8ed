/*
 * Drives a jump mini-game through trigger nodes placed along a horizontal run, reacting to the
 * Player by nodeType. Start halts the group's movement and opens UI_JumpMove. SpeedUp and End ramp
 * the speed coefficient to endValue over duration, and End also closes the jump UI. Block halts
 * the player and reports failure; ThroughBlock reports success. Each of these two disables its
 * exclusion object, so a paired node cannot fire afterwards.
 */
using UnityEngine;

public class JumpMoveController : MonoBehaviour {
    public NodeType nodeType;
    public float endValue;
    public float duration;
    public GameObject exclusion = null;

    void Start () {
		
	}

    void OnTriggerEnter2D(Collider2D other) {
        try {
            if ("Player" == other.gameObject.tag) {
                switch (nodeType) {
                    case NodeType.Start:
                        // The phone popup is closed before the jump UI opens, and the speed
                        // coefficient is set to zero to stop the run while the jump UI is shown.
                        UIManager.instance.CloseUI(EnumPopupUI.UI_OpenPhoneFour);
                        HorizontalGroupManager.instance.SetCurGroupSpeedCoefficient(0);
                        UIManager.instance.ShowUI(EnumPopupUI.UI_JumpMove);
                        // Most nodes deactivate themselves, so they fire once per pass.
                        gameObject.SetActive(false);
                        break;
                    case NodeType.End:
                        HorizontalGroupManager.instance.ChangeGroupMoveSpeedCoefficient(endValue, duration);
                        UIManager.instance.CloseUI(EnumPopupUI.UI_JumpMove);
                        gameObject.SetActive(false);
                        break;
                    case NodeType.Block:
                        HorizontalGroupManager.instance.SetCurGroupSpeedCoefficient(0);
                        HorizontalGroupManager.instance.SetPlayerWalk(false);
                        // GetComponentInChildren skips inactive objects, so nothing is reported
                        // unless the jump UI is currently open.
                        UI_JumpMove uiJumpMove = UIManager.instance.root.GetComponentInChildren<UI_JumpMove>();
                        if (null != uiJumpMove) {
                            uiJumpMove.ResetFirstJump();
                            uiJumpMove.ShowResult(false);
                        }
                        // A Block stays visible but loses its collider, and its exclusion is
                        // deactivated so that object's trigger cannot fire afterwards.
                        GetComponent<BoxCollider2D>().enabled = false;
                        if (null != exclusion) {
                            exclusion.SetActive(false);
                        }
                        break;
                    case NodeType.SpeedUp:
                        HorizontalGroupManager.instance.ChangeGroupMoveSpeedCoefficient(endValue, duration);
                        gameObject.SetActive(false);
                        break;
                    case NodeType.ThroughBlock:
                        UI_JumpMove uiJump = UIManager.instance.root.GetComponentInChildren<UI_JumpMove>();
                        if (null != uiJump) {
                            uiJump.ShowResult(true);
                        }
                        gameObject.SetActive(false);
                        if (null != exclusion) {
                            // The exclusion must have a BoxCollider2D; otherwise the null access
                            // is caught and logged below.
                            exclusion.GetComponent<BoxCollider2D>().enabled = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        } catch (System.Exception e) {
            Debug.LogError(e.ToString());
        }
    }
}
