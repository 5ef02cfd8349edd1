// Stand-in for UnityEngine.PlayerPrefs (Unity engine preferences): kept in PlayerPrefs.json in the
// persistent data path, written on every change and on Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_LoadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values == null || s_LoadedFrom != path)
                {
                    s_LoadedFrom = path;
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(path))
                    {
                        // Unity keeps preferences in a platform store, such as the registry on
                        // Windows or a plist on macOS, instead of a JSON file. Numbers read back
                        // from the file come as long or double and are cast to int or float so the
                        // typed getters find them.
                        var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path));
                        foreach (var kv in raw)
                            s_Values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                    }
                }
                return s_Values;
            }
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
        internal static void Reload() { s_Values = null; }
    }
}
