/// <summary>
/// Kind of level being played; SceneObject runs its endless-mode setup only for Endless.
/// </summary>
public enum GameMode
{
    Undefined,
    Normal,
    Endless,
    Limit,
}
