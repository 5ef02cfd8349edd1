// Stand-in for UnityEngine.Collider (Unity engine 3D physics): holds its values; no simulation, so no trigger or
// collision message is sent. In Unity it is a Component with its own enabled flag.
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        // The body the collider moves with: on its own GameObject or the nearest parent, as in Unity.
        public Rigidbody attachedRigidbody { get { return gameObject != null ? GetComponentInParent<Rigidbody>(true) : null; } }
        // The stand-in knows no 3D shapes: an empty box at the transform, or nothing while the collider is off.
        public Bounds bounds
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy ? new Bounds(transform.position, Vector3.zero) : new Bounds(); }
        }
    }
}
