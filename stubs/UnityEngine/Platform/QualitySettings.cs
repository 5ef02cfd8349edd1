// Stand-in for UnityEngine.QualitySettings (Unity engine quality levels): holds the settings; nothing is drawn.
// The levels are Unity's default six, starting at the highest.
namespace UnityEngine
{
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    public sealed class QualitySettings : Object
    {
        QualitySettings() { }

        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = s_Names.Length - 1;

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float shadowDistance { get; set; } = 150f;
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }
}
