using UnityEngine;

/// <summary>
/// A pickup spawned in endless mode; the spawner gives it the value of item it carries.
/// </summary>
[RequireComponent(typeof(Pickup))]
public class PickupEndless : MonoBehaviour
{
    public PickupState m_PickupState = PickupState.Hidden;

    private ItemType m_ItemType = ItemType.Low;

    public ItemType GetItemType()
    {
        return m_ItemType;
    }

    public void InitialiseItemType(ItemType itemType)
    {
        m_ItemType = itemType;
    }
}
