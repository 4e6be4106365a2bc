// Stand-in for UnityEngine.UI's ScrollRect (engine not available here): holds its scroll position; drags move it across the content's overflow.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_NormalizedPosition;
        [NonSerialized] private Vector2 m_Velocity;
        [NonSerialized] private bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        // With no viewport set, the scroll rect's own rect is the view.
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // 0 is the left/bottom end of the content, 1 the right/top end.
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            // The position is only stored. Unity derives it from where the content sits, moves the
            // content when it is set, and runs the listeners from its LateUpdate rather than here.
            set
            {
                if (m_NormalizedPosition == value) return;
                m_NormalizedPosition = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value);
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            m_Dragging = true;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive()) return;
            Move(eventData.delta);
            // Velocity is only recorded. This stub has no LateUpdate, inertia or elasticity, so
            // the content never keeps moving after a drag.
            if (Time.deltaTime > 0f) m_Velocity = eventData.delta / Time.deltaTime;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            // This uses the pointer delta, where Unity uses scrollDelta scaled by
            // scrollSensitivity.
            Move(data.delta);
        }

        // Moving the content by delta moves the position by delta over the part of the content outside the view.
        private void Move(Vector2 delta)
        {
            if (m_Content == null) return;
            RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            if (view == null) return;
            Vector2 overflow = m_Content.rect.size - view.rect.size;
            Vector2 pos = m_NormalizedPosition;
            if (m_Horizontal && overflow.x > 0f) pos.x -= delta.x / overflow.x;
            if (m_Vertical && overflow.y > 0f) pos.y -= delta.y / overflow.y;
            normalizedPosition = pos;
        }
    }
}
