// Stand-in for UnityEngine.Events (UnityEvent, UnityAction), UnityEngine.EventSystems (the pointer
// handler interfaces and PointerEventData) and UnityEngine.UI (Graphic, Image, Text, Outline,
// Selectable, Button, Slider, ScrollRect). Nothing is drawn: each keeps the state the game reads, a
// Button answers a click while interactable, a ScrollRect scrolls by drags, a Slider keeps its value
// within its range and reports changes.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() { calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            // This stub calls only listeners added by AddListener, whereas Unity's Invoke also
            // calls persistent listeners set up in the inspector.
            foreach (Delegate d in calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in calls.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        /// <summary>
        /// Always the main camera here; Unity gives the camera of the press's raycast, which is
        /// null on an overlay canvas.
        /// </summary>
        public Camera pressEventCamera { get { return Camera.main; } }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); } }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    /// <summary>An outline effect; its colour's alpha is what DOFade moves.</summary>
    public class Outline : Behaviour
    {
        [SerializeField] internal Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity also ignores clicks with any button but the left one; this stub has no button
            // to check and answers every click.
            if (interactable && isActiveAndEnabled)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = value < m_MinValue ? m_MinValue : (value > m_MaxValue ? m_MaxValue : value);
                if (v != m_Value)
                {
                    m_Value = v;
                    m_OnValueChanged.Invoke(v);
                }
            }
        }
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private float m_Horizontal;
        [SerializeField] private float m_Vertical = 1f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float horizontalNormalizedPosition
        {
            get { return m_Horizontal; }
            set { Set(value, m_Vertical); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Vertical; }
            set { Set(m_Horizontal, value); }
        }

        private void Set(float h, float v)
        {
            h = h < 0f ? 0f : (h > 1f ? 1f : h);
            v = v < 0f ? 0f : (v > 1f ? 1f : v);
            if (h != m_Horizontal || v != m_Vertical)
            {
                m_Horizontal = h;
                m_Vertical = v;
                m_OnValueChanged.Invoke(new Vector2(h, v));
            }
        }

        public void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>The content follows the finger: the view moves by the drag over the scrollable span.</summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null)
            {
                return;
            }
            Rect view = ((RectTransform)transform).rect;
            Rect content = m_Content.rect;
            float spanX = content.width - view.width;
            float spanY = content.height - view.height;
            // The normalized position is clamped to 0..1 and the content transform is not moved;
            // Unity's ScrollRect by default lets content overshoot elastically and keeps scrolling
            // with inertia after release.
            Set(spanX > 0f ? m_Horizontal - eventData.delta.x / spanX : m_Horizontal,
                spanY > 0f ? m_Vertical - eventData.delta.y / spanY : m_Vertical);
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }
}
