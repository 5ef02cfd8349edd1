/// <summary>
/// How colliders get built: none, 2D, or 3D from face, sides or both.
/// </summary>
public enum ColliderCreation
{
    None,
    Build2D,
    Build3DFaceAndSides,
    Build3DFaceOnly,
    Build3DSidesOnly,
}
