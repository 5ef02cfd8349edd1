using UnityEngine;

/// <summary>
/// The editable outline a level piece's mesh is generated from (by the editor-only MeshGenerationManager).
/// At run time it tells what kind of piece it is through the name of the mesh config it was built with,
/// e.g. "CollapsingGrappleableBlock" or "CollapsingStalactite".
/// </summary>
public class PolyMesh : MonoBehaviour
{
    public string m_MeshConfigName;
}
