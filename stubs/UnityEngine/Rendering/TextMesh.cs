// Stand-in for UnityEngine.TextMesh and UnityEngine.TextAlignment (Unity engine 3D text): holds the text and how it would
// be laid out; nothing is drawn. Like Unity's, it brings a MeshRenderer with it.
namespace UnityEngine
{
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        string m_Text = "";
        Font m_Font;
        int m_FontSize;
        FontStyle m_FontStyle = FontStyle.Normal;
        float m_OffsetZ;
        float m_CharacterSize = 1f;
        float m_LineSpacing = 1f;
        TextAnchor m_Anchor = TextAnchor.UpperLeft;
        TextAlignment m_Alignment = TextAlignment.Left;
        float m_TabSize = 4f;
        bool m_RichText = true;
        Color m_Color = Color.white;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public float offsetZ { get { return m_OffsetZ; } set { m_OffsetZ = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public float tabSize { get { return m_TabSize; } set { m_TabSize = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
