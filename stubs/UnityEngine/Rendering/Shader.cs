// Stand-in for UnityEngine.Shader (Unity engine rendering): a named placeholder with Unity's property ids and
// global values; no shader code exists or runs. Find gives the same placeholder for a name every time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, float> s_GlobalFloats = new Dictionary<int, float>();
        static readonly Dictionary<int, Vector4> s_GlobalVectors = new Dictionary<int, Vector4>();
        static readonly Dictionary<int, Texture> s_GlobalTextures = new Dictionary<int, Texture>();
        static readonly Dictionary<int, Matrix4x4> s_GlobalMatrices = new Dictionary<int, Matrix4x4>();
        static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

        int m_MaximumLOD = -1;
        int m_RenderQueue = 2000;

        Shader() { }

        public static Shader Find(string name)
        {
            // Any name that is not empty gives a Shader in this stub, made on first request and
            // then reused. Unity instead returns null when no shader of that name exists in the
            // build, so code that checks Find for null never sees that case here.
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out Shader s) || !s)
                {
                    s = new Shader();
                    s.name = name;
                    s_Shaders[name] = s;
                }
                return s;
            }
        }

        // Unity gives every property name one id for the whole run.
        public static int PropertyToID(string name)
        {
            if (name == null) name = "";
            lock (s_Ids)
            {
                if (s_Ids.TryGetValue(name, out int id)) return id;
                id = s_Names.Count + 1;
                s_Ids[name] = id;
                s_Names.Add(name);
                return id;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_Ids) return id > 0 && id <= s_Names.Count ? s_Names[id - 1] : null;
        }

        /// <summary>
        /// Always true in this stub; Unity's answer depends on whether the shader can run on the
        /// current graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int maximumLOD { get { return m_MaximumLOD; } set { m_MaximumLOD = value; } }
        /// <summary>
        /// Fixed at 2000 for every shader here, with no setter. In Unity the value is read from the
        /// shader's own queue setting.
        /// </summary>
        public int renderQueue { get { return m_RenderQueue; } }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static void EnableKeyword(string keyword) { s_GlobalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_GlobalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_GlobalKeywords.Contains(keyword); }

        public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
        public static void SetGlobalFloat(int nameID, float value) { s_GlobalFloats[nameID] = value; }
        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static float GetGlobalFloat(int nameID) { return s_GlobalFloats.TryGetValue(nameID, out float v) ? v : 0f; }
        public static void SetGlobalInt(string name, int value) { SetGlobalFloat(name, value); }
        public static void SetGlobalInt(int nameID, int value) { SetGlobalFloat(nameID, value); }
        public static int GetGlobalInt(string name) { return (int)GetGlobalFloat(name); }
        public static int GetGlobalInt(int nameID) { return (int)GetGlobalFloat(nameID); }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalVector(int nameID, Vector4 value) { s_GlobalVectors[nameID] = value; }
        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(int nameID) { return s_GlobalVectors.TryGetValue(nameID, out Vector4 v) ? v : Vector4.zero; }
        public static void SetGlobalColor(string name, Color value) { SetGlobalVector(name, value); }
        public static void SetGlobalColor(int nameID, Color value) { SetGlobalVector(nameID, value); }
        public static Color GetGlobalColor(string name) { return GetGlobalVector(name); }
        public static Color GetGlobalColor(int nameID) { return GetGlobalVector(nameID); }
        public static void SetGlobalTexture(string name, Texture value) { SetGlobalTexture(PropertyToID(name), value); }
        public static void SetGlobalTexture(int nameID, Texture value) { s_GlobalTextures[nameID] = value; }
        public static Texture GetGlobalTexture(string name) { return GetGlobalTexture(PropertyToID(name)); }
        public static Texture GetGlobalTexture(int nameID) { return s_GlobalTextures.TryGetValue(nameID, out Texture v) ? v : null; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { SetGlobalMatrix(PropertyToID(name), value); }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { s_GlobalMatrices[nameID] = value; }
        public static Matrix4x4 GetGlobalMatrix(string name) { return GetGlobalMatrix(PropertyToID(name)); }
        public static Matrix4x4 GetGlobalMatrix(int nameID) { return s_GlobalMatrices.TryGetValue(nameID, out Matrix4x4 v) ? v : Matrix4x4.identity; }
        /// <summary>
        /// Does nothing here, since no shader code exists to prepare.
        /// </summary>
        public static void WarmupAllShaders() { }
    }
}
