/// <summary>
/// Four dialog kinds, valued zero to three in the order declared.
/// </summary>
public enum DialogType
{
    Auto,
    Manual,
    NoBackGround,
    NoBgWithButton,
}
