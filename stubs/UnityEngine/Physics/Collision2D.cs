// Stand-in for UnityEngine.Collision2D (Unity engine 2D physics contact report). Without a simulation the engine
// never sends OnCollision*2D, so none is made by the stand-in; the fields are internal for the tests to fill.
using System;

namespace UnityEngine
{
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;
        internal Vector2 m_RelativeVelocity;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

        // The other side of the collision, and this side.
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
        // As in Unity: the other side's rigidbody object when it has one, else its collider's.
        public Transform transform
        {
            get
            {
                Rigidbody2D body = rigidbody;
                if (body != null) return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
        public GameObject gameObject { get { Transform t = transform; return t != null ? t.gameObject : null; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public ContactPoint2D[] contacts { get { return (ContactPoint2D[])m_Contacts.Clone(); } }
        public int contactCount { get { return m_Contacts.Length; } }
        public ContactPoint2D GetContact(int index)
        {
            if (index < 0 || index >= m_Contacts.Length)
                throw new ArgumentOutOfRangeException("index", "Index out of bounds: " + index + " (contactCount " + m_Contacts.Length + ").");
            return m_Contacts[index];
        }
    }
}
