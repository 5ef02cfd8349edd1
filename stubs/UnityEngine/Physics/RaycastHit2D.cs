// Stand-in for UnityEngine.RaycastHit2D (Unity engine 2D physics query result). The 2D casts of the stand-in hit
// nothing, so what they return has no collider and converts to false.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Vector2 m_Centroid;
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Distance;
        internal float m_Fraction;
        internal Collider2D m_Collider;

        public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        // As in Unity: the rigidbody's transform when the collider has one, else the collider's own.
        public Transform transform
        {
            get
            {
                Rigidbody2D body = rigidbody;
                if (body != null) return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }
}
