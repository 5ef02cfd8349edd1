// Stand-in for UnityEngine.Sprite and UnityEngine.SpriteMeshType (Unity 2D assets): an asset object holding its
// texture, rect, pivot, border and pixels per unit; no mesh is built.
using System;

namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public enum SpritePackingMode
    {
        Tight = 0,
        Rectangle = 1
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;          // in pixels, from the rect's lower left corner, as Unity reports it
        float m_PixelsPerUnit = 100f;
        Vector4 m_Border;
        SpriteMeshType m_MeshType = SpriteMeshType.Tight;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero, false);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero, false);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero, false);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero, false);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border, false);
        }
        // pivot is normalized (0..1 of the rect), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            if (texture == null) return null;
            if (rect.xMax > texture.width || rect.yMax > texture.height || rect.x < 0 || rect.y < 0)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
            // The extrude and generateFallbackPhysicsShape arguments go unused here. Unity uses
            // them when building the sprite's mesh and its fallback physics shape.
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit,
                m_Border = border,
                m_MeshType = meshType,
            };
        }

        public Texture2D texture { get { return m_Texture; } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public Vector4 border { get { return m_Border; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        /// <summary>
        /// This is fixed at false here, as are associatedAlphaSplitTexture at null and
        /// textureRectOffset at zero. Unity reports these from atlas packing.
        /// </summary>
        public bool packed { get { return false; } }
        public SpritePackingMode packingMode { get { return SpritePackingMode.Rectangle; } }
        public SpriteMeshType meshType { get { return m_MeshType; } }
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(m_Rect.width, m_Rect.height) / m_PixelsPerUnit;
                Vector2 center = (new Vector2(m_Rect.width, m_Rect.height) * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
        /// <summary>
        /// This is always the four corners of the bounds, whatever the mesh type. Unity builds a
        /// tighter outline mesh for SpriteMeshType.Tight, so there the vertices and triangles can
        /// differ.
        /// </summary>
        public Vector2[] vertices
        {
            get
            {
                Bounds b = bounds;
                return new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.max.x, b.min.y) };
            }
        }
        public ushort[] triangles { get { return new ushort[] { 0, 1, 2, 2, 3, 0 }; } }
        public Vector2[] uv
        {
            get
            {
                float w = m_Texture != null && m_Texture.width > 0 ? m_Texture.width : 1f;
                float h = m_Texture != null && m_Texture.height > 0 ? m_Texture.height : 1f;
                return new[]
                {
                    new Vector2(m_Rect.xMin / w, m_Rect.yMin / h), new Vector2(m_Rect.xMin / w, m_Rect.yMax / h),
                    new Vector2(m_Rect.xMax / w, m_Rect.yMax / h), new Vector2(m_Rect.xMax / w, m_Rect.yMin / h),
                };
            }
        }
    }
}
