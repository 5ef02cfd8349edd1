// Stand-in for UnityEngine.Font and UnityEngine.FontStyle (Unity text assets): a named font asset that holds its
// values; no glyphs are rasterised.
using System;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public sealed class Font : Object
    {
        [SerializeField] Material m_Material;
        [SerializeField] string[] m_FontNames;
        [SerializeField] int m_FontSize = 16;
        [SerializeField] int m_Ascent = 13;
        [SerializeField] int m_LineHeight = 19;
        [SerializeField] bool m_Dynamic = true;

        public static event Action<Font> textureRebuilt;

        public Font() { }
        public Font(string name) { this.name = name; m_FontNames = new[] { name }; }

        public Material material { get { return m_Material; } set { m_Material = value; } }
        public string[] fontNames { get { return m_FontNames; } set { m_FontNames = value; } }
        public int fontSize { get { return m_FontSize; } }
        public int ascent { get { return m_Ascent; } }
        public int lineHeight { get { return m_LineHeight; } }
        public bool dynamic { get { return m_Dynamic; } }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            var f = new Font(fontname);
            f.m_FontSize = size;
            f.m_LineHeight = Mathf.CeilToInt(size * 1.15f);
            f.m_Ascent = Mathf.CeilToInt(size * 0.9f);
            return f;
        }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
        {
            Font f = CreateDynamicFontFromOSFont(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "", size);
            f.m_FontNames = fontnames;
            return f;
        }
        /// <summary>
        /// This is empty in this stub. Unity lists the fonts installed on the system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() { return new string[0]; }

        /// <summary>
        /// This is always true here. Unity answers whether the font actually has a glyph for the
        /// character.
        /// </summary>
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }
}
