using UnityEngine;
using System;
using I2.Loc;

/// <summary>
/// The game's front to the store's billing. The billing service is not there: the store is reached (so the shop
/// offers its products at the prices of the shop config) but it never takes a payment, so every purchase comes
/// back unpaid. Only a test may make the store answer paid (StoreAnswersPaid). A paid purchase delivers its shop
/// bundle (coins, gadgets, a gift pack marked bought), removes the interstitial ads and counts as a purchase.
/// </summary>
public class P_PurchaseManager
{
    private static P_PurchaseManager _instance = null;

    public static P_PurchaseManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new P_PurchaseManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Test hook, null by default (the store answers every purchase unpaid). When set, the store answers a
    /// purchase of the product id paid if this returns true.
    /// </summary>
    public static Func<string, bool> StoreAnswersPaid = null;

    public bool m_Initialised;

    private P_PurchaseManager()
    {
        m_Initialised = true;
    }

    public void BuyProductID(string productId, Action<bool> callback = null)
    {
        bool paid = StoreAnswersPaid != null && StoreAnswersPaid(productId);
        if (paid)
        {
            Debug.Log("Purchase of " + productId + " paid");
            DeliverProduct(productId);
        }
        else
        {
            Debug.Log("Purchase of " + productId + " not paid");
        }

        if (callback != null)
        {
            callback(paid);
        }
    }

    /// <summary>
    /// The store has no price list to give, so the price is the one written in the shop config.
    /// </summary>
    public string GetLocalisedPriceString(string productId)
    {
        ShopBundleConfigItem bundle = Global.GetShopBundleByProductId(productId);
        if (bundle != null && !string.IsNullOrEmpty(bundle.product_price))
        {
            return bundle.product_price;
        }
        return ScriptLocalization.MainMenu_Shop_PriceNotAvailable;
    }

    public void RequestProductsInfo()
    {
        Debug.Log("Store: no product information (billing service not available)");
    }

    public void QuerySubscriptions()
    {
        Debug.Log("Store: no subscription (billing service not available)");
    }

    public void RestorePurchases()
    {
        Debug.Log("Store: no purchase to restore (billing service not available)");
    }

    private void DeliverProduct(string productId)
    {
        GameData gameData = P_GameManager.instance.m_GameData;

        ShopBundleConfigItem bundle = Global.GetShopBundleByProductId(productId);
        if (bundle != null)
        {
            foreach (ShopBundleContentItem content in bundle.contents)
            {
                switch (content.type)
                {
                    case BundleContentType.Coin:
                        P_EconomyManager.instance.AwardCredits(content.count);
                        break;
                    case BundleContentType.Gadgets:
                        P_GadgetManager.AddGadgetCount(Global.GetGadgetConfig(content.id).type, content.count);
                        break;
                }
            }

            if (Global.ShopBundleConfig.GetGiftBundle().Contains(bundle))
            {
                UICollectionScreen.UnlockEntry(CollectionTabPanelState.Gift, productId);
            }
        }

        gameData.m_HasRemoveInterstitialAds = true;
        gameData.m_NumPurchasesMade++;
        P_GameManager.instance.SaveAllDataRequest();
    }
}
