/// <summary>
/// Level kinds Normal, Bonus and Endless, valued zero to two in declared order.
/// </summary>
public enum LevelType
{
    Normal,
    Bonus,
    Endless,
}
