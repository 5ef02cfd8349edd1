// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): holds content, viewport, direction flags, movement settings,
// velocity and onValueChanged (ScrollRectEvent). normalizedPosition follows Unity's math on the content and view
// rects where the content is larger than the view along an axis (setting it moves the content); along an axis with
// nothing to scroll (or without content) the value set is held as is. Drags and scroll events move the content;
// velocity decays with inertia each LateUpdate; onValueChanged fires in LateUpdate when the position changed.
// No elastic spring-back or clamping is simulated, and no scrollbars are driven.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ILayoutElement, ILayoutGroup
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        public enum ScrollbarVisibility
        {
            Permanent = 0,
            AutoHide = 1,
            AutoHideAndExpandViewport = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility;
        [SerializeField] ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] float m_HorizontalScrollbarSpacing;
        [SerializeField] float m_VerticalScrollbarSpacing;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] Vector2 m_HeldNormalizedPosition;
        [NonSerialized] bool m_HeldChanged;
        [NonSerialized] bool m_Dragging;
        [NonSerialized] Vector2 m_PointerStartLocalCursor;
        [NonSerialized] Vector2 m_ContentStartPosition;
        [NonSerialized] Vector2 m_PrevPosition;
        [NonSerialized] bool m_HasPrev;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
        public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
        public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }
        public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        // Content and view rects in the view's local space.
        bool GetBounds(out Bounds view, out Bounds contentBounds)
        {
            view = default(Bounds);
            contentBounds = default(Bounds);
            RectTransform vr = viewRect;
            if (m_Content == null || vr == null) return false;
            Rect r = vr.rect;
            view = new Bounds(new Vector3(r.center.x, r.center.y, 0f), new Vector3(r.size.x, r.size.y, 0f));
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = vr.InverseTransformPoint(corners[i]);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            contentBounds = new Bounds(min, Vector3.zero);
            contentBounds.Encapsulate(max);
            return true;
        }

        static bool Scrollable(Bounds view, Bounds contentBounds, int axis)
        {
            return contentBounds.size[axis] > view.size[axis] && !Mathf.Approximately(contentBounds.size[axis], view.size[axis]);
        }

        float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(out Bounds view, out Bounds cb) || !Scrollable(view, cb, axis)) return m_HeldNormalizedPosition[axis];
            return (view.min[axis] - cb.min[axis]) / (cb.size[axis] - view.size[axis]);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(out Bounds view, out Bounds cb) || !Scrollable(view, cb, axis))
            {
                if (m_HeldNormalizedPosition[axis] != value)
                {
                    Vector2 held = m_HeldNormalizedPosition;
                    held[axis] = value;
                    m_HeldNormalizedPosition = held;
                    m_HeldChanged = true;
                }
                return;
            }
            float hiddenLength = cb.size[axis] - view.size[axis];
            float contentBoundsMinPosition = view.min[axis] - value * hiddenLength;
            Vector3 localPosition = m_Content.localPosition;
            float newPosition = localPosition[axis] + contentBoundsMinPosition - cb.min[axis];
            if (Mathf.Abs(localPosition[axis] - newPosition) > 0.01f)
            {
                localPosition[axis] = newPosition;
                m_Content.localPosition = localPosition;
                Vector2 v = m_Velocity;
                v[axis] = 0f;
                m_Velocity = v;
            }
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null) return;
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out Vector2 localCursor)) return;
            Vector2 pointerDelta = localCursor - m_PointerStartLocalCursor;
            SetContentAnchoredPosition(m_ContentStartPosition + pointerDelta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
                delta.x = 0f;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
                delta.y = 0f;
            }
            if (data.IsScrolling()) m_Velocity = Vector2.zero;
            SetContentAnchoredPosition(m_Content.anchoredPosition + delta * m_ScrollSensitivity);
        }

        protected virtual void LateUpdate()
        {
            float deltaTime = Time.unscaledDeltaTime;
            if (m_Content != null)
            {
                if (!m_Dragging && m_Velocity != Vector2.zero)
                {
                    Vector2 position = m_Content.anchoredPosition;
                    Vector2 v = m_Velocity;
                    for (int axis = 0; axis < 2; axis++)
                    {
                        if (m_Inertia)
                        {
                            v[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                            if (Mathf.Abs(v[axis]) < 1f) v[axis] = 0f;
                            position[axis] += v[axis] * deltaTime;
                        }
                        else v[axis] = 0f;
                    }
                    m_Velocity = v;
                    SetContentAnchoredPosition(position);
                }
                if (m_Dragging && m_Inertia && deltaTime > 0f && m_HasPrev)
                {
                    Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                    m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
                }
            }
            // Only the content's anchoredPosition and a held value on an axis with nothing to
            // scroll are compared here; Unity also fires onValueChanged when the view or content
            // bounds change.
            bool moved = m_Content != null && (!m_HasPrev || m_Content.anchoredPosition != m_PrevPosition);
            if (moved || m_HeldChanged)
            {
                if (m_HasPrev || m_HeldChanged) m_OnValueChanged.Invoke(normalizedPosition);
                m_HeldChanged = false;
            }
            if (m_Content != null) { m_PrevPosition = m_Content.anchoredPosition; m_HasPrev = true; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Unity's ScrollRect also registers for canvas updates here and marks its layout for
            // rebuild; this stub only resets the previous-position tracking.
            m_HasPrev = false;
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>
        /// Takes no CanvasUpdate argument and does nothing in this stub; Unity's
        /// Rebuild(CanvasUpdate) updates bounds, scrollbars and the previous-frame data in the
        /// post-layout pass.
        /// </summary>
        public virtual void Rebuild() { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return -1f; } }
        public virtual float preferredWidth { get { return -1f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return -1f; } }
        public virtual float preferredHeight { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return -1; } }
        /// <summary>
        /// Both layout calls are empty in this stub; Unity's ScrollRect resizes the viewport and
        /// places the scrollbars here for the AutoHideAndExpandViewport visibility mode.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
}
