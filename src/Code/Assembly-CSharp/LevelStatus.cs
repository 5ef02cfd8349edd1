// Saved by BinaryFormatter in GameDataSaveable; keep the type name and values.
public enum LevelStatus
{
    None,
    Hidden,
    Locked,
    Playable,
    Completed,
}
