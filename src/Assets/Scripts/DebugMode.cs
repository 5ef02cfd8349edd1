/// <summary>
/// Debug focus, one value at a time: None (0), grapple, player, camera or animals.
/// </summary>
public enum DebugMode
{
    None,
    Grapple,
    Player,
    Camera,
    Animals,
}
