// Stand-in for UnityEngine.UI.Text (Unity UI legacy text): holds its string and font settings; no glyphs are
// drawn. preferredWidth/preferredHeight are estimated from the characters, font size, line spacing and (for
// wrapping) the rect width, since there is no font rasteriser.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] FontData m_FontData = FontData.defaultFontData;
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;

        static readonly Regex s_RichTag = new Regex(@"</?(b|i|size(=[^>]*)?|color(=[^>]*)?|material(=[^>]*)?|quad[^>]*)>", RegexOptions.IgnoreCase);

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = string.Empty;
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font { get { return m_FontData.font; } set { if (m_FontData.font == value) return; m_FontData.font = value; SetAllDirty(); } }
        public bool supportRichText { get { return m_FontData.richText; } set { if (m_FontData.richText == value) return; m_FontData.richText = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool resizeTextForBestFit { get { return m_FontData.bestFit; } set { if (m_FontData.bestFit == value) return; m_FontData.bestFit = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMinSize { get { return m_FontData.minSize; } set { if (m_FontData.minSize == value) return; m_FontData.minSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMaxSize { get { return m_FontData.maxSize; } set { if (m_FontData.maxSize == value) return; m_FontData.maxSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextAnchor alignment { get { return m_FontData.alignment; } set { if (m_FontData.alignment == value) return; m_FontData.alignment = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool alignByGeometry { get { return m_FontData.alignByGeometry; } set { if (m_FontData.alignByGeometry == value) return; m_FontData.alignByGeometry = value; SetVerticesDirty(); } }
        public int fontSize { get { return m_FontData.fontSize; } set { if (m_FontData.fontSize == value) return; m_FontData.fontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_FontData.horizontalOverflow; } set { if (m_FontData.horizontalOverflow == value) return; m_FontData.horizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public VerticalWrapMode verticalOverflow { get { return m_FontData.verticalOverflow; } set { if (m_FontData.verticalOverflow == value) return; m_FontData.verticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float lineSpacing { get { return m_FontData.lineSpacing; } set { if (m_FontData.lineSpacing == value) return; m_FontData.lineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public FontStyle fontStyle { get { return m_FontData.fontStyle; } set { if (m_FontData.fontStyle == value) return; m_FontData.fontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }

        public float pixelsPerUnit
        {
            get
            {
                Canvas c = canvas;
                if (c == null) return 1f;
                Font f = font;
                if (f == null || f.dynamic) return c.scaleFactor;
                if (m_FontData.fontSize <= 0 || f.fontSize <= 0) return 1f;
                return f.fontSize / (float)m_FontData.fontSize;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                Font f = font;
                if (f != null && f.material != null && f.material.mainTexture != null) return f.material.mainTexture;
                if (m_Material != null) return m_Material.mainTexture;
                return base.mainTexture;
            }
        }

        public void FontTextureChanged() { SetAllDirty(); }

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int i = (int)anchor;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }

        // ---- layout: an estimate, in the absence of a font rasteriser ----

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        /// <summary>
        /// Unity measures this with TextGenerator from real glyph advances. This stub sums
        /// CharWidth guesses per newline-separated line and keeps the widest line. For example, "Hi
        /// there" at size 20 gives 7 × 11 + 5.6 = 82.6.
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in VisibleLines()) widest = Mathf.Max(widest, LineWidth(line));
                return widest;
            }
        }

        /// <summary>
        /// Unity lays the text out through TextGenerator. Here, each line's count from
        /// WrappedLineCount (against the rect width only when wrapping) is multiplied by
        /// LineHeight, which is size × 1.15 × lineSpacing. For example, two lines at size 20 and
        /// spacing 1 give 46.
        /// </summary>
        public virtual float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(m_Text)) return 0f;
                float wrapWidth = horizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (string line in VisibleLines()) lines += WrappedLineCount(line, wrapWidth);
                return lines * LineHeight;
            }
        }

        int EffectiveFontSize { get { return m_FontData.fontSize > 0 ? m_FontData.fontSize : (font != null ? font.fontSize : 14); } }
        float LineHeight { get { return EffectiveFontSize * 1.15f * lineSpacing; } }

        IEnumerable<string> VisibleLines()
        {
            string s = m_Text ?? string.Empty;
            if (supportRichText) s = s_RichTag.Replace(s, string.Empty);
            return s.Replace("\r\n", "\n").Split('\n');
        }

        float CharWidth(char c)
        {
            float size = EffectiveFontSize;
            float w = c >= 0x2E80 ? size : (c == ' ' ? size * 0.28f : size * 0.55f);
            if (fontStyle == FontStyle.Bold || fontStyle == FontStyle.BoldAndItalic) w *= 1.05f;
            return w;
        }

        float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line) w += CharWidth(c);
            return w;
        }

        int WrappedLineCount(string line, float wrapWidth)
        {
            if (wrapWidth <= 0f || line.Length == 0) return 1;
            int count = 1;
            float x = 0f;
            // Breaks may fall after each space and on both sides of every character from U+2E80
            // up, so such characters wrap one by one.
            foreach (string word in Regex.Split(line, @"(?<= )|(?=[\u2E80-\uFFFF])|(?<=[\u2E80-\uFFFF])"))
            {
                if (word.Length == 0) continue;
                float ww = LineWidth(word.TrimEnd(' '));
                if (x > 0f && x + ww > wrapWidth) { count++; x = 0f; }
                if (ww > wrapWidth)
                {
                    // A word longer than the line breaks by character.
                    foreach (char c in word)
                    {
                        float cw = CharWidth(c);
                        if (x > 0f && x + cw > wrapWidth) { count++; x = 0f; }
                        x += cw;
                    }
                    continue;
                }
                x += LineWidth(word);
            }
            return count;
        }
    }
}
