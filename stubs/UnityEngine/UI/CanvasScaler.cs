// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI): holds its scale settings and, each frame while enabled,
// sets its Canvas's scaleFactor and referencePixelsPerUnit from them and the Screen size, as Unity does.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [Range(0, 1)] [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96f;
        [SerializeField] protected float m_DefaultSpriteDPI = 96f;
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

        [System.NonSerialized] Canvas m_Canvas;

        protected CanvasScaler() { }

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set
            {
                const float k_MinimumResolution = 0.00001f;
                if (value.x > -k_MinimumResolution && value.x < k_MinimumResolution) value.x = k_MinimumResolution * Mathf.Sign(value.x);
                if (value.y > -k_MinimumResolution && value.y < k_MinimumResolution) value.y = k_MinimumResolution * Mathf.Sign(value.y);
                m_ReferenceResolution = value;
            }
        }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1f, value); } }
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }

        Canvas canvas { get { return m_Canvas != null ? m_Canvas : (m_Canvas = GetComponent<Canvas>()); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected override void OnDisable()
        {
            SetScaleFactor(1f);
            SetReferencePixelsPerUnit(100f);
            base.OnDisable();
        }

        protected virtual void Update() { Handle(); }

        protected virtual void Handle()
        {
            if (canvas == null || !canvas.isRootCanvas) return;
            // Unity sends this case through a protected virtual HandleWorldCanvas that a subclass
            // can override. Here the two calls are written inline, so only an override of Handle
            // can change world-space scaling.
            if (canvas.renderMode == RenderMode.WorldSpace) { SetScaleFactor(m_DynamicPixelsPerUnit); SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit); return; }
            switch (m_UiScaleMode)
            {
                case ScaleMode.ConstantPixelSize: HandleConstantPixelSize(); break;
                case ScaleMode.ScaleWithScreenSize: HandleScaleWithScreenSize(); break;
                case ScaleMode.ConstantPhysicalSize: HandleConstantPhysicalSize(); break;
            }
        }

        protected virtual void HandleConstantPixelSize()
        {
            SetScaleFactor(m_ScaleFactor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleScaleWithScreenSize()
        {
            var screenSize = new Vector2(Screen.width, Screen.height);
            float factor = 1f;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.MatchWidthOrHeight:
                    float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, 2f);
                    float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, 2f);
                    factor = Mathf.Pow(2f, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
                    break;
                case ScreenMatchMode.Expand:
                    factor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                case ScreenMatchMode.Shrink:
                    factor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
            }
            SetScaleFactor(factor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleConstantPhysicalSize()
        {
            float dpi = Screen.dpi;
            float currentDpi = dpi == 0 ? m_FallbackScreenDPI : dpi;
            float targetDPI = 1f;
            switch (m_PhysicalUnit)
            {
                case Unit.Centimeters: targetDPI = 2.54f; break;
                case Unit.Millimeters: targetDPI = 25.4f; break;
                case Unit.Inches: targetDPI = 1f; break;
                case Unit.Points: targetDPI = 72f; break;
                case Unit.Picas: targetDPI = 6f; break;
            }
            SetScaleFactor(currentDpi / targetDPI);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit * targetDPI / m_DefaultSpriteDPI);
        }

        /// <summary>
        /// Unity keeps the last value it gave the Canvas and skips the write when it is unchanged,
        /// so a scaleFactor set straight on the Canvas lasts until the computed value changes. This
        /// stub writes on every call, so Update overwrites such a value each frame.
        /// SetReferencePixelsPerUnit below differs from Unity in the same way.
        /// </summary>
        protected void SetScaleFactor(float scaleFactor) { if (canvas != null) canvas.scaleFactor = scaleFactor; }
        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit) { if (canvas != null) canvas.referencePixelsPerUnit = referencePixelsPerUnit; }
    }
}
