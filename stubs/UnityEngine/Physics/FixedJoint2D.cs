// Stand-in for UnityEngine.FixedJoint2D (Unity engine 2D physics joint): holds its values; no simulation.
namespace UnityEngine
{
    public sealed class FixedJoint2D : AnchoredJoint2D
    {
        float m_DampingRatio;
        float m_Frequency;

        public float dampingRatio { get { return m_DampingRatio; } set { m_DampingRatio = value; } }
        public float frequency { get { return m_Frequency; } set { m_Frequency = value; } }
    }
}
