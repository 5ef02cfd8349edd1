// Stand-in for UnityEngine.RenderSettings (Unity engine scene render settings): Unity's static fog, ambient and
// sky values, held for the code to read and write; nothing is rendered. (The game has an own global component
// of the same name, which hides this class where both are visible.)
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public sealed class RenderSettings : Object
    {
        RenderSettings() { }

        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
        public static float ambientIntensity { get; set; } = 1f;
        public static Color subtractiveShadowColor { get; set; } = new Color(0.42f, 0.478f, 0.627f, 1f);
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
        public static float flareFadeSpeed { get; set; } = 3f;
    }
}
