/*
 * Asks twice for a rewarded ad for doubled coins while none is available. Both requests must end
 * without a watched result, and the second must not be refused as already playing. This shows the
 * first failed request frees the way for the next. No credits are granted.
 */
using System.Collections.Generic;
using Xunit;

public class AdTests
{
    [Fact]
    public void RewardedAdAskedForWithNoAdAvailableRewardsNothingAndFreesTheNextRequest()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        // Without this, the forced tutorial would still be running when the ad is requested.
        TutorialManager.Instance.FinishAllStep(); // rewarded videos open when the forced guide ends
        Assert.False(P_AdManager.AreRewardedAdsAvailable);
        var results = new List<AdResult>();

        // the daily login screen's double-coins button
        P_AdManager.instance.AttemptToPlayAd(result => results.Add(result), AdType.CoinsMultiplied);
        GameBoot.FramesUntil(() => results.Count == 1, 60);
        P_AdManager.instance.AttemptToPlayAd(result => results.Add(result), AdType.CoinsMultiplied);
        GameBoot.FramesUntil(() => results.Count == 2, 60);

        Assert.All(results, result => Assert.NotEqual(AdResult.Watched, result));
        // This result would mean the first failed request was still counted as playing.
        Assert.DoesNotContain(AdResult.FailedAdAlreadyPlaying, results);
        Assert.Equal(0, data.m_NumCredits);
    }
}
