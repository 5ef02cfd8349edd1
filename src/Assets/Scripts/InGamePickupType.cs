/// <summary>
/// What a pickup id resolves to; InGamePickupVO.Create keeps None when neither config has it.
/// </summary>
public enum InGamePickupType
{
    None,
    Member, Collection,
}
