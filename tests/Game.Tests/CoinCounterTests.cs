using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoinCounterTests
{
    [Fact]
    public void TheMapsCoinCounterCountsAwardsAndSpendingAndFlashesOnAFailedPurchase()
    {
        // The player comes back from level 1-2 holding 5 coins.
        StartSceneMap.PlayerBackFromLevel1_2(5);
        StartSceneMap.Build();
        Transform counter = UIRoot.FindInChild<UITopDisplay>().m_CreditsDisplay.transform;
        Text count = counter.Find("Text_NumCredits").GetComponent<Text>();
        Text change = counter.Find("Text_CreditsBeingProcessed").GetComponent<Text>();
        Assert.Equal("5", count.text);

        // awarded: "+40" shows, then the count runs up to the new balance
        P_EconomyManager.instance.AwardCredits(40);
        GameBoot.FramesUntil(() => change.enabled, 5);
        Assert.Equal(I2.Loc.ScriptLocalization.Hud_PlusSymbolForGainingCredits + "40", change.text);
        GameBoot.FramesUntil(() => count.text != "5", 30);
        // Mid-count value lies strictly between 5 and 45.
        Assert.InRange(int.Parse(count.text), 6, 44);
        GameBoot.FramesUntil(() => count.text == "45", 60);

        // a purchase it can't pay: the count flashes and stays
        Assert.False(P_EconomyManager.instance.AttemptPurchaseWithCredits(100));
        // The flash drops the text's alpha to 0 and then returns it to 1.
        GameBoot.FramesUntil(() => count.canvasRenderer.GetAlpha() == 0f, 5);
        GameBoot.FramesUntil(() => count.canvasRenderer.GetAlpha() == 1f, 20);
        Assert.Equal("45", count.text);

        // spent: "-15", then the count runs down
        Assert.True(P_EconomyManager.instance.AttemptPurchaseWithCredits(15));
        GameBoot.FramesUntil(() => change.enabled, 5);
        Assert.Equal(I2.Loc.ScriptLocalization.Hud_MinusSymbolForLossOfCredits + "15", change.text);
        GameBoot.FramesUntil(() => count.text != "45", 30);
        // Mid-count value lies strictly between 45 and 30.
        Assert.InRange(int.Parse(count.text), 31, 44);
        GameBoot.FramesUntil(() => count.text == "30", 30);

        // awarded while the top bar is away, the next award counts on from the balance it was shown
        UITopDisplay top = UIRoot.FindInChild<UITopDisplay>();
        top.CloseTop();
        P_EconomyManager.instance.AwardCredits(20);
        // With the top bar closed the count jumps straight to 30 + 20 = 50, without running.
        Assert.Equal("50", count.text);
        top.ShowTop();
        P_EconomyManager.instance.AwardCredits(10);
        GameBoot.FramesUntil(() => change.enabled, 5);
        Assert.Equal(I2.Loc.ScriptLocalization.Hud_PlusSymbolForGainingCredits + "10", change.text);
        // The count runs from the shown 50 up to 60.
        GameBoot.FramesUntil(() => count.text == "60", 30);
    }
}
