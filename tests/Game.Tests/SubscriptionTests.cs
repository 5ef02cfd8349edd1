/*
 * Buys the subscription product directly through P_PurchaseManager and checks that an unpaid
 * answer reaches the callback as false and changes nothing: no subscription, no purchase count, no
 * ad removal and the same credits.
 */
using Xunit;

public class SubscriptionTests
{
    [Fact]
    public void AnUnpaidSubscriptionAwardsNothing()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        int credits = data.m_NumCredits;
        bool? answer = null;
        // As UISubscription.Buy does; the store stand-in leaves every purchase unpaid.
        P_PurchaseManager.instance.BuyProductID(Global.SubscriptionID, paid => answer = paid);
        Assert.False(answer);
        Assert.False(Global.IsSubscribed);
        Assert.Equal(0, data.m_NumPurchasesMade);
        Assert.False(data.m_HasRemoveInterstitialAds);
        Assert.Equal(credits, data.m_NumCredits);
    }
}
