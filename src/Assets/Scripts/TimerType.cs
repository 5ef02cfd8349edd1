/// <summary>
/// One P_TimerManager timer each; DailyBonus is saved in GameData, the others in PlayerPrefs.
/// </summary>
public enum TimerType
{
    DailyBonus,
    DoubleCoin,
    GadgetByAD,
    GadgetPush,
    Interstitial,
    MissionRefill,
    MissionReload,
    MissionReplace,
    Resurrect,
}
