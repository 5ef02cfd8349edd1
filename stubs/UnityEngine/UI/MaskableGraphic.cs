// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): a Graphic that can be masked; holds maskable and the
// cull-state event. No clipping is computed.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }

        [SerializeField] bool m_Maskable = true;
        [SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        [NonSerialized] bool m_IsMaskingGraphic;

        protected MaskableGraphic() { }

        public bool maskable { get { return m_Maskable; } set { if (m_Maskable == value) return; m_Maskable = value; SetMaterialDirty(); } }
        public bool isMaskingGraphic { get { return m_IsMaskingGraphic; } set { m_IsMaskingGraphic = value; } }
        public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }

        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
        public virtual void Cull(Rect clipRect, bool validRect)
        {
            // clipRect is ignored in this stub; Unity's Cull also culls when clipRect does not
            // overlap the root canvas rect.
            bool cull = !validRect;
            if (canvasRenderer.cull == cull) return;
            canvasRenderer.cull = cull;
            m_OnCullStateChanged.Invoke(cull);
            OnCullingChanged();
        }
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
    }
}
