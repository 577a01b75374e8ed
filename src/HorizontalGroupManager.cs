/*
 * Keeps a list of horizontal groups with one active group, picked by curIndex, and forwards every
 * call to that group's player, other player or scroller. ChangeGroup swaps which group is shown.
 * NotifyShowUI and NotifyCloseUI set and clear the PLAYER_STOP bit in gameState to pause and
 * resume walking. Callers need curIndex to be inside the list, and they need a player in place for
 * the jump, show and single-state calls, which do no null check.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorizontalGroupManager : MonoBehaviour {

	/// <summary>
	/// The first instance to run Awake claims this slot; any later instance leaves it unchanged.
	/// </summary>
	public static HorizontalGroupManager instance;

	/// <summary>
	/// 游戏状态
	/// </summary>
	public GAME_STATE gameState = GAME_STATE.PLAYER_RUN;

	/// <summary>
	/// Index of the active group in horizontalGroups; every forwarding method reads it, so it must
	/// stay in range.
	/// </summary>
	public int curIndex;

	public List<HorizontalGroup> horizontalGroups;

    void Awake() {
		if ( null == instance ) {
			instance = this;
		}
    }

	// Use this for initialization
	void Start() {
	}

	/// <summary>
	/// 切换场景
	/// </summary>
	public void ChangeGroup( int nIndex ) {
		// Only the upper bound is checked, so a negative index throws from the list indexer.
		// Passing the current index hides the group and then shows it again.
		if ( nIndex < horizontalGroups.Count ) {
			// The old group is hidden before curIndex moves, so it is still found through the old
			// index here.
			horizontalGroups[curIndex].gameObject.SetActive( false );
			horizontalGroups[nIndex].gameObject.SetActive( true );
			curIndex = nIndex;
		}
	}



	/// <summary>
	/// Sets PLAYER_STOP unless the caller reports that movement is still under way, then applies
	/// isWalk to both players; with the default false, both stop walking.
	/// </summary>
	public void NotifyShowUI(bool isWalk = false, bool isMoving = false) {
        if (!isMoving) {
            gameState |= GAME_STATE.PLAYER_STOP;
        }
        if (null != horizontalGroups[curIndex].player) {
            horizontalGroups[curIndex].player.EnableWalk(isWalk);
        }
        if (null != horizontalGroups[curIndex].otherPlayer) {
            horizontalGroups[curIndex].otherPlayer.EnableWalk(isWalk);
        }
	}

	/// <summary>
	/// Walking resumes only when gameState equals PLAYER_RUN exactly, so any other bit still set
	/// keeps both players halted; with isMoving true, PLAYER_STOP is left as it was.
	/// </summary>
	public void NotifyCloseUI(bool isMoving = false) {
		if (!isMoving) {
			gameState &= ~GAME_STATE.PLAYER_STOP;
		}
		if ( GAME_STATE.PLAYER_RUN == gameState ) {
			if (null != horizontalGroups[curIndex].player) {
	            horizontalGroups[curIndex].player.EnableWalk(true);
	        }
	        if (null != horizontalGroups[curIndex].otherPlayer) {
	            horizontalGroups[curIndex].otherPlayer.EnableWalk(true);
	        }
		}
	}

	/// <summary>
	/// 直接设置当前场景速度系数
	/// </summary>
	/// <param name="fValue">Value.</param>
	public void SetCurGroupSpeedCoefficient( float fValue ) {
		// Sets the coefficient at once, whereas ChangeGroupMoveSpeedCoefficient hands a target and
		// a duration to the scroller.
		horizontalGroups[curIndex].horizontal.speedCoefficient = fValue;
	}

	/// <summary>
	/// 当前场景速度减缓
	/// </summary>
	public void ChangeGroupMoveSpeedCoefficient( float fEndValue, float fDuration ) {
		horizontalGroups[curIndex].horizontal.ChangeSpeedCoefficient( fEndValue, fDuration );
	}

	/// <summary>
	/// Player跳跃
	/// </summary>
	public void PlayerJump(System.Action callback) {
		// No null check, so the current group must have a player.
		horizontalGroups[curIndex].player.Jump(callback);
	}

	/// <summary>
	/// 展示/隐藏 一号角色
	/// </summary>
	public void ShowPlayer(bool isShow) {
		horizontalGroups[curIndex].player.ShowPlayer(isShow);
	}

	/// <summary>
	/// 展示/隐藏 二号角色
	/// </summary>
	public void ShowOtherPlayer(bool isShow) {
		horizontalGroups[curIndex].otherPlayer.ShowPlayer(isShow);
	}

	/// <summary>
	/// 设置一号角色单双身状态
	/// </summary>
	public void SetPlayerSingleState(bool isSingle) {
		horizontalGroups[curIndex].player.SetSingleStatus(isSingle);
	}

	/// <summary>
	/// 播放一号角色转身动作
	/// </summary>
	public void ShowPlayerTurnback(bool isToLeft) {
		if ( null != horizontalGroups[curIndex].player ) {
			horizontalGroups[curIndex].player.Turnback(isToLeft);
		}
	}

	/// <summary>
	/// 播放二号角色转身动作
	/// </summary>
	public void ShowOtherPlayerTurnback(bool isToLeft) {
		if ( null != horizontalGroups[curIndex].otherPlayer ) {
			horizontalGroups[curIndex].otherPlayer.Turnback(isToLeft);
		}
	}



	/// <summary>
	/// 播放一号角色的走路动作
	/// </summary>
	public void SetPlayerWalk( bool isWalk ) {
		if (null != horizontalGroups[curIndex].player) {
            horizontalGroups[curIndex].player.EnableWalk(isWalk);
        }
	}

	/// <summary>
	/// 播放二号角色的走路动作
	/// </summary>
	public void SetOtherPlayerWalk( bool isWalk ) {
		if (null != horizontalGroups[curIndex].otherPlayer) {
			horizontalGroups[curIndex].otherPlayer.EnableWalk(isWalk);
		}
	}

	/// <summary>
	/// 设置一号角色动作速度
	/// </summary>
	public void SetPlayerAnimatorSpeed(float fSpeed) {
		if (null != horizontalGroups[curIndex].player) {
            horizontalGroups[curIndex].player.SetAnimatorSpeed(fSpeed);
        }
	}

	/// <summary>
	/// 设置二号角色动作速度
	/// </summary>
	public void SetOtherPlayerAnimatorSpeed(float fSpeed) {
		if (null != horizontalGroups[curIndex].otherPlayer) {
			horizontalGroups[curIndex].otherPlayer.SetAnimatorSpeed(fSpeed);
		}
	}

	/// <summary>
	/// 获取一号角色Position
	/// </summary>
	public Vector3 GetPlayerPosition() {
		if ( null != horizontalGroups[curIndex].player ) {
			return horizontalGroups[curIndex].player.transform.position;
		}
		// Vector3.zero is returned when there is no player, so a player standing at the origin
		// cannot be told apart from no player.
		return Vector3.zero;
	}

	/// <summary>
	/// 设置一号角色真是移动
	/// </summary>
	public void SetPlayerTrueMove(bool isMove) {
		// Does nothing when the current group has no player.
		if ( null != horizontalGroups[curIndex].player ) {
			horizontalGroups[curIndex].player.isTrueMoving = isMove;
		}
	}
}
