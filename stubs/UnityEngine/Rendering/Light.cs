// Stand-in for UnityEngine.Light (Unity engine lighting) and its enums: holds its settings; nothing is lit.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

    /// <summary>
    /// Only some of Unity's Light properties are here; cookie, flare and shadowResolution are
    /// absent.
    /// </summary>
    public sealed class Light : Behaviour
    {
        LightType m_Type = LightType.Point;
        Color m_Color = Color.white;
        float m_Intensity = 1f;
        float m_BounceIntensity = 1f;
        float m_Range = 10f;
        float m_SpotAngle = 30f;
        LightShadows m_Shadows = LightShadows.None;
        float m_ShadowStrength = 1f;
        float m_ShadowBias = 0.05f;
        float m_ShadowNormalBias = 0.4f;
        int m_CullingMask = -1;
        LightRenderMode m_RenderMode = LightRenderMode.Auto;
        float m_ColorTemperature = 6570f;

        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public float bounceIntensity { get { return m_BounceIntensity; } set { m_BounceIntensity = value; } }
        public float range { get { return m_Range; } set { m_Range = value; } }
        public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
        public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
        public float shadowBias { get { return m_ShadowBias; } set { m_ShadowBias = value; } }
        public float shadowNormalBias { get { return m_ShadowNormalBias; } set { m_ShadowNormalBias = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public LightRenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public float colorTemperature { get { return m_ColorTemperature; } set { m_ColorTemperature = value; } }
    }
}
