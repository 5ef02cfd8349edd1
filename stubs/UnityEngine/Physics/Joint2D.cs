// Stand-in for UnityEngine.Joint2D and UnityEngine.AnchoredJoint2D (Unity engine 2D physics joints): hold their
// values; no simulation, so the joint never pulls and never breaks.
namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Joint2D : Behaviour
    {
        Rigidbody2D m_ConnectedBody;
        bool m_EnableCollision;
        float m_BreakForce = Mathf.Infinity;
        float m_BreakTorque = Mathf.Infinity;

        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
        public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
        public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }
        public float breakForce { get { return m_BreakForce; } set { m_BreakForce = value; } }
        public float breakTorque { get { return m_BreakTorque; } set { m_BreakTorque = value; } }
    }

    public class AnchoredJoint2D : Joint2D
    {
        Vector2 m_Anchor;
        Vector2 m_ConnectedAnchor;
        bool m_AutoConfigureConnectedAnchor = true;

        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
        public bool autoConfigureConnectedAnchor { get { return m_AutoConfigureConnectedAnchor; } set { m_AutoConfigureConnectedAnchor = value; } }
    }
}
