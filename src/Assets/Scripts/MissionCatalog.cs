/// <summary>
/// Four mission categories, implicitly numbered 0 (Accumulative) through 3 (Time) in declaration
/// order.
/// </summary>
public enum MissionCatalog
{
    Accumulative,
    Operation,
    SingleLevel,
    Time,
}
