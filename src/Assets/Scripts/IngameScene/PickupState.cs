/// <summary>
/// States of an endless-mode pickup; PickupEndless starts each one Hidden.
/// </summary>
public enum PickupState
{
    Hidden,
    Collected,
    Disabled,
}
