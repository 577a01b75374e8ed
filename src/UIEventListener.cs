/*
 * Lets code attach click and drag handlers to a UI object without a script of its own. GetListener
 * finds or adds the one listener on the object, callers assign the Action fields, and each event
 * the event system sends is passed on to whichever field is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the engine's click and drag events on its object to plain callbacks; the drag callbacks
/// get the pointer's screen position.
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Gets the clicked object itself, so one handler can serve several objects.
    /// </summary>
    public Action<GameObject> onPointerClick;
    public Action<Vector2> onBeginDragEx;
    public Action<Vector2> onDragEx;
    public Action<Vector2> onEndDragEx;

    /// <summary>
    /// 获取物体上的监听，没有则添加
    /// </summary>
    public static UIEventListener GetListener(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        // Reusing the existing listener keeps one per object; plain assignment to a field then
        // replaces any earlier handler.
        if (null == listener)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (null != onPointerClick)
        {
            onPointerClick(gameObject);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (null != onBeginDragEx)
        {
            onBeginDragEx(eventData.position);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (null != onDragEx)
        {
            onDragEx(eventData.position);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (null != onEndDragEx)
        {
            onEndDragEx(eventData.position);
        }
    }
}
