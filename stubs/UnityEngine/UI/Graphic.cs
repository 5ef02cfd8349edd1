// Stand-in for UnityEngine.UI.Graphic (Unity UI): the base of drawable UI elements. Holds color, material and
// raycastTarget; CrossFadeColor/CrossFadeAlpha set the CanvasRenderer's colour at once (as Unity, they leave
// Graphic.color alone); SetNativeSize and the dirty calls do nothing (no rendering).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Vector4 m_RaycastPadding;

        [NonSerialized] CanvasRenderer m_CanvasRenderer;

        protected Graphic() { }

        public static Material defaultGraphicMaterial { get { return Canvas.GetDefaultCanvasMaterial(); } }

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public Vector4 raycastPadding { get { return m_RaycastPadding; } set { m_RaycastPadding = value; } }
        public int depth { get { return canvasRenderer.absoluteDepth; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The nearest active and enabled Canvas up the parents.
        public Canvas canvas
        {
            get
            {
                Canvas first = null;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c == null) continue;
                    if (c.isActiveAndEnabled) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null && gameObject != null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void OnCullingChanged() { }
        public virtual void SetNativeSize() { }

        // Whether a screen point may hit this graphic: it must be active and every ICanvasRaycastFilter up the parents
        // (CanvasGroup.blocksRaycasts ...) must let it through. There is no geometry test here; see GraphicRaycaster.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            Transform t = transform;
            while (t != null)
            {
                bool goOn = true;
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is Canvas cv && cv.overrideSorting) goOn = false;
                    if (!(c is ICanvasRaycastFilter filter)) continue;
                    if (c is CanvasGroup group)
                    {
                        if (!group.enabled || ignoreParentGroups) continue;
                        if (group.ignoreParentGroups) ignoreParentGroups = true;
                    }
                    else if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                t = goOn ? t.parent : null;
            }
            return true;
        }

        /// <summary>
        /// Always returns the point unchanged; Unity snaps it to pixels when the canvas has
        /// pixelPerfect on.
        /// </summary>
        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
        /// <summary>
        /// Always the plain rect; Unity gives a pixel-snapped rect for a pixel-perfect canvas that
        /// is not in world space.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f); }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (canvasRenderer == null || (!useRGB && !useAlpha)) return;
            Color current = canvasRenderer.GetColor();
            if (current.Equals(targetColor)) return;
            Color result = targetColor;
            if (!useRGB) result = new Color(current.r, current.g, current.b, targetColor.a);
            else if (!useAlpha) result = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
            canvasRenderer.SetColor(result);
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }
    }
}
