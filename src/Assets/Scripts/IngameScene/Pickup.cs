using UnityEngine;

/// <summary>
/// A survivor or item placed in a level (with PickupLinear) or spawned in endless mode (with PickupEndless).
/// InGamePickup, added at run time, keeps m_PickupState in step with the pickup's collection state.
/// </summary>
public class Pickup : MonoBehaviour
{
    public enum State
    {
        Free,       // still waiting on the mountain, can be collected
        Collected,  // collected (being or already lifted away)
        Disabled,   // not in play
    }

    public State m_PickupState = State.Free;
}
