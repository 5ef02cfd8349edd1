// Stand-in for UnityEngine.UI.Mask (Unity UI): holds showMaskGraphic and knows its Graphic; a raycast is valid
// only inside its rect. No stencil masking (no rendering).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        [System.NonSerialized] Graphic m_Graphic;

        protected Mask() { }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Graphic graphic { get { return m_Graphic != null ? m_Graphic : (m_Graphic = GetComponent<Graphic>()); } }
        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { if (m_ShowMaskGraphic == value) return; m_ShowMaskGraphic = value; if (graphic != null) graphic.SetMaterialDirty(); }
        }

        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        /// <summary>
        /// Hands baseMaterial back unchanged in this stub, so nothing is clipped; Unity's Mask
        /// returns a stencil material that masks its children.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null) { graphic.canvasRenderer.hasPopInstruction = true; graphic.SetMaterialDirty(); }
        }

        protected override void OnDisable()
        {
            if (graphic != null) { graphic.canvasRenderer.hasPopInstruction = false; graphic.SetMaterialDirty(); }
            base.OnDisable();
        }
    }
}
