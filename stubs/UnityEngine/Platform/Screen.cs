// Stand-in for UnityEngine.Screen (Unity engine display): the portrait screen of a phone, 1080 x 1920 at 60 Hz,
// nothing is drawn. SetResolution keeps the width, height, fullScreen and currentResolution that it is given, as
// Unity's player on a phone renders at the size set, until the next start of the program.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        const int k_RefreshRate = 60;
        const int k_NativeWidth = 1080;
        const int k_NativeHeight = 1920;
        static int s_Width = k_NativeWidth;
        static int s_Height = k_NativeHeight;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 424f; } }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = k_RefreshRate }; } }
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = k_NativeWidth, height = k_NativeHeight, refreshRate = k_RefreshRate } }; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, s_Width, s_Height); } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            if (width <= 0 || height <= 0) return;
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        // A fresh start of the program: a phone's player starts at the full screen again (Unity keeps no
        // SetResolution across launches on a phone).
        internal static void ResetAll()
        {
            s_Width = k_NativeWidth;
            s_Height = k_NativeHeight;
            fullScreen = true;
        }
    }
}
