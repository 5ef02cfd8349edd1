// Stand-in for UnityEngine.Material (Unity engine rendering): holds its shader, named properties (colours,
// floats, vectors, textures with offset and scale, matrices), keywords and render queue; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        static readonly int s_Color = Shader.PropertyToID("_Color");
        static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        Shader m_Shader;
        int m_RenderQueue = -1;
        bool m_EnableInstancing;
        bool m_DoubleSidedGI;
        readonly HashSet<int> m_Declared = new HashSet<int>();
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        readonly Dictionary<int, Vector2> m_TextureOffsets = new Dictionary<int, Vector2>();
        readonly Dictionary<int, Vector2> m_TextureScales = new Dictionary<int, Vector2>();
        readonly Dictionary<int, Matrix4x4> m_Matrices = new Dictionary<int, Matrix4x4>();
        readonly Dictionary<string, string> m_Tags = new Dictionary<string, string>();
        readonly List<string> m_Keywords = new List<string>();

        // The main colour and texture that Unity's built-in shaders declare.
        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException("shader");
            m_Shader = shader;
            m_Declared.Add(s_Color);
            m_Declared.Add(s_MainTex);
            m_Vectors[s_Color] = Color.white;
        }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            name = source.name;
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_EnableInstancing = source.m_EnableInstancing;
            m_DoubleSidedGI = source.m_DoubleSidedGI;
            CopyPropertiesFromMaterial(source);
            foreach (var t in source.m_Tags) m_Tags[t.Key] = t.Value;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color { get { return GetColor(s_Color); } set { SetColor(s_Color, value); } }
        public Texture mainTexture { get { return GetTexture(s_MainTex); } set { SetTexture(s_MainTex, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(s_MainTex); } set { SetTextureOffset(s_MainTex, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(s_MainTex); } set { SetTextureScale(s_MainTex, value); } }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }
        public bool enableInstancing { get { return m_EnableInstancing; } set { m_EnableInstancing = value; } }
        public bool doubleSidedGI { get { return m_DoubleSidedGI; } set { m_DoubleSidedGI = value; } }
        /// <summary>
        /// Fixed at 1 here, whereas Unity returns the number of passes in the material's shader.
        /// </summary>
        public int passCount { get { return 1; } }

        public string[] shaderKeywords
        {
            get { return m_Keywords.ToArray(); }
            set { m_Keywords.Clear(); if (value != null) foreach (string k in value) if (!m_Keywords.Contains(k)) m_Keywords.Add(k); }
        }
        public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        /// <summary>
        /// Only _Color, _MainTex and ids passed to a setter count as declared here, whatever the
        /// shader is, unlike Unity, where HasProperty reports the properties the material's shader
        /// defines, so a value set on an id the shader lacks still gives false there.
        /// </summary>
        public bool HasProperty(int nameID) { return m_Declared.Contains(nameID); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { SetVector(nameID, value); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return GetVector(nameID); }

        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_Vectors[nameID] = value; m_Declared.Add(nameID); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return m_Vectors.TryGetValue(nameID, out Vector4 v) ? v : Vector4.zero; }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; m_Declared.Add(nameID); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_Floats.TryGetValue(nameID, out float v) ? v : 0f; }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_Textures[nameID] = value; m_Declared.Add(nameID); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return m_Textures.TryGetValue(nameID, out Texture t) ? t : null; }

        public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(int nameID, Vector2 value) { m_TextureOffsets[nameID] = value; m_Declared.Add(nameID); }
        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
        public Vector2 GetTextureOffset(int nameID) { return m_TextureOffsets.TryGetValue(nameID, out Vector2 v) ? v : Vector2.zero; }

        public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
        public void SetTextureScale(int nameID, Vector2 value) { m_TextureScales[nameID] = value; m_Declared.Add(nameID); }
        public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
        public Vector2 GetTextureScale(int nameID) { return m_TextureScales.TryGetValue(nameID, out Vector2 v) ? v : Vector2.one; }

        public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_Matrices[nameID] = value; m_Declared.Add(nameID); }
        public Matrix4x4 GetMatrix(string name) { return GetMatrix(Shader.PropertyToID(name)); }
        public Matrix4x4 GetMatrix(int nameID) { return m_Matrices.TryGetValue(nameID, out Matrix4x4 v) ? v : Matrix4x4.identity; }

        public string[] GetTexturePropertyNames()
        {
            // Built from textures set on this material plus _MainTex rather than from the shader,
            // whereas Unity lists the texture properties the shader declares.
            return m_Declared.Where(id => m_Textures.ContainsKey(id) || id == s_MainTex).Select(Shader.IDToName).ToArray();
        }

        public void SetOverrideTag(string tag, string val) { if (string.IsNullOrEmpty(val)) m_Tags.Remove(tag); else m_Tags[tag] = val; }
        public string GetTag(string tag, bool searchFallbacks) { return GetTag(tag, searchFallbacks, ""); }
        /// <summary>
        /// Only override tags are searched and searchFallbacks is ignored, unlike Unity, which also
        /// reads the tags the shader defines and, when searchFallbacks is set, those of its
        /// fallback subshaders.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks, string defaultValue) { return m_Tags.TryGetValue(tag, out string v) ? v : defaultValue; }

        /// <summary>
        /// Nothing is activated for rendering, unlike Unity, where SetPass activates the given pass
        /// of the shader; here the result depends only on the pass index being 0.
        /// </summary>
        public bool SetPass(int pass) { return pass == 0; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            foreach (int id in mat.m_Declared) m_Declared.Add(id);
            foreach (var p in mat.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (var p in mat.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (var p in mat.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (var p in mat.m_TextureOffsets) m_TextureOffsets[p.Key] = p.Value;
            foreach (var p in mat.m_TextureScales) m_TextureScales[p.Key] = p.Value;
            foreach (var p in mat.m_Matrices) m_Matrices[p.Key] = p.Value;
            shaderKeywords = mat.shaderKeywords;
        }

        // Blends the colours and floats of two materials into this one; other properties come from `start`.
        public void Lerp(Material start, Material end, float t)
        {
            CopyPropertiesFromMaterial(start);
            foreach (var p in end.m_Floats)
                m_Floats[p.Key] = Mathf.Lerp(start.m_Floats.TryGetValue(p.Key, out float a) ? a : p.Value, p.Value, t);
            foreach (var p in end.m_Vectors)
                m_Vectors[p.Key] = Vector4.Lerp(start.m_Vectors.TryGetValue(p.Key, out Vector4 a) ? a : p.Value, p.Value, t);
        }
    }
}
