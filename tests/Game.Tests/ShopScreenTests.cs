/*
 * Drives the collection screen and the map's shop button: a helicopter bought with coins, a
 * helicopter with no coin price, a gift pack paid through a stubbed store, and the map's state
 * around the shop. Credits are awarded before buying, and where it matters the purchase is checked
 * again after a restart from the same data folder.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopScreenTests
{
    [Fact]
    public void AHelicopterBoughtWithCoinsOnTheCollectionScreenIsPaidOnceFlownAndKept()
    {
        string folder = GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        new GameObject("Map").AddComponent<MapZoneManager>(); // the start scene's map (not built by the start): the screen changes its helicopter
        // Enough for the 500-coin helicopter with 100 left over.
        P_EconomyManager.instance.AwardCredits(600);

        // the map's shop button (UIGroupMapScreenButtons.ButtonStore), then the character tab and the helicopter tab
        UICollectionScreen screen = UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Package);
        GameBoot.Frames(1);
        screen.TabButtonHuman(); // the skin in use is marked
        Assert.True(screen.GetComponentsInChildren<UIHumanEntry>().Single(h => h.id == data.m_CurrentCharId).transform.Find("Image_Chosen").gameObject.activeSelf);
        screen.TabButtonHelicopter();
        UIHelicopterEntry[] helicopters = screen.GetComponentsInChildren<UIHelicopterEntry>();
        Assert.Equal(Global.HelicopterConfig.helicopters.Select(h => h.id), helicopters.Select(h => h.m_Id));
        UIHelicopterEntry bought = helicopters.Single(h => h.m_Id == "1001");

        bought.ButtonAction(); // 500 coins: asks first
        // Nothing is paid until the message box is confirmed.
        Assert.Equal(600, data.m_NumCredits);
        UIRoot.FindInChild<UIMessageBox>().Button1Click();

        // 600 − 500 = 100, and the bought helicopter is put in use at once.
        Assert.Equal(100, data.m_NumCredits);
        Assert.Equal("1001", data.m_CurrrentHelicopterId);
        // The helicopter used before, 1000, loses its chosen mark.
        Assert.False(helicopters.Single(h => h.m_Id == "1000").transform.Find("Image_Chosen").gameObject.activeSelf);
        bought.ButtonAction(); // bought: chosen again at no cost
        Assert.Equal(100, data.m_NumCredits);
        // Waits for the game's own save so the restart below reads the purchase.
        bool saved = false;
        GlobalEvents.OnGameDataSaved += d => saved = true;
        GameBoot.FramesUntil(() => saved);

        GameBoot.Start(folder);
        // After the restart the helicopter is still unlocked and still in use.
        Assert.True(UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Helicopter, "1001"));
        Assert.Equal("1001", P_GameManager.instance.m_GameData.m_CurrrentHelicopterId);
    }

    [Fact]
    public void TheHelicopterThatOnlyTheSubscriptionGivesIsNotSoldForCoins()
    {
        GameBoot.Start();
        UICollectionScreen screen = UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Helicopter);
        GameBoot.Frames(1);
        UIHelicopterEntry subscriptionOnly = screen.GetComponentsInChildren<UIHelicopterEntry>().Single(h => h.m_Id == "1005");

        subscriptionOnly.ButtonAction(); // no coin price: not for sale, no purchase to confirm
        Assert.Null(UIRoot.FindInChild<UIMessageBox>());
        Assert.False(UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Helicopter, "1005"));
    }

    [Fact]
    public void AGiftPackPaidForThroughItsRowIsDeliveredOnceAndThenShownAsBought()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        // Every product id is answered as paid, so a purchase completes at once.
        P_PurchaseManager.StoreAnswersPaid = productId => true; // this store takes the payment

        // the map's gift button (UIGroupMapScreenButtons.ButtonGift), then the gift tab
        UICollectionScreen screen = UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Gift);
        GameBoot.Frames(1);
        screen.TabButtonGift();
        // The pack is found by the localization term of its name rather than by its position.
        UICurrencyGiftEntry pack = screen.GetComponentsInChildren<UICurrencyGiftEntry>()
            .Single(e => e.transform.Find("Text_Name").GetComponent<Localize>().Term == "Bundle_3002_Name");

        pack.Button_BuyConsumable();

        // One purchase delivers all the pack holds: 3000 credits, three extra grip hooks and no
        // interstitial ads; then the price shows the bought text and a message box appears.
        Assert.Equal(3000, data.m_NumCredits);
        Assert.Equal(3, P_GadgetManager.GetGadgetByType(GadgetType.ExtraGripHook).Count);
        Assert.True(data.m_HasRemoveInterstitialAds);
        Assert.Equal(ScriptLocalization.Get("PackHasPurchased"), pack.transform.Find("Button_Buy/Text_Price").GetComponent<Text>().text);
        Assert.True(UIRoot.FindInChild<UIMessageBox>().gameObject.activeSelf);

        pack.Button_BuyConsumable(); // a pack is sold once
        Assert.Equal(3000, data.m_NumCredits);
        // The second press pays nothing and records no second purchase.
        Assert.Equal(1, data.m_NumPurchasesMade);
    }

    [Fact]
    public void TheShopsMapButtonGivesTheMapBackItsLevelButtons()
    {
        // The map set up by these two calls selects level 100103 within ten frames.
        StartSceneMap.PlayerBackFromLevel1_2(0);
        StartSceneMap map = StartSceneMap.Build();
        UILevelInfo info = UIRoot.FindInChild<UILevelInfo>();
        GameObject launcher = map.Menu.transform.Find("UILevelLauncher").gameObject;
        GameBoot.FramesUntil(() => map.Manager.m_currentSelectedLevel == "100103", 10);

        UnderThePointer.Tap(map.Menu.transform.Find("UIGroupMapScreenButtons/Button_Shop"));
        UICollectionScreen screen = UIRoot.FindInChild<UICollectionScreen>();
        Assert.True(screen.m_GroupActive);
        // The shop hides the level launcher while it is open.
        Assert.False(launcher.activeSelf);
        UnderThePointer.Tap(screen.transform.Find("Button_Map"));

        // Selecting level 100101 after leaving the shop brings the launcher and its Play button
        // back.
        UnderThePointer.Tap(map.LevelButton("100101").transform.Find("Selector/Button_Select"));
        Assert.Equal("100101", map.Manager.m_currentSelectedLevel);
        Assert.True(launcher.activeSelf);
        Assert.True(info.transform.Find("Play").gameObject.activeInHierarchy);

        // a screen that closes itself as it opens (its event is off) leaves the map as it was
        UIRoot.ShowSubMenu<UISpringEvent>();
        // Two frames let the screen close itself again.
        GameBoot.Frames(2);
        Assert.False(UIRoot.FindInChild<UISpringEvent>().gameObject.activeSelf);
        Assert.True(launcher.activeSelf);
    }
}
