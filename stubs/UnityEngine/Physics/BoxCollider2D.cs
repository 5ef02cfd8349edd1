// Stand-in for UnityEngine.BoxCollider2D (Unity engine 2D physics): holds its size; no simulation.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds ShapeBounds()
        {
            Vector2 h = m_Size * 0.5f, o = offset;
            return WorldBounds(o + new Vector2(-h.x, -h.y), o + new Vector2(h.x, -h.y), o + new Vector2(h.x, h.y), o + new Vector2(-h.x, h.y));
        }
    }
}
