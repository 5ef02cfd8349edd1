// Stand-in for UnityEngine.Collider2D (Unity engine 2D physics): holds its values; no simulation, so it never
// touches anything and no trigger or collision message is sent.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        bool m_IsTrigger;
        Vector2 m_Offset;
        PhysicsMaterial2D m_SharedMaterial;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }
        // The body the collider moves with: on its own GameObject or the nearest parent, as in Unity.
        public Rigidbody2D attachedRigidbody { get { return gameObject != null ? GetComponentInParent<Rigidbody2D>(true) : null; } }

        // World-space box around the shape; empty while the collider is off, as in Unity.
        public Bounds bounds { get { return isActiveAndEnabled ? ShapeBounds() : new Bounds(); } }
        internal virtual Bounds ShapeBounds() { return new Bounds(transform.TransformPoint(m_Offset), Vector3.zero); }

        // Box around local-space points of the shape, carried to world space.
        internal Bounds WorldBounds(params Vector2[] localPoints)
        {
            var b = new Bounds(transform.TransformPoint(localPoints[0]), Vector3.zero);
            for (int i = 1; i < localPoints.Length; i++) b.Encapsulate(transform.TransformPoint(localPoints[i]));
            return b;
        }

        /// <summary>
        /// Always false here, since nothing ever touches; in Unity these report the collider's
        /// current contacts.
        /// </summary>
        public bool IsTouching(Collider2D collider) { return false; }
        public bool IsTouchingLayers() { return false; }
        public bool IsTouchingLayers(int layerMask) { return false; }
    }
}
