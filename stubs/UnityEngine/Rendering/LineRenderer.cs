// Stand-in for UnityEngine.LineRenderer (Unity engine rendering): holds its points, widths and colours; nothing
// is drawn. A new line has two points, (0,0,0) and (0,0,1), as in Unity.
namespace UnityEngine
{
    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    /// <summary>
    /// Unity's widthCurve, colorGradient, Simplify and BakeMesh are absent here, so the line's
    /// widths and colours are only the start and end values.
    /// </summary>
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;
        float m_WidthMultiplier = 1f;
        Color m_StartColor = Color.white;
        Color m_EndColor = Color.white;
        bool m_UseWorldSpace = true;
        bool m_Loop;
        int m_NumCornerVertices;
        int m_NumCapVertices;
        LineAlignment m_Alignment = LineAlignment.View;
        LineTextureMode m_TextureMode = LineTextureMode.Stretch;
        bool m_GenerateLightingData;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                int n = value < 0 ? 0 : value;
                System.Array.Resize(ref m_Positions, n);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.GetPosition index out of bounds!"); return Vector3.zero; }
            return m_Positions[index];
        }

        // Sets as many points as the array holds, up to positionCount.
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            int n = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(positions, m_Positions, n);
        }

        // Copies the points into the array as far as it reaches; returns positionCount.
        public int GetPositions(Vector3[] positions)
        {
            if (positions != null) System.Array.Copy(m_Positions, positions, System.Math.Min(positions.Length, m_Positions.Length));
            return m_Positions.Length;
        }

        public float startWidth
        {
            get { return m_StartWidth * m_WidthMultiplier; }
            set { m_StartWidth = m_WidthMultiplier != 0f ? value / m_WidthMultiplier : value; }
        }
        public float endWidth
        {
            get { return m_EndWidth * m_WidthMultiplier; }
            set { m_EndWidth = m_WidthMultiplier != 0f ? value / m_WidthMultiplier : value; }
        }
        public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public int numCornerVertices { get { return m_NumCornerVertices; } set { m_NumCornerVertices = value; } }
        public int numCapVertices { get { return m_NumCapVertices; } set { m_NumCapVertices = value; } }
        public LineAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public LineTextureMode textureMode { get { return m_TextureMode; } set { m_TextureMode = value; } }
        public bool generateLightingData { get { return m_GenerateLightingData; } set { m_GenerateLightingData = value; } }

        // The box around the points (in world space, or carried there from the object's space), widened by the line.
        internal override Bounds ComputeWorldBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 first = m_UseWorldSpace ? m_Positions[0] : m.MultiplyPoint3x4(m_Positions[0]);
            var b = new Bounds(first, Vector3.zero);
            foreach (Vector3 p in m_Positions) b.Encapsulate(m_UseWorldSpace ? p : m.MultiplyPoint3x4(p));
            b.Expand(Mathf.Max(startWidth, endWidth));
            return b;
        }
    }
}
