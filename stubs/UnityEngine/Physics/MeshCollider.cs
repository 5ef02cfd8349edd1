// Stand-in for UnityEngine.MeshCollider (Unity engine 3D physics): holds its mesh and flags; no simulation.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        Mesh m_SharedMesh;
        bool m_Convex;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }
    }
}
