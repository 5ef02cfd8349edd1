// Stand-in for UnityEngine.ContactPoint2D (Unity engine 2D physics contact): one point of a Collision2D. The
// fields are internal for the tests to fill; the stand-in makes no contacts itself.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Separation;
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public float separation { get { return m_Separation; } }
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
    }
}
