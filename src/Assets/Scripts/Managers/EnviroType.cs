/// <summary>
/// Five environment kinds, implicitly numbered 0 (First) through 4 (Lava) in declaration order.
/// </summary>
public enum EnviroType
{
    First,
    Warm,
    Cool,
    Sand,
    Lava,
}
