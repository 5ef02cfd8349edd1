/// <summary>
/// Tabs of the collection screen; UIHelicopterEntry unlocks bought helicopters under Helicopter.
/// </summary>
public enum CollectionTabPanelState
{
    Package,
    Helicopter,
    Human,
    Gadget,
    Gift,
}
