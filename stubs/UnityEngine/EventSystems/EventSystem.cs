// Stand-in for UnityEngine.EventSystems.EventSystem (Unity event system): EventSystem.current is the first enabled
// one (null when there is none); selection is kept and sends select/deselect events; RaycastAll asks the enabled
// raycasters, which hit nothing without rendering; no pointer is ever over an object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;

        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] BaseInputModule m_CurrentInputModule;
        [NonSerialized] readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
        [NonSerialized] bool m_SelectionGuard;
        [NonSerialized] bool m_HasFocus = true;
        [NonSerialized] BaseEventData m_DummyData;

        protected EventSystem() { }

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index < 0) return;
                s_EventSystems.RemoveAt(index);
                s_EventSystems.Insert(0, value);
            }
        }

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public BaseInputModule currentInputModule { get { return m_CurrentInputModule; } }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        [Obsolete("lastSelectedGameObject is no longer supported")]
        public GameObject lastSelectedGameObject { get { return null; } }
        public bool isFocused { get { return m_HasFocus; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        BaseEventData baseEventDataCache { get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); } }

        /// <summary>
        /// Unity only gathers modules here and activates the chosen one from its per-frame Update,
        /// which also calls UpdateModule and Process. This stub activates the first supported
        /// module right here, and nothing in it ever calls Process or UpdateModule.
        /// </summary>
        public void UpdateModules()
        {
            GetComponents(m_SystemInputModules);
            m_SystemInputModules.RemoveAll(m => m == null || !m.IsActive());
            if (m_CurrentInputModule != null && !m_SystemInputModules.Contains(m_CurrentInputModule))
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            if (m_CurrentInputModule == null)
            {
                foreach (BaseInputModule module in m_SystemInputModules)
                {
                    if (!module.IsModuleSupported() || !module.ShouldActivateModule()) continue;
                    m_CurrentInputModule = module;
                    module.ActivateModule();
                    break;
                }
            }
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, baseEventDataCache); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster module in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (module == null || !module.IsActive()) continue;
                module.Raycast(eventData, raycastResults);
            }
            // Stable sort, nearest and top-most first.
            var order = new List<KeyValuePair<int, RaycastResult>>();
            for (int i = 0; i < raycastResults.Count; i++) order.Add(new KeyValuePair<int, RaycastResult>(i, raycastResults[i]));
            order.Sort((a, b) =>
            {
                int c = Compare(a.Value, b.Value);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            raycastResults.Clear();
            foreach (var pair in order) raycastResults.Add(pair.Value);
        }

        /// <summary>
        /// For results from different modules, Unity first orders by their event cameras' depth,
        /// and it compares sorting layers by layer value rather than by id. This comparer does
        /// neither. The stable sort in RaycastAll keeps ties in raycaster order, which Unity's sort
        /// does not promise.
        /// </summary>
        static int Compare(RaycastResult lhs, RaycastResult rhs)
        {
            if (lhs.module != rhs.module && lhs.module != null && rhs.module != null)
            {
                int c = rhs.module.sortOrderPriority.CompareTo(lhs.module.sortOrderPriority);
                if (c != 0) return c;
                c = rhs.module.renderOrderPriority.CompareTo(lhs.module.renderOrderPriority);
                if (c != 0) return c;
            }
            if (lhs.sortingLayer != rhs.sortingLayer) return rhs.sortingLayer.CompareTo(lhs.sortingLayer);
            if (lhs.sortingOrder != rhs.sortingOrder) return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
            if (lhs.depth != rhs.depth && lhs.module != null && rhs.module != null && lhs.module.rootRaycaster == rhs.module.rootRaycaster)
                return rhs.depth.CompareTo(lhs.depth);
            if (lhs.distance != rhs.distance) return lhs.distance.CompareTo(rhs.distance);
            return lhs.index.CompareTo(rhs.index);
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId)
        {
            return m_CurrentInputModule != null && m_CurrentInputModule.IsPointerOverGameObject(pointerId);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_EventSystems.Contains(this)) s_EventSystems.Add(this);
            UpdateModules();
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_CurrentSelected == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected);
        }

        protected virtual void OnApplicationFocus(bool hasFocus) { m_HasFocus = hasFocus; }

        public override string ToString()
        {
            return "<b>Selected:</b>" + currentSelectedGameObject + "\n" + (m_CurrentInputModule != null ? m_CurrentInputModule.ToString() : "No module");
        }
    }
}
