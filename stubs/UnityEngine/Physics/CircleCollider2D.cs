// Stand-in for UnityEngine.CircleCollider2D (Unity engine 2D physics): holds its radius; no simulation.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        // The circle scales with the larger of the transform's x and y scales, as in Unity.
        internal override Bounds ShapeBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return new Bounds(transform.TransformPoint(offset), new Vector3(2f * r, 2f * r, 0f));
        }
    }
}
