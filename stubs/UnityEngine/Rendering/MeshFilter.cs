// Stand-in for UnityEngine.MeshFilter (Unity engine rendering): holds the mesh that a renderer on the same
// object would draw. `mesh` hands out this filter's own copy of the shared mesh, as Unity does.
using System;

namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_OwnsMesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_OwnsMesh = false; }
        }

        // The first read copies the shared mesh (or makes an empty one) and keeps the copy as the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_OwnsMesh) return m_Mesh;
                m_Mesh = m_Mesh != null ? m_Mesh.Duplicate() : new Mesh();
                m_OwnsMesh = true;
                return m_Mesh;
            }
            set { m_Mesh = value; m_OwnsMesh = value != null; }
        }
    }
}
