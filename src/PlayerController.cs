/*
 * Drives two animator variants, the children "boy" and "boyandgirl", and isSingle chooses which
 * one is shown. Update moves the character sideways at trueMovingSpeed only while isTrueMoving and
 * isWalk are both set. Jump chains two DOTween moves, a rise and then a fall, and runs the
 * callback on landing, while LateUpdate holds the shadow at its starting height. DragSoul forwards
 * to the soul and switches to the pair variant once nTime reaches SoulController.maxTime.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 控制主角的动画状态，灵魂视野范围
/// </summary>
public class PlayerController : MonoBehaviour
{
		//	单个人的动画
		[HideInInspector]
		public Animator animBoy;
		//	两个人的动画
		[HideInInspector]
		public Animator animBoyAndGirl;

		/// <summary>
		/// When false, Update never moves the transform, and walking only plays the animation.
		/// </summary>
		[Header ("是否真实移动")] public bool isTrueMoving = false;
		//	是否往左走
		[Header ("是否向左")] public bool isMoveLeft = false;
		[Header ("真实移动速度")] public float trueMovingSpeed;

		[Header ("是否隐藏玩家")] public bool isHidePlayer = false;

		[Header ("默认状态")]
		public bool isSingle;

		[Header ("人物灵魂")] public SoulController soul;

		[Header ("跳跃高度")] public float jumpHeight;
		[Header ("上升时间")] public float upTime;
		[Header ("下落时间")] public float downTime;
	
		//这个角色身上的transform组件
		Transform tranRoot;
		/// <summary>
		/// The child boy/shadow; during a jump its world y stays at its starting value, so it stays
		/// on the ground while the body rises.
		/// </summary>
		Transform tranShadow;
		//	初始位置
		Vector3 originPosition;
		Vector3 originShadowPosition;

		/// <summary>
		/// Start copies isTrueMoving into it; afterwards EnableWalk sets it for both movement and
		/// the walk animation.
		/// </summary>
		bool isWalk;
		//	跳跃中
		bool isJumping = false;
		//	跳跃结束后的回调
		System.Action onJumpFinish;

		void Awake ()
		{
				tranRoot = transform;
				// Awake needs children named boy, boyandgirl and boy/shadow; if any is missing, it
				// throws.
				animBoy = tranRoot.Find ("boy").GetComponent<Animator> ();
				animBoyAndGirl = tranRoot.Find ("boyandgirl").GetComponent<Animator> ();
				tranShadow = tranRoot.Find ("boy/shadow");
				//	初始位置
				originPosition = tranRoot.position;
				// Both positions are taken once; every jump rises from and lands on
				// originPosition.y, not the current height.
				originShadowPosition = tranShadow.position;
		}

		void Start ()
		{
				isWalk = isTrueMoving;
				isJumping = false;
				ShowPlayer (!isHidePlayer);
		}

		void Update ()
		{
				//判定角色是否真实移动（不是模拟视觉上的移动）
				if (isTrueMoving && isWalk) {
						Vector3 pos = tranRoot.position;
						float xpos = pos.x;
						// Example: speed 2 and a 0.02 s frame move x by 0.04 in that frame.
						if (isMoveLeft) {
								xpos -= Time.deltaTime * trueMovingSpeed;
						} else {
								xpos += Time.deltaTime * trueMovingSpeed;
						}
						tranRoot.position = new Vector3 (xpos, pos.y, pos.z);
				}
		}

		//		每一帧的结尾
		void LateUpdate()
		{
				// LateUpdate runs after the tweens have moved the root this frame, so the shadow,
				// which moved up with its parent, is put back at its starting y.
				if (isJumping) {
						Vector3 tempPos = tranShadow.position;
						tranShadow.position = new Vector3 (tempPos.x, originShadowPosition.y, tempPos.z);
				}
		}

		//	显示角色
		public void ShowPlayer(bool isShow)
		{
				// Kept in step so that SetSingleStatus can reapply visibility to the newly chosen
				// variant.
				isHidePlayer = !isShow;
				if (isShow) {
						if (null != animBoy) {
								animBoy.gameObject.SetActive (isSingle);
						}
						if (null != animBoyAndGirl) {
								animBoyAndGirl.gameObject.SetActive (!isSingle);
						}
				} else {
						if (null != animBoy) {
								animBoy.gameObject.SetActive (false);
						}
						if (null != animBoyAndGirl) {
								animBoyAndGirl.gameObject.SetActive (false);
						}
				}
		}

		//	回到原点
		public void ResetPosition()
		{
				tranRoot.position = originPosition;
		}

		//		角色跳起
		public void Jump(System.Action callback)
		{
				// A Jump while airborne calls its own callback at once and leaves the pending one
				// in place.
				if (isJumping) {
						if (null != callback) {
								callback ();
						}
						return;
				}

				isJumping = true;
				// Called from OnJumpDownComplete; the rise goes to originPosition.y plus
				// jumpHeight over upTime, and OnJumpUpComplete then starts the fall.
				onJumpFinish = callback;

//				原位置上升
				tranRoot.DOMoveY (originPosition.y + jumpHeight, upTime).SetEase (Ease.OutSine)
						.OnComplete (OnJumpUpComplete);

				// Only the variant chosen by isSingle plays the jump state.
				if (isSingle) {
						if (null != animBoy) {
								animBoy.Play ("jump");
						}
				} else {
						if (null != animBoyAndGirl) {
								animBoyAndGirl.Play ("jump");
						}
				}
		}

		public void SetSingleStatus(bool isSingle)
		{
				this.isSingle = isSingle;
				ShowPlayer (!isHidePlayer);
				// Reapplies isWalk so the newly shown animator gets the walk flag.
				EnableWalk (isWalk);
		}

//		是否走动
		public void EnableWalk(bool isWalk)
		{
				this.isWalk = isWalk;
				if (isSingle) {
						// Inactive animators are skipped, so the flag has to be set again after
						// switching variants.
						if (null != animBoy && animBoy.gameObject.activeSelf) {
								animBoy.SetBool ("isWalk", isWalk);
						}
				} else {
						if (null != animBoyAndGirl && animBoyAndGirl.gameObject.activeSelf) {
								animBoyAndGirl.SetBool ("isWalk", isWalk);
						}
				}
		}

		//	改变动画播放速度，从而实现播放停止
		public void SetAnimatorSpeed(float fSpeed)
		{
				// Example: speed 0 freezes the active animator and 1 restores normal playback; the
				// hidden variant keeps its own speed.
				if (isSingle) {
						if (null != animBoy) {
								animBoy.speed = fSpeed;
						} else {
								Debug.LogWarning ("Can not find animator in player controller.");
						}
				} else {
						if (null != animBoyAndGirl) {
								animBoyAndGirl.speed = fSpeed;
						} else {
								Debug.LogWarning ("Can not find animator in player controller.");
						}
				}
		}

		//转身
		public void Turnback(bool isToLeft)
		{
				// Each call turns the root 180 degrees about y, so two calls restore the original
				// facing.
				tranRoot.Rotate (new Vector3 (0, 180, 0));
		}

		//拖拽
		public void DragSoul(int nTime)
		{
				if (null != soul) {
						soul.DoDragLeft (nTime);
				}
				// Runs even when no soul is set; e.g. with maxTime 3, an nTime of 3 or more
				// switches to the pair variant.
				if (SoulController.maxTime <= nTime) {
						SetSingleStatus (false);
				}
		}

//		角色跳起后落下的回调
		void OnJumpUpComplete()
		{
				tranRoot.DOMoveY (originPosition.y, downTime).SetEase (Ease.InOutSine).OnComplete (OnJumpDownComplete);
		}

//		角色落地回调
		void OnJumpDownComplete()
		{
				// Cleared before the callback runs, so the callback may start another jump.
				isJumping = false;
				Vector3 tempPos = tranShadow.position;
				tranShadow.position = new Vector3 (tempPos.x, originShadowPosition.y, tempPos.z);
				if (null != onJumpFinish) {
						onJumpFinish ();
				}
		}
}
