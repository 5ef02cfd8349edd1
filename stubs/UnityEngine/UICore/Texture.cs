// Stand-in for UnityEngine.Texture with FilterMode and TextureWrapMode (Unity texture assets): holds its size and
// sampling settings; no GPU resource.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        FilterMode m_FilterMode = FilterMode.Bilinear;
        TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
        int m_AnisoLevel = 1;
        float m_MipMapBias;

        protected Texture() { }

        public virtual int width { get { return m_Width; } set { throw new NotSupportedException("Texture.width can't be set on this texture type"); } }
        public virtual int height { get { return m_Height; } set { throw new NotSupportedException("Texture.height can't be set on this texture type"); } }
        public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
        public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        /// <summary>
        /// wrapMode, wrapModeU and wrapModeV share one field here, so setting one axis changes
        /// both. Unity keeps the U and V modes apart.
        /// </summary>
        public TextureWrapMode wrapModeU { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public TextureWrapMode wrapModeV { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public int anisoLevel { get { return m_AnisoLevel; } set { m_AnisoLevel = value; } }
        public float mipMapBias { get { return m_MipMapBias; } set { m_MipMapBias = value; } }
        public virtual int mipmapCount { get { return 1; } }
        public Vector2 texelSize { get { return new Vector2(m_Width > 0 ? 1f / m_Width : 0f, m_Height > 0 ? 1f / m_Height : 0f); } }
        public bool isReadable { get { return true; } }

        /// <summary>
        /// This is zero in this stub. Unity returns the graphics API's native handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
        public void IncrementUpdateCount() { }
    }
}
