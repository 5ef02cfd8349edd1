/*
 * Checks that awarding and spending credits change m_NumCredits and raise the economy events.
 * Awarding 120 reports 120 to OnCreditsAwarded, and a purchase of 70 leaves 50, which
 * OnSuccessfulPurchase reports. With 50 owned, a purchase of 51 is refused, takes nothing and
 * reports its cost to OnFailedPurchase.
 */
using Xunit;

public class EconomyTests
{
    [Fact]
    public void CoinsAwardedAndSpentChangeTheBalanceAndTellTheCounter()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        int awarded = -1, afterPurchase = -1;
        P_EconomyManager.OnCreditsAwarded += (credits, anim) => awarded = credits;
        P_EconomyManager.OnSuccessfulPurchase += credits => afterPurchase = credits;

        P_EconomyManager.instance.AwardCredits(120);
        Assert.Equal(120, data.m_NumCredits);
        Assert.Equal(120, awarded);

        Assert.True(P_EconomyManager.instance.AttemptPurchaseWithCredits(70));
        Assert.Equal(50, data.m_NumCredits);
        Assert.Equal(50, afterPurchase);
    }

    [Fact]
    public void SpendingMoreCoinsThanOwnedIsRefusedAndTakesNothing()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        int failedCost = -1;
        bool purchased = false;
        P_EconomyManager.OnFailedPurchase += cost => failedCost = cost;
        P_EconomyManager.OnSuccessfulPurchase += credits => purchased = true;
        P_EconomyManager.instance.AwardCredits(50);

        Assert.False(P_EconomyManager.instance.AttemptPurchaseWithCredits(51));
        Assert.Equal(50, data.m_NumCredits);
        Assert.Equal(51, failedCost);
        Assert.False(purchased);

        // the whole balance can be spent
        Assert.True(P_EconomyManager.instance.AttemptPurchaseWithCredits(50));
        // The balance lands on exactly 0; with 51 refused and 50 accepted, a cost equal to the
        // balance is the largest one allowed.
        Assert.Equal(0, data.m_NumCredits);
    }
}
