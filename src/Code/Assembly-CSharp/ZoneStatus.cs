// Saved by BinaryFormatter in GameDataSaveable; keep the type name and values.
public enum ZoneStatus
{
    None,
    Inaccessible,
    Locked,
    Playable,
    Completed,
    Unavailable,
}
