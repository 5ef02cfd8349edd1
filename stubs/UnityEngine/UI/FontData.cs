// Stand-in for UnityEngine.UI.FontData (Unity UI): the font settings that a Text holds.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public class FontData
    {
        [SerializeField] Font m_Font;
        /// <summary>
        /// Values are stored as given. Unity's FontData clamps fontSize to 0–300 after
        /// deserializing, then clamps minSize and maxSize around it. This stub does none of that.
        /// </summary>
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;

        // Unity's defaults for a new Text: size 14, line spacing 1, upper left, wrap, truncate, rich text.
        public static FontData defaultFontData { get { return new FontData(); } }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public bool bestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int minSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
    }
}
