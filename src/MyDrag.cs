/*
 * Lets a UI card be dragged with the pointer and dropped onto the object tagged "RunningCard". At
 * drag start it records the offset between the pointer's world point and the card, then moves the
 * card with the pointer while dragging. On release the card snaps into the target slot and becomes
 * the controller's current card, but only when the slot is free and the card is within one unit of
 * it. Otherwise it returns to where the drag began. A click without a drag calls the virtual
 * DoClick for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyDrag : MonoBehaviour, IBeginDragHandler, IDragHandler,IEndDragHandler, IPointerClickHandler {
	private bool isDrag;
	Vector3 offset = new Vector3(0,0,0);
	GameObject targetGo;
	[HideInInspector]
	public GameObject father;
	Vector3 originPos;

	public void Awake()
    {
		targetGo = GameObject.FindWithTag("RunningCard");
		father = GameObject.FindWithTag("CardGameController");
	}

	public void OnBeginDrag(PointerEventData eventData){
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.cardBeginDrag,0.5f);

        // Clearing the flag first makes the following call compute the offset instead of moving
        // the card.
        isDrag = false;
		SetDragObjPostion(eventData);
		originPos = this.transform.position;
	}

	public void OnDrag(PointerEventData eventData){
		// Once set, later position updates move the card, and OnPointerClick skips DoClick.
		isDrag = true;
		SetDragObjPostion(eventData);
	}

	public void OnEndDrag(PointerEventData eventData){
        SingletonForMono<AudioManager>.Instance.PlayUISound(AudioConfig.cardEndDrag,0.5f);

		SetDragObjPostion(eventData);
		CheckPos();
	}

	public void OnPointerClick(PointerEventData eventData){
		if(isDrag){
			return;
		}else{
			DoClick();
		}
	}

	public virtual void DoClick(){
	}

	// 设置拖动物体的位置
	void SetDragObjPostion(PointerEventData eventData)
	{
		RectTransform tmpRecTransform = this.GetComponent<RectTransform>();

		Vector3 globalMousePos;
		// Converts the screen point onto the card's plane using the press camera; when that fails
		// the card is left where it is.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(tmpRecTransform, 
            eventData.position, eventData.pressEventCamera, out globalMousePos)) 
        {
			if(isDrag){
				// 鼠标加上偏移的位置赋给当前方块
				tmpRecTransform.position = globalMousePos + offset;
			}else{
				// 算出鼠标按下点到物体中心点偏移的向量
				offset = tmpRecTransform.position - globalMousePos;
			}
		}
	}

	void CheckPos(){
		CardGameController tmpCardGameController = father.GetComponent<CardGameController>();
		if(tmpCardGameController == null){
			return;
		}

		// The slot holds one card at a time, so a drop while another card is current sends this
		// one back.
		if(tmpCardGameController.currentCard != null){
			isDrag = false;
			this.transform.position = originPos;
			this.transform.gameObject.SetActive(false);
			this.transform.gameObject.SetActive(true);

			return;
		}


		// Distance is in world units between the card and the slot centre.
		if (Vector3.Distance(this.transform.position, targetGo.transform.position) < 1)
		{
			// 物体吸附到目标位置
			this.transform.SetParent(targetGo.transform);
			this.transform.localPosition = new Vector3(0, 0, 0);
			// Reparenting with a zero local position centres the card in the slot before it is
			// registered as current.
			tmpCardGameController.currentCard = this.gameObject.GetComponent<Card>();
			tmpCardGameController.operateMask.SetActive(true);
		}else{
			// 复原
			isDrag = false;
			this.transform.position = originPos;
			this.transform.gameObject.SetActive(false);
			this.transform.gameObject.SetActive(true);
		}
	}


}
