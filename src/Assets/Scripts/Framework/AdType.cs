/// <summary>
/// Ten ad placements, valued zero to nine in the order declared.
/// </summary>
public enum AdType
{
    CoinsAdded,
    CoinsMultiplied,
    GadgetAdd,
    GadgetFree,
    Interstitial,
    MissionGet,
    MissionRefresh,
    Resurrect,
    ResurrectWeapon,
    SignIn,
}
