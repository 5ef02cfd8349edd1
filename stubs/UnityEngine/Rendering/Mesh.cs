// Stand-in for UnityEngine.Mesh (Unity engine geometry): holds vertices, vertex attributes and the index lists of
// its sub-meshes, and computes bounds and normals from them as Unity does; nothing is uploaded or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        [Serializable]
        internal struct SubMesh
        {
            public int[] indices;
            public MeshTopology topology;
        }

        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Color[] m_Colors = new Color[0];
        Vector2[] m_UV = new Vector2[0];
        Vector2[] m_UV2 = new Vector2[0];
        Vector2[] m_UV3 = new Vector2[0];
        Vector2[] m_UV4 = new Vector2[0];
        List<SubMesh> m_SubMeshes = new List<SubMesh> { new SubMesh { indices = new int[0], topology = MeshTopology.Triangles } };
        Bounds m_Bounds;

        public Mesh() { }

        public int vertexCount { get { return m_Vertices.Length; } }
        /// <summary>
        /// Always true here, even after UploadMeshData(true), whereas in Unity that call frees the
        /// CPU copy and makes the mesh unreadable.
        /// </summary>
        public bool isReadable { get { return true; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                Vector3[] v = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                if (v.Length != m_Vertices.Length)
                {
                    // A new vertex count resizes every other vertex attribute that is in use.
                    m_Normals = Resized(m_Normals, v.Length);
                    m_Tangents = Resized(m_Tangents, v.Length);
                    m_Colors = Resized(m_Colors, v.Length);
                    m_UV = Resized(m_UV, v.Length);
                    m_UV2 = Resized(m_UV2, v.Length);
                    m_UV3 = Resized(m_UV3, v.Length);
                    m_UV4 = Resized(m_UV4, v.Length);
                }
                m_Vertices = v;
            }
        }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { SetAttribute(ref m_Normals, value, "normals"); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { SetAttribute(ref m_Tangents, value, "tangents"); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { SetAttribute(ref m_Colors, value, "colors"); } }
        public Color32[] colors32
        {
            get
            {
                var c = new Color32[m_Colors.Length];
                for (int i = 0; i < c.Length; i++) c[i] = m_Colors[i];
                return c;
            }
            set
            {
                Color[] c = null;
                if (value != null)
                {
                    c = new Color[value.Length];
                    for (int i = 0; i < c.Length; i++) c[i] = value[i];
                }
                SetAttribute(ref m_Colors, c, "colors32");
            }
        }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { SetAttribute(ref m_UV, value, "uv"); } }
        public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { SetAttribute(ref m_UV2, value, "uv2"); } }
        public Vector2[] uv3 { get { return (Vector2[])m_UV3.Clone(); } set { SetAttribute(ref m_UV3, value, "uv3"); } }
        public Vector2[] uv4 { get { return (Vector2[])m_UV4.Clone(); } set { SetAttribute(ref m_UV4, value, "uv4"); } }

        // Every triangle of every triangle sub-mesh, in sub-mesh order.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (SubMesh s in m_SubMeshes) if (s.topology == MeshTopology.Triangles) all.AddRange(s.indices);
                return all.ToArray();
            }
            set
            {
                int[] t = value ?? new int[0];
                if (!CheckIndices(t, MeshTopology.Triangles, "triangles")) return;
                m_SubMeshes.Clear();
                m_SubMeshes.Add(new SubMesh { indices = (int[])t.Clone(), topology = MeshTopology.Triangles });
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                if (value < 0) { Debug.LogError("Mesh.subMeshCount can't be negative"); return; }
                while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new SubMesh { indices = new int[0], topology = MeshTopology.Triangles });
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (!CheckSubMesh(submesh)) return new int[0];
            SubMesh s = m_SubMeshes[submesh];
            return s.topology == MeshTopology.Triangles ? (int[])s.indices.Clone() : new int[0];
        }
        public void GetTriangles(List<int> triangles, int submesh)
        {
            triangles.Clear();
            triangles.AddRange(GetTriangles(submesh));
        }
        public void SetTriangles(int[] triangles, int submesh) { SetTriangles(triangles, submesh, true); }
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds) { SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds); }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh, true); }
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds) { SetTriangles(triangles.ToArray(), submesh, calculateBounds); }

        public int[] GetIndices(int submesh) { return CheckSubMesh(submesh) ? (int[])m_SubMeshes[submesh].indices.Clone() : new int[0]; }
        public MeshTopology GetTopology(int submesh) { return CheckSubMesh(submesh) ? m_SubMeshes[submesh].topology : MeshTopology.Triangles; }
        public uint GetIndexCount(int submesh) { return CheckSubMesh(submesh) ? (uint)m_SubMeshes[submesh].indices.Length : 0u; }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetIndices(indices, topology, submesh, true); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            if (!CheckSubMesh(submesh)) return;
            int[] ind = indices ?? new int[0];
            if (!CheckIndices(ind, topology, "indices")) return;
            m_SubMeshes[submesh] = new SubMesh { indices = (int[])ind.Clone(), topology = topology };
            if (calculateBounds) RecalculateBounds();
        }

        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_Vertices); }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(m_Normals); }
        public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
        public void GetTangents(List<Vector4> tangents) { tangents.Clear(); tangents.AddRange(m_Tangents); }
        public void SetTangents(List<Vector4> inTangents) { tangents = inTangents.ToArray(); }
        public void GetColors(List<Color> colors) { colors.Clear(); colors.AddRange(m_Colors); }
        public void GetColors(List<Color32> colors) { colors.Clear(); colors.AddRange(colors32); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); uvs.AddRange(UVChannel(channel)); }
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            Vector2[] a = uvs.ToArray();
            switch (channel)
            {
                case 0: uv = a; break;
                case 1: uv2 = a; break;
                case 2: uv3 = a; break;
                case 3: uv4 = a; break;
                default: Debug.LogError("The uv channel index " + channel + " is out of range."); break;
            }
        }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored, as this stub holds no vertex attribute formats, whereas in
        /// Unity true keeps the existing attribute layout for data assigned afterwards.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Colors = new Color[0];
            m_UV = m_UV2 = m_UV3 = m_UV4 = new Vector2[0];
            for (int i = 0; i < m_SubMeshes.Count; i++)
                m_SubMeshes[i] = new SubMesh { indices = new int[0], topology = m_SubMeshes[i].topology };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            m_Bounds = b;
        }

        // Each vertex gets the normalized sum of the normals of the triangles that use it, weighted by their area.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (SubMesh s in m_SubMeshes)
            {
                if (s.topology != MeshTopology.Triangles) continue;
                for (int i = 0; i + 2 < s.indices.Length; i += 3)
                {
                    int a = s.indices[i], b = s.indices[i + 1], c = s.indices[i + 2];
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>
        /// Every tangent is set to (1, 0, 0, 1) without reading normals or UVs, unlike Unity, which
        /// derives tangents from the mesh's normals and first UV channel.
        /// </summary>
        public void RecalculateTangents()
        {
            var t = new Vector4[m_Vertices.Length];
            for (int i = 0; i < t.Length; i++) t[i] = new Vector4(1f, 0f, 0f, 1f);
            m_Tangents = t;
        }

        public void MarkDynamic() { }
        /// <summary>
        /// No data is uploaded and markNoLongerReadable has no effect here; in Unity, passing true
        /// frees the CPU copy so the mesh data can no longer be read from script.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }
        /// <summary>
        /// Leaves vertex and index order as they are, whereas Unity's Optimize reorders them to
        /// improve rendering performance.
        /// </summary>
        public void Optimize() { }

        // The copy that MeshFilter.mesh hands out: same data, its own arrays.
        internal Mesh Duplicate()
        {
            var m = new Mesh();
            m.name = name + " Instance";
            m.m_Vertices = (Vector3[])m_Vertices.Clone();
            m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_Tangents = (Vector4[])m_Tangents.Clone();
            m.m_Colors = (Color[])m_Colors.Clone();
            m.m_UV = (Vector2[])m_UV.Clone();
            m.m_UV2 = (Vector2[])m_UV2.Clone();
            m.m_UV3 = (Vector2[])m_UV3.Clone();
            m.m_UV4 = (Vector2[])m_UV4.Clone();
            m.m_SubMeshes = new List<SubMesh>();
            foreach (SubMesh s in m_SubMeshes) m.m_SubMeshes.Add(new SubMesh { indices = (int[])s.indices.Clone(), topology = s.topology });
            m.m_Bounds = m_Bounds;
            return m;
        }

        Vector2[] UVChannel(int channel)
        {
            switch (channel)
            {
                case 0: return m_UV;
                case 1: return m_UV2;
                case 2: return m_UV3;
                case 3: return m_UV4;
                default: return new Vector2[0];
            }
        }

        bool CheckSubMesh(int submesh)
        {
            if (submesh >= 0 && submesh < m_SubMeshes.Count) return true;
            Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
            return false;
        }

        bool CheckIndices(int[] indices, MeshTopology topology, string what)
        {
            int stride = topology == MeshTopology.Triangles ? 3 : topology == MeshTopology.Quads ? 4 : topology == MeshTopology.Lines ? 2 : 1;
            if (indices.Length % stride != 0)
            {
                Debug.LogError("Failed setting " + what + ". The number of supplied indices must be a multiple of " + stride + ".");
                return false;
            }
            foreach (int i in indices)
            {
                if (i < 0 || i >= m_Vertices.Length)
                {
                    Debug.LogError("Failed setting " + what + ". Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + m_Vertices.Length);
                    return false;
                }
            }
            return true;
        }

        // Vertex attributes must be empty or hold one entry per vertex, else Unity refuses them.
        void SetAttribute<T>(ref T[] field, T[] value, string what)
        {
            T[] v = value ?? new T[0];
            if (v.Length != 0 && v.Length != m_Vertices.Length)
            {
                Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return;
            }
            field = (T[])v.Clone();
        }

        static T[] Resized<T>(T[] a, int n)
        {
            if (a.Length == 0) return a;
            var r = new T[n];
            Array.Copy(a, r, Math.Min(a.Length, n));
            return r;
        }
    }
}
