// Stand-in for UnityEngine.CanvasRenderer (Unity UI rendering): holds the colour and alpha that Graphic's
// CrossFadeColor/CrossFadeAlpha set; draws nothing.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        bool m_Cull;

        public bool cull { get { return m_Cull; } set { m_Cull = value; } }
        public bool cullTransparentMesh { get; set; }
        public bool hasMoved { get { return false; } }
        public bool hasPopInstruction { get; set; }
        public int absoluteDepth { get { return 0; } }
        public int relativeDepth { get { return 0; } }
        public int materialCount { get; set; }
        public int popMaterialCount { get; set; }

        public Color GetColor() { return m_Color; }
        public void SetColor(Color color) { m_Color = color; }
        public float GetAlpha() { return m_Color.a; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        /// <summary>
        /// This returns only this renderer's own alpha. Unity multiplies in the alpha inherited
        /// from parent CanvasGroups.
        /// </summary>
        public float GetInheritedAlpha() { return m_Color.a; }
        public void Clear() { }
        public void SetMaterial(Material material, int index) { }
        public void SetTexture(Texture texture) { }
        public void EnableRectClipping(Rect rect) { }
        public void DisableRectClipping() { }
    }
}
