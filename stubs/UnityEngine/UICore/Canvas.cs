// Stand-in for UnityEngine.Canvas, RenderMode and AdditionalCanvasShaderChannels (Unity UI): holds its render
// settings and sorting; renders nothing.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [Flags]
    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16
    }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases willRenderCanvases;
        public static event WillRenderCanvases preWillRenderCanvases;

        RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        Camera m_Camera;
        float m_PlaneDistance = 100f;
        bool m_PixelPerfect;
        bool m_OverridePixelPerfect;
        bool m_OverrideSorting;
        int m_SortingOrder;
        int m_SortingLayerID;
        string m_SortingLayerName = "Default";
        int m_TargetDisplay;
        float m_ScaleFactor = 1f;
        float m_ReferencePixelsPerUnit = 100f;
        AdditionalCanvasShaderChannels m_AdditionalShaderChannels;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public bool overridePixelPerfect { get { return m_OverridePixelPerfect; } set { m_OverridePixelPerfect = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int targetDisplay { get { return m_TargetDisplay; } set { m_TargetDisplay = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get { return m_AdditionalShaderChannels; } set { m_AdditionalShaderChannels = value; } }
        /// <summary>
        /// This is fixed at 0 in this stub, as is cachedSortingLayerValue below. Unity reports the
        /// canvas's actual draw order and sorting layer value.
        /// </summary>
        public int renderOrder { get { return 0; } }
        public int cachedSortingLayerValue { get { return 0; } }
        public float normalizedSortingGridSize { get; set; } = 0.1f;

        // The outermost enabled Canvas among this one and its parents.
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform != null ? transform.parent : null; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) root = c;
                }
                return root;
            }
        }
        public bool isRootCanvas { get { return rootCanvas == this; } }

        /// <summary>
        /// Unity gives the canvas's area in screen pixels. This stub scales the RectTransform's
        /// sizeDelta by scaleFactor at the origin, and gives an empty rect when the transform is
        /// not a RectTransform.
        /// </summary>
        public Rect pixelRect
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                if (rt == null) return new Rect(0f, 0f, 0f, 0f);
                Vector2 s = rt.sizeDelta * m_ScaleFactor;
                return new Rect(0f, 0f, s.x, s.y);
            }
        }

        public static void ForceUpdateCanvases()
        {
            preWillRenderCanvases?.Invoke();
            willRenderCanvases?.Invoke();
        }
        static Material s_DefaultMaterial, s_ETC1Material;
        public static Material GetDefaultCanvasMaterial()
        {
            if (!s_DefaultMaterial) s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
            return s_DefaultMaterial;
        }
        public static Material GetETC1SupportedCanvasMaterial()
        {
            if (!s_ETC1Material) s_ETC1Material = new Material(Shader.Find("UI/DefaultETC1")) { name = "ETC1 Supported UI Material" };
            return s_ETC1Material;
        }
    }
}
