using UnityEngine;

/// <summary>
/// A pickup placed in a normal level; its type says which of the level's pickup ids (LevelConfigItem.pickupIds) it is.
/// </summary>
[RequireComponent(typeof(Pickup))]
public class PickupLinear : MonoBehaviour
{
    [SerializeField]
    private LinearPickupType m_PickupType = LinearPickupType.P_1;

    public LinearPickupType GetPickupType()
    {
        return m_PickupType;
    }
}
