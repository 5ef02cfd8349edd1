/*
 * Buys the first coin bundle while the store answers unpaid, then checks that the callback gets
 * false and that credits, purchase count and ad removal all stay at zero.
 */
using Xunit;

public class ShopTests
{
    [Fact]
    public void PurchaseThatStaysUnpaidDeliversNothing()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        ShopBundleConfigItem bundle = Global.ShopBundleConfig.GetCoinBundle()[0];
        // Stays null until the callback runs, so Assert.False below also fails if no answer ever
        // comes.
        bool? paid = null;

        P_PurchaseManager.instance.BuyProductID(bundle.product_id, result => paid = result);

        Assert.False(paid);
        Assert.Equal(0, data.m_NumCredits);
        Assert.Equal(0, data.m_NumPurchasesMade);
        Assert.False(data.m_HasRemoveInterstitialAds);
    }
}
