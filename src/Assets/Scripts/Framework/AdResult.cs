public enum AdResult
{
    /// <summary>
    /// The aliases below share this value, so ToString may give any of their names.
    /// </summary>
    Watched,
    Skipped,
    FailedNoAdsAvailable,
    FailedNoInternet,
    FailedAdAlreadyPlaying,
    FailedServerResponseFailed,
    FailedPlacementLimitReached,
    FailedUnknownReason,
    FailedInterstitialAdsNotReady,
    // Callers test these names for a watched ad; P_AdManager only returns Watched, so they alias it.
    SUCCEEDED = Watched,
    Finished = Watched,
    Success = Watched,
    Show = Watched,
}
