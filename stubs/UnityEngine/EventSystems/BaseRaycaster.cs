// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity event system): the base of raycasters; enabled ones
// are known to EventSystem.RaycastAll. No stand-in raycaster hits anything (there is no rendering).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        BaseRaycaster m_RootRaycaster;

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }

        public BaseRaycaster rootRaycaster
        {
            get
            {
                if (m_RootRaycaster == null)
                {
                    BaseRaycaster[] all = GetComponentsInParent<BaseRaycaster>();
                    if (all.Length != 0) m_RootRaycaster = all[all.Length - 1];
                }
                return m_RootRaycaster;
            }
        }

        public override string ToString() { return "Name: " + gameObject + "\neventCamera: " + eventCamera + "\nsortOrderPriority: " + sortOrderPriority + "\nrenderOrderPriority: " + renderOrderPriority; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Raycasters.Contains(this)) s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }

        protected override void OnCanvasHierarchyChanged() { base.OnCanvasHierarchyChanged(); m_RootRaycaster = null; }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); m_RootRaycaster = null; }
    }
}
