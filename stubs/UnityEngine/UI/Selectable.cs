// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of interactable controls. Holds interactable,
// transition, colors, navigation and targetGraphic; follows pointer enter/exit/down/up and selection into a
// selection state and, for ColorTint, tints the target graphic's CanvasRenderer at once. CanvasGroups up the
// parents with interactable off make it non-interactable, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Selected = 3,
            Disabled = 4
        }

        static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        [NonSerialized] bool m_IsPointerInside;
        [NonSerialized] bool m_IsPointerDown;
        [NonSerialized] bool m_HasSelection;

        protected Selectable() { }

        public static Selectable[] allSelectablesArray { get { return s_Selectables.ToArray(); } }
        public static int allSelectableCount { get { return s_Selectables.Count; } }
        public static int AllSelectablesNoAlloc(Selectable[] selectables)
        {
            int n = Math.Min(selectables.Length, s_Selectables.Count);
            for (int i = 0; i < n; i++) selectables[i] = s_Selectables[i];
            return n;
        }

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public Transition transition { get { return m_Transition; } set { if (m_Transition == value) return; m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get { return m_Colors; } set { if (m_Colors == value) return; m_Colors = value; OnSetProperty(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { if (m_TargetGraphic == value) return; m_TargetGraphic = value; OnSetProperty(); } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        protected bool isPointerInside { get { return m_IsPointerInside; } set { m_IsPointerInside = value; } }
        protected bool isPointerDown { get { return m_IsPointerDown; } set { m_IsPointerDown = value; } }
        protected bool hasSelection { get { return m_HasSelection; } set { m_HasSelection = value; } }

        // Interactable itself, and not switched off by a CanvasGroup up the parents (up to one that ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_IsPointerDown) return SelectionState.Pressed;
                if (m_HasSelection) return SelectionState.Selected;
                if (m_IsPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) m_HasSelection = true;
            m_IsPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected override void OnCanvasGroupChanged() { base.OnCanvasGroupChanged(); OnSetProperty(); }
        protected override void OnDidApplyAnimationProperties() { base.OnDidApplyAnimationProperties(); OnSetProperty(); }

        void OnSetProperty()
        {
            // Always instant in this stub, and skipped while inactive or disabled; in play mode
            // Unity's OnSetProperty fades over fadeDuration, and is instant only outside play
            // mode.
            if (gameObject != null && isActiveAndEnabled) DoStateTransition(currentSelectionState, true);
        }

        protected virtual void InstantClearState()
        {
            m_IsPointerInside = false;
            m_IsPointerDown = false;
            m_HasSelection = false;
            // Only the tint is cleared in this stub; Unity also drops the override sprite for
            // SpriteSwap and fires the normal trigger for Animation.
            if (m_Transition == Transition.ColorTint) StartColorTween(Color.white, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            // Only ColorTint does anything in this stub; in Unity, SpriteSwap sets the target
            // Image's overrideSprite from spriteState, and Animation sets the matching animator
            // trigger.
            if (m_Transition != Transition.ColorTint) return;
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Selected: tint = m_Colors.selectedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }
            StartColorTween(tint * m_Colors.colorMultiplier, instant);
        }

        void StartColorTween(Color targetColor, bool instant)
        {
            if (m_TargetGraphic == null) return;
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        void EvaluateAndTransitionToSelectionState()
        {
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(currentSelectionState, false);
        }

        protected bool IsHighlighted()
        {
            if (!IsActive() || !IsInteractable()) return false;
            return m_IsPointerInside && !m_IsPointerDown && !m_HasSelection;
        }

        protected bool IsPressed()
        {
            if (!IsActive() || !IsInteractable()) return false;
            return m_IsPointerDown;
        }

        // Explicit navigation targets only: there is no layout to search geometrically.
        public virtual Selectable FindSelectableOnLeft() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : null; }
        public virtual Selectable FindSelectableOnRight() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : null; }
        public virtual Selectable FindSelectableOnUp() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : null; }
        public virtual Selectable FindSelectableOnDown() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : null; }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
                eventData.Use();
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            m_IsPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_IsPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_IsPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_IsPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
