/*
 * Calls the subscription screen's Buy twice. The first call, answered unpaid, leaves no
 * subscription, no award and the subscribe button usable. StoreAnswersPaid then approves only the
 * subscription ID. After the second call the subscription is on and the button is disabled. The
 * award grants one of each of five gadgets and unlocks a character and a helicopter entry in the
 * collection.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SubscriptionScreenTests
{
    [Fact]
    public void APaidSubscriptionOpensTheAwardThatGivesGadgetsTheCharacterAndTheHelicopter()
    {
        GameBoot.Start();
        UISubscription screen = UIRoot.ShowSubMenu<UISubscription>();
        Button subscribe = screen.transform.Find("Button_Subscribe").GetComponent<Button>();

        screen.Buy(); // the store leaves it unpaid
        Assert.False(Global.IsSubscribed);
        Assert.Null(UIRoot.FindInChild<SubscriptionAward>());
        Assert.True(subscribe.interactable);

        P_PurchaseManager.StoreAnswersPaid = productId => productId == Global.SubscriptionID;
        screen.Buy();

        Assert.True(Global.IsSubscribed);
        Assert.False(subscribe.interactable);
        SubscriptionAward award = UIRoot.FindInChild<SubscriptionAward>();
        Assert.True(award.transform.Find("FirstAward").gameObject.activeSelf);
        foreach (GadgetType type in new[] { GadgetType.Radar, GadgetType.ThrusterPack, GadgetType.HazardRepulsorUnit, GadgetType.InflatingZorbBall, GadgetType.ExtraGripHook })
            Assert.Equal(1, P_GadgetManager.GetGadgetByType(type).Count);
        Assert.True(UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Human, "1000154"));
        Assert.True(UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Helicopter, "1005"));
    }
}
