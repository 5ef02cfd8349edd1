/*
 * Shows a gift pack bundle. Initialise loads the bundle by id, fills in name, description, icon,
 * percent-free badge and price, then calls UpdateButtonUI. HasPurchased treats one product id from
 * Constants as buy-once and asks the collection screen whether its Gift entry is unlocked; every
 * other product counts as not purchased. Once purchased, the price text becomes a purchased label
 * and Button_BuyConsumable does nothing. A purchase locks the button until PurchaseCallBack runs;
 * it shows a success message and, for that one product, switches the label at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;
using System.Linq.Expressions;

public class UICurrencyGiftEntry : UIBaseEntry
{
    [SerializeField]
    private Localize m_TextConsumableNumCoinsAwarded;
    [SerializeField]
    private Localize m_TextConsumableNumCoinsDescription;

    [SerializeField]
    private Text m_TextPercentageFree;
    [SerializeField]
    private Image m_TextPercentageFreeBg;
    [SerializeField]
    private Localize m_LocalizeConsumablePercentageFree;
    [SerializeField]
    private LocalizationParamsManager m_ParamsManagerPercentageFree;
    [SerializeField]
    private Text m_TextConsumableCashCost;


    [SerializeField]
    private GameObject m_ButtonBuyConsumable;

    private string m_ProductID = "NoProductIDSet";
    private ShopBundleConfigItem shopItem;
    private List<ShopBundleContentItem> shopContents;

    protected override void Awake()
    {
        base.Awake();
        Util.WarnIfObjectNull(() => m_TextConsumableNumCoinsAwarded);
        Util.WarnIfObjectNull(() => m_LocalizeConsumablePercentageFree);
        Util.WarnIfObjectNull(() => m_ParamsManagerPercentageFree);
        Util.WarnIfObjectNull(() => m_TextConsumableCashCost);
        Util.WarnIfObjectNull(() => m_ButtonBuyConsumable);
        // Paired with the unsubscribe in OnDestroy, so a language change re-runs the
        // purchased-or-price check only on live entries.
        GlobalEvents.OnLanguageChange += OnLanguageChange;
    }

    private void OnDestroy()
    {
        GlobalEvents.OnLanguageChange -= OnLanguageChange;
    }

    public void Initialise(string id)
    {
        shopItem = Global.ShopBundleConfig.FindBundle(id);
        shopContents = shopItem.contents;

        m_ProductID = shopItem.product_id;

        m_TextConsumableNumCoinsAwarded.Term = shopItem.name_key;
        UIFontSizeConsts.SetFontSize(m_TextConsumableNumCoinsAwarded, (int)UIFontSizeEnum.Small2);
        m_TextConsumableNumCoinsDescription.Term = shopItem.desc_key;
        UIFontSizeConsts.SetFontSize(m_TextConsumableNumCoinsDescription, (int)UIFontSizeEnum.Small);

        SetIconSprite(shopItem.IconSprite);

        // A discount of 0.5 becomes 50 and F0 prints it as "50"; exactly 0 hides the badge.
        float percentageFree = shopItem.discount * 100f;
        if (percentageFree == 0f)
        {
            TextPercentageFreeActive(false);
        }
        else
        {
            TextPercentageFreeActive(true);
            m_LocalizeConsumablePercentageFree.SetTerm(Constants.m_LKEY_MainMenu_CurrencyShop_PercentFree);
            m_ParamsManagerPercentageFree.SetParameterValue(Constants.m_LOC_Param_PercentageExtra, percentageFree.ToString("F0"), true);
        }

        OnLanguageChange();
        UpdateButtonUI();
    }

    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);
        if (switchOn)
        {
            // Activation re-checks the purchased state, which may have changed while the entry was
            // hidden, before falling back to the price.
            UpdateButtonUI();
        }
    }

    private void TextPercentageFreeActive(bool active)
    {
        if (m_TextPercentageFreeBg != null) m_TextPercentageFreeBg.enabled = active;
        m_TextPercentageFree.enabled = active;
    }

    public void Button_BuyConsumable()
    {
        if (m_ProductID == "NoProductIDSet")
        {
            Debug.LogError("No Product ID has been setup for shop entry. Aborting.");
            return;
        }

        // A buy-once pack that is already owned cannot be bought again; for every other product
        // this check returns false.
        if (HasPurchased()) return;

        Debug.Log("Buy Consumable button has been pressed");

        if (P_PurchaseManager.instance.m_Initialised)
        {
            // Stays locked until PurchaseCallBack re-enables it, whatever the result.
            if (GetComponent<UnityEngine.UI.Button>() != null)
                GetComponent<UnityEngine.UI.Button>().interactable = false;

            P_PurchaseManager.instance.BuyProductID(m_ProductID, PurchaseCallBack);
        }
        else
        {
            Debug.LogWarning("Cannot buy consumable - P_PurchaseManager not initialised.");
        }
    }

    private void OnLanguageChange(string languageCode = "")
    {
        // Checked first so that an owned pack keeps its purchased label after a language switch
        // instead of showing the price.
        if (HasPurchased())
        {
            m_TextConsumableCashCost.text = ScriptLocalization.Get("PackHasPurchased");
        }
        else if (shopItem == null || !P_PurchaseManager.instance.m_Initialised)
        {
            m_TextConsumableCashCost.text = ScriptLocalization.MainMenu_Shop_PriceNotAvailable;
            m_ButtonBuyConsumable.SetActive(true);
        }
        else
        {
            m_TextConsumableCashCost.text = P_PurchaseManager.instance.GetLocalisedPriceString(shopItem.product_id);
            m_ButtonBuyConsumable.SetActive(true);
        }
    }

    public bool HasPurchased()
    {
        // Only this one product is tracked. Its purchase record is the unlocked state of the entry
        // keyed by the product id on the collection screen's Gift tab.
        if (m_ProductID != Constants.m_InAPP_ProductID_com_valdedor_hangline_packagecombo1) return false;

        return UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Gift, m_ProductID);
    }

    public void UpdateButtonUI()
    {
        if (HasPurchased())
        {
            m_TextConsumableCashCost.text = ScriptLocalization.Get("PackHasPurchased");
        }
        else
        {
            // OnLanguageChange repeats the purchased check, so this branch ends by showing the
            // price or the not-available label.
            OnLanguageChange();
        }

    }

    /// <summary>
    /// Any further functionality that is needed to be performed after a purchase
    /// </summary>
    /// <param name="callback"></param>
    private void PurchaseCallBack(bool callback)
    {
        if (GetComponent<UnityEngine.UI.Button>() != null)
            GetComponent<UnityEngine.UI.Button>().interactable = true;

        if (callback)
        {
            // The success message uses the bundle's localized name and a fixed quantity of 1.
            UIRoot.ShowSubMenu<UIMessageBox>(new UIMessageBox.MessageParam()
            {
                showClose = false,
                type = UIMessageBox.MessageType.Message,
                message = string.Format(ScriptLocalization.Get("PurchaseItemSuccess"), ScriptLocalization.Get(shopItem.name_key), 1)
            });
        }

        // Other products stop here. For the tracked product, a success switches the label
        // immediately instead of waiting for the next UpdateButtonUI.
        if (m_ProductID != Constants.m_InAPP_ProductID_com_valdedor_hangline_packagecombo1) return;

        if (callback)
        {
            m_TextConsumableCashCost.text = ScriptLocalization.Get("PackHasPurchased");
        }
    }
}
