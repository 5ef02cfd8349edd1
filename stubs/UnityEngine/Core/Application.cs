// Stand-in for UnityEngine.Application (Unity engine platform info): the player of an Android phone, as the game
// ships. persistentDataPath is a folder that the environment variable UNITY_PERSISTENT_DATA_PATH can point
// elsewhere (tests use a temporary one).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static string companyName { get { return "Valdedor"; } }
        public static string productName { get { return "HangLine"; } }
        public static string identifier { get { return "com.valdedor.hangline"; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "2017.4"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        /// <summary>
        /// Language and reachability are fixed at English and unreachable, whereas Unity reports
        /// the device's actual ones.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>
        /// OpenURL and Quit only write a log line here, whereas Unity opens the address and quits
        /// the player.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); }
        // Level scenes are engine scenes that are not written here: every scene name can be loaded, and loads empty.
        public static bool CanStreamedLevelBeLoaded(string levelName) { return !string.IsNullOrEmpty(levelName); }
        /// <summary>
        /// Any non-negative index counts as loadable here, whereas Unity also requires the index to
        /// be among the scenes in the build settings.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0; }
    }
}
