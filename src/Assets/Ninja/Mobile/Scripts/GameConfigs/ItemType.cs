/// <summary>
/// Tier of a collection item, copied into InGamePickupVO.itemType from the collection config.
/// </summary>
public enum ItemType
{
    Low,
    Medium,
    High,
}
