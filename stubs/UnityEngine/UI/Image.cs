// Stand-in for UnityEngine.UI.Image (Unity UI): holds its sprite, type, fill settings, preserveAspect and the
// Graphic values; no rendering, SetNativeSize does nothing.
using System;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillCenter = true;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [Range(0, 1)] [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;
        [SerializeField] bool m_UseSpriteMesh;
        [SerializeField] float m_PixelsPerUnitMultiplier = 1f;
        float m_AlphaHitTestMinimumThreshold;

        protected Image() { }

        public Sprite sprite { get { return m_Sprite; } set { if (ReferenceEquals(m_Sprite, value)) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return activeSprite; } set { if (ReferenceEquals(m_OverrideSprite, value)) return; m_OverrideSprite = value; SetAllDirty(); } }
        Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }

        public Type type { get { return m_Type; } set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { if (m_PreserveAspect == value) return; m_PreserveAspect = value; SetVerticesDirty(); } }
        public bool fillCenter { get { return m_FillCenter; } set { if (m_FillCenter == value) return; m_FillCenter = value; SetVerticesDirty(); } }
        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { if (m_FillMethod == value) return; m_FillMethod = value; m_FillOrigin = 0; SetVerticesDirty(); }
        }
        public float fillAmount { get { return m_FillAmount; } set { float v = Mathf.Clamp01(value); if (m_FillAmount == v) return; m_FillAmount = v; SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { if (m_FillClockwise == value) return; m_FillClockwise = value; SetVerticesDirty(); } }
        public int fillOrigin { get { return m_FillOrigin; } set { if (m_FillOrigin == value) return; m_FillOrigin = value; SetVerticesDirty(); } }
        public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { if (m_UseSpriteMesh == value) return; m_UseSpriteMesh = value; SetVerticesDirty(); } }
        public float pixelsPerUnitMultiplier { get { return m_PixelsPerUnitMultiplier; } set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); } }
        public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }

        public static Material defaultETC1GraphicMaterial { get { return Canvas.GetETC1SupportedCanvasMaterial(); } }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = activeSprite;
                if (s != null) return s.texture;
                if (m_Material != null && m_Material.mainTexture != null) return m_Material.mainTexture;
                return Texture2D.whiteTexture;
            }
        }

        public bool hasBorder { get { Sprite s = activeSprite; return s != null && s.border.sqrMagnitude > 0f; } }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                Canvas c = canvas;
                float referencePixelsPerUnit = c != null ? c.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        public override void SetNativeSize() { }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth
        {
            get
            {
                Sprite s = activeSprite;
                if (s == null || (m_Type != Type.Sliced && m_Type != Type.Tiled)) return 0f;
                return (s.border.x + s.border.z) / pixelsPerUnit;
            }
        }
        /// <summary>
        /// Always the sprite's full rect size, even for Sliced and Tiled images; for those two
        /// types Unity reports the border sum, the same value as minWidth and minHeight.
        /// </summary>
        public virtual float preferredWidth { get { Sprite s = activeSprite; return s == null ? 0f : s.rect.width / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight
        {
            get
            {
                Sprite s = activeSprite;
                if (s == null || (m_Type != Type.Sliced && m_Type != Type.Tiled)) return 0f;
                return (s.border.y + s.border.w) / pixelsPerUnit;
            }
        }
        public virtual float preferredHeight { get { Sprite s = activeSprite; return s == null ? 0f : s.rect.height / pixelsPerUnit; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        /// <summary>
        /// Every point passes; Unity tests the sprite's alpha at the point against
        /// alphaHitTestMinimumThreshold once that threshold is above 0.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }
}
