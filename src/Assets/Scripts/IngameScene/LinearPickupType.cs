/// <summary>
/// Three linear pickup kinds, P_1 to P_3, valued zero to two.
/// </summary>
public enum LinearPickupType
{
    P_1,
    P_2,
    P_3,
}
