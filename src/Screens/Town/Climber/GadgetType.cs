/// <summary>
/// Kinds of gadget, saved by their int value; Unknown (0) gets no item.
/// </summary>
public enum GadgetType
{
    Unknown,
    Radar,
    ThrusterPack,
    HazardRepulsorUnit,
    InflatingZorbBall,
    ExtraGripHook,
}
