/// <summary>
/// Four mission pool kinds, implicitly numbered 0 (Normal) through 3 (Special) in declaration
/// order.
/// </summary>
public enum MissionPoolType
{
    Normal,
    Common,
    Element,
    Special,
}
