// Stand-in for UnityEngine.Texture2D and UnityEngine.TextureFormat (Unity texture assets): a CPU-side pixel grid
// with its format; Apply uploads nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A texture held as one CPU array of colors with a format tag and a mip count derived from its
    /// size; every read and write goes to that single level.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        RHalf = 15,
        RGHalf = 16,
        RGBAHalf = 17,
        RFloat = 18,
        RGFloat = 19,
        RGBAFloat = 20,
        YUY2 = 21,
        RGB9e5Float = 22,
        BC6H = 24,
        BC7 = 25,
        BC4 = 26,
        BC5 = 27,
        DXT1Crunched = 28,
        DXT5Crunched = 29,
        PVRTC_RGB2 = 30,
        PVRTC_RGBA2 = 31,
        PVRTC_RGB4 = 32,
        PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34,
        EAC_R = 41,
        EAC_R_SIGNED = 42,
        EAC_RG = 43,
        EAC_RG_SIGNED = 44,
        ETC2_RGB = 45,
        ETC2_RGBA1 = 46,
        ETC2_RGBA8 = 47,
        ASTC_4x4 = 48,
        ASTC_5x5 = 49,
        ASTC_6x6 = 50,
        ASTC_8x8 = 51,
        ASTC_10x10 = 52,
        ASTC_12x12 = 53,
        RG16 = 62,
        R8 = 63,
        ETC_RGB4Crunched = 64,
        ETC2_RGBA8Crunched = 65
    }

    public sealed class Texture2D : Texture
    {
        static Texture2D s_White, s_Black;

        Color[] m_Pixels;
        TextureFormat m_Format;
        int m_MipmapCount;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// The linear flag is ignored in this stub, unlike Unity, which uses it to treat the pixel
        /// data as linear rather than sRGB.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Format = textureFormat;
            m_MipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            Allocate(width, height, new Color(1f, 1f, 1f, 1f));
        }

        void Allocate(int width, int height, Color fill)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = fill;
        }

        public static Texture2D whiteTexture { get { return s_White ?? (s_White = Solid(Color.white, "UnityWhite")); } }
        public static Texture2D blackTexture { get { return s_Black ?? (s_Black = Solid(Color.black, "UnityBlack")); } }
        static Texture2D Solid(Color c, string n)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            t.Allocate(4, 4, c);
            t.name = n;
            return t;
        }

        public TextureFormat format { get { return m_Format; } }
        public override int mipmapCount { get { return m_MipmapCount; } }
        public bool alphaIsTransparency { get; set; }

        int Index(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return -1;
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y) { int i = Index(x, y); return i < 0 ? Color.clear : m_Pixels[i]; }
        /// <summary>
        /// Each mipLevel overload here reads or writes the one full-size level, unlike Unity, which
        /// addresses the given mip level.
        /// </summary>
        public Color GetPixel(int x, int y, int mipLevel) { return GetPixel(x, y); }
        /// <summary>
        /// Samples the nearest pixel by flooring, unlike Unity, which blends the four neighbouring
        /// pixels bilinearly.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            return GetPixel(Mathf.FloorToInt(u * m_Width), Mathf.FloorToInt(v * m_Height));
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }
        public void SetPixel(int x, int y, Color color, int mipLevel) { SetPixel(x, y, color); }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels: array size doesn't match the texture size");
            Array.Copy(colors, m_Pixels, colors.Length);
        }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32()
        {
            var result = new Color32[m_Pixels.Length];
            for (int i = 0; i < m_Pixels.Length; i++) result[i] = m_Pixels[i];
            return result;
        }
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels32: array size doesn't match the texture size");
            for (int i = 0; i < colors.Length; i++) m_Pixels[i] = colors[i];
        }
        public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { Allocate(width, height, Color.clear); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { m_Format = format; return Resize(width, height); }
        public bool Reinitialize(int width, int height) { return Resize(width, height); }
        /// <summary>
        /// Leaves the pixels and format unchanged in this stub, unlike Unity, which converts the
        /// texture to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }
    }
}
