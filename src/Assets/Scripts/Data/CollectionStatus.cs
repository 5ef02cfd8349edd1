// Saved by BinaryFormatter in GameDataSaveable; keep the type name and values.
public enum CollectionStatus
{
    /// <summary>
    /// NotPicked is 0, the value a status has until it is set.
    /// </summary>
    NotPicked,
    Picked,
}
