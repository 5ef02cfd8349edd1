// Stand-in for UnityEngine.MeshRenderer (Unity engine rendering): a Renderer for the mesh of the object's
// MeshFilter; holds its values, draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        Mesh m_AdditionalVertexStreams;

        public Mesh additionalVertexStreams { get { return m_AdditionalVertexStreams; } set { m_AdditionalVertexStreams = value; } }
    }
}
