/*
 * Makes a UI image act as a photo that can be dragged or clicked, depending on positionStatus. A
 * drag from the wall or the album moves an Instantiated clone under dragRoot while the original
 * image is hidden; other draggable states move the object itself. The static callbacks pass
 * positions to outside code, which decides where the picture goes, and enableClickOrDrag gates all
 * input. Clicking a wall or album photo tweens a clone to showPosition and sets ShowAtWall until
 * ResetShowOriPosition restores the earlier state.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Picture : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
		[Header("id")]
		public int id;
		[Header("描述")]
		public string desc;
		[Header("类型")]
		public PictureType type;
		[Header("等级")]
		public PictureLevel level;
		[Header("距离")]
		public PictureDistance distance;
		[Header("模式")]
		public PicturePattern pattern;
		[Header("奖励金钱数")]
		public int awardMoney;

		[Header("相片位置状态")]
		public PicturePosition positionStatus;

		//放到墙上的检测回调
		public static System.Action<Picture, Vector3> targetChecker;
		/// <summary>
		/// Called on every drag frame with the clone's position for wall or album photos, and with
		/// this object's own position otherwise.
		/// </summary>
		public static System.Action<Picture, Vector3> onDragChecker;

		//点击时的回调
		public static System.Action<Picture, float> onClickChecker;

		/// <summary>
		/// Parent for drag clones; Instantiate keeps world position, so the clone appears exactly
		/// where the original sat.
		/// </summary>
		public static Transform dragRoot;
		public static Transform albumShowRoot;
		public static Vector3 showPosition;
		/// <summary>
		/// Static, so one flag turns drag and click on or off for every Picture at once.
		/// </summary>
		public static bool enableClickOrDrag;

		const float showTime = 1.0f;

		/// <summary>
		/// Set by OnDrag and cleared at drag begin and end; SetDragObjPostion uses it to choose
		/// between recording the pointer offset and applying it.
		/// </summary>
		bool isDrag;
		bool isInit;

		Vector2 originPos;
		Vector3 offset;
		Transform tranRoot;
		RectTransform recttran;
		Image img;

		/// <summary>
		/// State to return to after a click; it holds a meaningful value only while positionStatus
		/// is ShowAtWall.
		/// </summary>
		PicturePosition showOriPosType;
		/// <summary>
		/// Shared by the drag clone and the show clone; each path destroys it and sets it back to
		/// null.
		/// </summary>
		GameObject goClone;
		RectTransform recttranClone;

		void Start()
		{
				Init ();
		}

		//		主要为图片做方便的初始化的函数
		void Init()
		{
				tranRoot = transform;
				recttran = GetComponent<RectTransform> ();
				img = GetComponent<Image> ();
				isInit = true;
		}

		/// <summary>
		/// 重置父物体，当把这个图片当做地图上的一个点的时候
		/// </summary>
		public void ResetParent(Transform tranTarget)
		{
				if (null == tranTarget) {
						return;
				}
				// ResetParent may run before Start, so the cached components are filled in on
				// demand.
				if (!isInit) {
						Init ();
				}
				tranRoot.SetParent (tranTarget, false);
				tranRoot.SetAsFirstSibling ();
				// A zero anchored position puts the picture on the new parent's anchor point, and
				// SetAsFirstSibling draws it behind its siblings.
				recttran.anchoredPosition = Vector2.zero;
				//恢复显示状态
				img.enabled = true;
		}

		public void SetOriPosition()
		{
				// Together with ResetParent, this is how the original image becomes visible again
				// after a wall or album drag hid it.
				tranRoot.position = originPos;
				//恢复显示状态
				img.enabled = true;
		}

		public void ResetShowOriPosition()
		{
				//现在正处于展示状态
				if (positionStatus == PicturePosition.ShowAtWall) {
						// Destroying the show clone and re-enabling the image restores the
						// original; in any other state the call does nothing.
						positionStatus = showOriPosType;
						img.enabled = true;
						if (null != goClone) {
								Destroy (goClone);
								goClone = null;
						}
				}
		}

		//开始拖拽时，复制当前物体作为拖拽物体
		public void OnBeginDrag(PointerEventData eventData)
		{
				// Recorded before the enable check, so the value also updates on a drag that is
				// refused.
				originPos = tranRoot.position;
				if (!enableClickOrDrag) {
						return;
				}
				//如果位置处于展览柜或者是墙上，不可以拖。如果处于展示状态则也不能拖拽
				if (positionStatus == PicturePosition.None ||
				    positionStatus == PicturePosition.Award ||
				    positionStatus == PicturePosition.ShowAtWall) {
						return;
				}

				// With isDrag cleared, the SetDragObjPostion call below only records the pointer
				// offset and does not move anything.
				isDrag = false;
				//可以拖拽
				if (positionStatus == PicturePosition.AtWall ||
				    positionStatus == PicturePosition.InAlbum) {
						//克隆新物体
						goClone = Instantiate (gameObject, dragRoot, true);
						//原物体消失，同时设置偏移
						img.enabled = false;
						//克隆物体设置拖拽状态
						SetDragObjPostion (eventData, true);
				} else {
						//克隆物体设置拖拽状态
						SetDragObjPostion (eventData, false);
				}
		}

		//拖动时，拖拽开始所克隆的物体跟随鼠标移动
		public void OnDrag(PointerEventData eventData)
		{
				if (!enableClickOrDrag) {
						return;
				}
				//如果位置处于展览柜或者是墙上，不可以拖。如果处于展示状态则也不能拖拽
				if (positionStatus == PicturePosition.None ||
				    positionStatus == PicturePosition.Award ||
				    positionStatus == PicturePosition.ShowAtWall) {
						return;
				}

				// From the first OnDrag on, the stored offset is applied, so the object follows
				// the pointer without jumping to it.
				isDrag = true;

				//可以拖拽
				if (positionStatus == PicturePosition.AtWall ||
				    positionStatus == PicturePosition.InAlbum) {
						SetDragObjPostion (eventData, true);
				} else {
						SetDragObjPostion (eventData, false);
				}
				//				拖拽过程判断是否处于墙面任意部分
				if (null != onDragChecker) {
						if (positionStatus == PicturePosition.AtWall ||
						    positionStatus == PicturePosition.InAlbum) {
								// goClone exists here only when the drag began from AtWall or
								// InAlbum.
								onDragChecker (this, goClone.transform.position);
						} else {
								onDragChecker (this, tranRoot.position);
						}
				}
		}

		//拖拽结束时，检查最终位置并删除克隆物体
		public void OnEndDrag(PointerEventData eventData)
		{
				if (!enableClickOrDrag) {
						return;
				}
				//如果位置处于展览柜或者是墙上，不可以拖。如果处于展示状态则也不能拖拽
				if (positionStatus == PicturePosition.None ||
				    positionStatus == PicturePosition.Award ||
				    positionStatus == PicturePosition.ShowAtWall) {
						return;
				}

				if (positionStatus == PicturePosition.AtWall ||
				    positionStatus == PicturePosition.InAlbum) {
						SetDragObjPostion (eventData, true);
				} else {
						SetDragObjPostion (eventData, false);
				}

				//				去检查最终位置是否处于墙面部分
				CheckInWallPosition ();

				//恢复状态及删除克隆物体
				isDrag = false;
				// The clone is destroyed only after CheckInWallPosition, so targetChecker can
				// still read its position.
				if (null != goClone) {
						Destroy (goClone);
						goClone = null;
				}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
				if (!enableClickOrDrag) {
						return;
				}
				// Clicks are ignored while isDrag is set.
				if (isDrag) {
						return;
				}
//				可以响应的状态：在墙上，在相册里。其他地方不响应
				if (positionStatus == PicturePosition.AtWall ||
				    positionStatus == PicturePosition.InAlbum) {
						//记录点击前的状态
						showOriPosType = positionStatus;
						//改为展示状态
						positionStatus = PicturePosition.ShowAtWall;
						//克隆物体到展示位置
						goClone = Instantiate (gameObject, albumShowRoot);
						// The clone starts over the original, then tweens over showTime to
						// showPosition, five times the scale and zero rotation.
						Transform tranTarget = goClone.transform;
						tranTarget.position = transform.position;
						//原物体消失
						img.enabled = false;
						//放大并缓渐缓动进行移动，旋转
						tranTarget.DOMove (showPosition, showTime);
						tranTarget.DOScale (5, showTime);
						tranTarget.DORotate (Vector3.zero, showTime);

						// Listeners receive showTime, so they can wait for the tweens to finish.
						if (null != onClickChecker)
						{
								onClickChecker (this, showTime);
						}
				}

		}

		void SetDragObjPostion(PointerEventData eventData, bool isClone)
		{
				// Any exception here is logged rather than passed on, and that drag step is
				// skipped.
				try {
						RectTransform rcIcnTran;
						//						 当前场景为ugui的摄像机为overlay时，需要屏幕坐标转世界坐标
						if (isClone) {
								rcIcnTran = goClone.GetComponent<RectTransform> ();
						} else {
								rcIcnTran = recttran;
						}
						Vector3 worldPos;
						// The pointer is projected onto the rectangle's plane with the press
						// camera; if that fails, nothing moves. Example: object at (10,0,0) and
						// pointer at (8,0,0) at drag start give an offset of (2,0,0); a pointer
						// later at (20,0,0) puts the object at (22,0,0).
						if (RectTransformUtility.ScreenPointToWorldPointInRectangle (rcIcnTran, eventData.position, eventData.pressEventCamera, out worldPos)) {
								if (isDrag) {
										//设置拖拽时物体与鼠标的偏移位置
										rcIcnTran.position = worldPos + offset;
								} else {
										//刚开始拖拽，记录物体与鼠标的偏移值
										offset = rcIcnTran.position - worldPos;
								}
						}
				} catch (System.Exception e) {
						Debug.LogError (e.ToString ());
				}
		}

		/// <summary>
		/// 检测当前的拖拽物体位置是否在墙壁内部
		/// </summary>
		void CheckInWallPosition()
		{
				if (null != targetChecker) {
//						只有拖拽开始时有克隆体
						if (positionStatus == PicturePosition.AtWall ||
						    positionStatus == PicturePosition.InAlbum) {
								// Uses the clone's position because the original stays hidden
								// during a wall or album drag.
								targetChecker (this, goClone.transform.position);
						} else {
								targetChecker (this, tranRoot.position);
						}
				}

		}
}
