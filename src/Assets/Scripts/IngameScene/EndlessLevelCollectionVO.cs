using System.Collections.Generic;

/// <summary>
/// The pickups collected during one endless climb (sub-scenes come and go, so they are kept here as they are collected).
/// </summary>
public class EndlessLevelCollectionVO
{
    public List<InGamePickupVO> m_collectedPickups = new List<InGamePickupVO>();

    public int CollectedCount
    {
        get { return m_collectedPickups.Count; }
    }

    public void SubmitCollectedPickup(InGamePickup pickup)
    {
        if (pickup != null && pickup.vo != null)
        {
            m_collectedPickups.Add(pickup.vo);
        }
    }
}
