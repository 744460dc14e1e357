// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves its content inside the viewport on drags, keeps it in bounds per movementType, and
    /// reports the normalized position (0..1 per axis, as Unity computes it from the content and
    /// view bounds) through onValueChanged and the scrollbars. No inertia runs after a drag.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] private Vector2 m_Velocity;
        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PrevPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null)
                m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null)
                m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null)
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null)
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>The content's bounds and the view's, in the view's local space; the content at least as big as the view, around its pivot.</summary>
        private bool GetBounds(out Vector2 contentMin, out Vector2 contentMax, out Vector2 viewMin, out Vector2 viewMax)
        {
            contentMin = contentMax = viewMin = viewMax = Vector2.zero;
            RectTransform view = viewRect;
            if (m_Content == null || view == null)
                return false;
            Rect vr = view.rect;
            viewMin = vr.min;
            viewMax = vr.max;
            Rect cr = m_Content.rect;
            Vector2 a = view.InverseTransformPoint(m_Content.TransformPoint(cr.min));
            Vector2 b = view.InverseTransformPoint(m_Content.TransformPoint(cr.max));
            contentMin = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
            contentMax = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
            Vector2 size = contentMax - contentMin, viewSize = viewMax - viewMin;
            Vector2 center = (contentMin + contentMax) / 2f;
            Vector2 pivot = m_Content.pivot;
            for (int i = 0; i < 2; i++)
            {
                float excess = viewSize[i] - size[i];
                if (excess > 0f)
                {
                    center[i] -= excess * (pivot[i] - 0.5f);
                    size[i] = viewSize[i];
                }
            }
            contentMin = center - size / 2f;
            contentMax = center + size / 2f;
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            Vector2 cMin, cMax, vMin, vMax;
            if (!GetBounds(out cMin, out cMax, out vMin, out vMax))
                return 0f;
            float contentSize = cMax[axis] - cMin[axis], viewSize = vMax[axis] - vMin[axis];
            if (contentSize <= viewSize)
                return vMin[axis] > cMin[axis] ? 1f : 0f;
            return (vMin[axis] - cMin[axis]) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            Vector2 cMin, cMax, vMin, vMax;
            if (!GetBounds(out cMin, out cMax, out vMin, out vMax))
                return;
            float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
            float contentMinPosition = vMin[axis] - value * hidden;
            float offset = contentMinPosition - cMin[axis];
            if (Mathf.Abs(offset) > 0.01f)
            {
                Vector2 delta = Vector2.zero;
                delta[axis] = offset;
                MoveContent(delta);
                m_Velocity[axis] = 0f;
                // onValueChanged is raised at once here, while Unity only reports the new position
                // in its LateUpdate.
                ValueChanged();
            }
        }

        private void MoveContent(Vector2 viewDelta)
        {
            RectTransform view = viewRect;
            Transform parent = m_Content.parent;
            if (parent != null && view != null && parent != view)
            {
                Vector3 w0 = view.TransformPoint(Vector3.zero), w1 = view.TransformPoint(viewDelta);
                viewDelta = parent.InverseTransformPoint(w1) - parent.InverseTransformPoint(w0);
            }
            m_Content.anchoredPosition = m_Content.anchoredPosition + viewDelta;
        }

        /// <summary>How far the content must move to sit back inside the view (zero when Unrestricted).</summary>
        private Vector2 CalculateOffset()
        {
            Vector2 offset = Vector2.zero;
            Vector2 cMin, cMax, vMin, vMax;
            if (m_MovementType == MovementType.Unrestricted || !GetBounds(out cMin, out cMax, out vMin, out vMax))
                return offset;
            if (m_Horizontal)
            {
                if (cMin.x > vMin.x) offset.x = vMin.x - cMin.x;
                else if (cMax.x < vMax.x) offset.x = vMax.x - cMax.x;
            }
            if (m_Vertical)
            {
                if (cMax.y < vMax.y) offset.y = vMax.y - cMax.y;
                else if (cMin.y > vMin.y) offset.y = vMin.y - cMin.y;
            }
            return offset;
        }

        /// <summary>
        /// As Unity's LateUpdate: content moved since the last report (by code too, e.g. its
        /// anchoredPosition set or tweened) reports its new position through onValueChanged.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_Content != null && m_Content.anchoredPosition != m_PrevPosition)
                ValueChanged();
        }

        private void ValueChanged()
        {
            if (m_Content != null) m_PrevPosition = m_Content.anchoredPosition;
            Vector2 n = normalizedPosition;
            // Only the handle value is set, while Unity also sets each scrollbar's size to the
            // visible fraction of the content.
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.Set(n.x, false);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(n.y, false);
            m_OnValueChanged.Invoke(n);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            m_Velocity = Vector2.zero;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
                return;
            // The pointer's screen-space delta is applied as a move in view space, while Unity
            // maps the pointer position into the view's local space, so the two differ on a scaled
            // canvas.
            Vector2 delta = eventData.delta;
            if (!m_Horizontal) delta.x = 0f;
            if (!m_Vertical) delta.y = 0f;
            MoveContent(delta);
            // Elastic content follows the full drag delta past the bounds here, while Unity damps
            // the overshoot with a rubber-band factor.
            if (m_MovementType == MovementType.Clamped)
                MoveContent(CalculateOffset());
            ValueChanged();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            m_Dragging = false;
            // Elastic content springs back inside the view; here it lands there at once.
            if (m_Content != null && m_MovementType == MovementType.Elastic)
            {
                Vector2 offset = CalculateOffset();
                if (offset != Vector2.zero)
                {
                    MoveContent(offset);
                    ValueChanged();
                }
            }
        }
    }
}
