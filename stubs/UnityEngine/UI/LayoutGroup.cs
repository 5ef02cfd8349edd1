// Stand-in for UnityEngine.UI.LayoutGroup (Unity UI auto layout): the base of layout groups. Holds padding and
// childAlignment and lists its layout children; the sizes it reports are what a subclass set with
// SetLayoutInputForAxis (nothing is laid out by the stand-in's groups).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        [NonSerialized] List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize = Vector2.zero;
        Vector2 m_TotalPreferredSize = Vector2.zero;
        Vector2 m_TotalFlexibleSize = Vector2.zero;

        protected LayoutGroup() { }

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        // Active children that do not ask to be ignored by layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            Transform t = transform;
            for (int i = 0; i < t.childCount; i++)
            {
                var rect = t.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                bool ignored = false;
                foreach (ILayoutIgnorer ignorer in rect.GetComponents<ILayoutIgnorer>())
                {
                    if (ignorer is Behaviour b && !b.isActiveAndEnabled) continue;
                    if (ignorer.ignoreLayout) { ignored = true; break; }
                }
                if (!ignored) m_RectChildren.Add(rect);
            }
        }
        public abstract void CalculateLayoutInputVertical();

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            Vector2 min = m_TotalMinSize, pref = m_TotalPreferredSize, flex = m_TotalFlexibleSize;
            min[axis] = totalMin; pref[axis] = totalPreferred; flex[axis] = totalFlexible;
            m_TotalMinSize = min; m_TotalPreferredSize = pref; m_TotalFlexibleSize = flex;
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            if (axis == 0) return ((int)childAlignment % 3) * 0.5f;
            return ((int)childAlignment / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
        }

        // Places a child along an axis from the top-left corner of this group, as Unity's layout does.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
        }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            rect.anchorMin = axis == 0 ? new Vector2(0f, rect.anchorMin.y) : new Vector2(rect.anchorMin.x, 1f);
            rect.anchorMax = axis == 0 ? new Vector2(0f, rect.anchorMax.y) : new Vector2(rect.anchorMax.x, 1f);
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            Vector2 anchoredPosition = rect.anchoredPosition;
            anchoredPosition[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = anchoredPosition;
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return;
            currentValue = newValue;
            SetDirty();
        }

        /// <summary>
        /// Does nothing, so setters that go through SetProperty never queue a rebuild; in Unity,
        /// SetDirty marks the group for a layout rebuild while it is active.
        /// </summary>
        protected void SetDirty() { }
    }
}
