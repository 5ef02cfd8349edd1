/// <summary>
/// Video ad placements, sent by name as the type of video_ad_click and video_ad_icon events.
/// </summary>
public enum AnalyticeVideoType
{
    DoubleCoins,
    GadgetFree,
    Resurrected,
    SignIn,
}
