/*
 * Shows one shop bundle as a buyable entry. Initialise loads the bundle by id and fills in the
 * count, localized name and description, icon and price; Button_BuyConsumable starts a store
 * purchase through P_PurchaseManager. The buy button is non-interactable while a purchase runs.
 * PurchaseCallBack makes it interactable again and shows a success message only when the purchase
 * succeeded. The price text is refreshed on Initialise, on each activation and on every language
 * change. ButtonInfo opens a gadget share panel for an id derived from this entry's id.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using System.Linq.Expressions;

public class UICurrencyGadgetEntry : UIBaseEntry
{
    [HideInInspector]
    public string m_Id;
    [SerializeField]
    private UnityEngine.UI.Text m_TextDescribe;
    [SerializeField]
    private UnityEngine.UI.Text m_TextConsumableCashCost;
    [SerializeField]
    private UnityEngine.UI.Text m_Count;

    [SerializeField]
    private GameObject m_ButtonBuyConsumable;

    [SerializeField]
    private Localize m_locName;
    [SerializeField]
    private Localize m_locDesc;

    private string m_ProductID = "NoProductIDSet";
    private ShopBundleConfigItem shopItem;
    private List<ShopBundleContentItem> shopContents;

    protected override void Awake()
    {
        base.Awake();
        // Paired with the unsubscribe in OnDestroy, so a destroyed entry stops receiving language
        // events. The unused string parameter of OnLanguageChange matches the event.
        GlobalEvents.OnLanguageChange += OnLanguageChange;
    }

    private void OnDestroy()
    {
        GlobalEvents.OnLanguageChange -= OnLanguageChange;
    }

    public void Initialise(string id)
    {
        if (!P_PurchaseManager.instance.m_Initialised) Debug.LogWarning("Trying to initialise a currency shop entry but the Purchase manager isn't initialised");

        shopItem = Global.GetShopBundle(id);
        shopContents = shopItem.contents;

        m_Id = shopItem.id;
        m_ProductID = shopItem.product_id;
        // The bundle needs at least one content item; a first count of 5 shows as "+5".
        m_Count.text = string.Format("+{0}", shopContents[0].count);

        if (m_locName != null)
        {
            m_locName.Term = shopItem.name_key;
            UIFontSizeConsts.SetFontSize(m_locName, (int)UIFontSizeEnum.Small2);
        }

        if (m_locDesc != null)
        {
            m_locDesc.Term = shopItem.desc_key;
            UIFontSizeConsts.SetFontSize(m_locDesc, (int)UIFontSizeEnum.Small);
        }

        SetIconSprite(shopItem.IconSprite);

        OnLanguageChange();
    }

    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);
        if (switchOn)
        {
            OnLanguageChange();
        }
    }

    public void Button_BuyConsumable()
    {
        // The sentinel stays set until Initialise runs, so an entry that was never initialised
        // cannot start a purchase.
        if (m_ProductID == "NoProductIDSet")
        {
            Debug.LogError("No Product ID has been setup for shop entry. Aborting.");
            return;
        }

        Debug.Log("Buy Consumable button has been pressed");

        if (P_PurchaseManager.instance.m_Initialised)
        {
            if (GetComponent<UnityEngine.UI.Button>() != null)
                GetComponent<UnityEngine.UI.Button>().interactable = false;

            P_PurchaseManager.instance.BuyProductID(m_ProductID, PurchaseCallBack);
        }
        else
        {
            Debug.LogWarning("Cannot buy consumable - P_PurchaseManager not initialised.");
        }
    }

    public void ButtonInfo()
    {
        P_AnalyticsManager.instance.CustomEvent("ButtonGadgetInfo");

        // Takes the last character of m_Id as a digit and appends it to "90000"; an id ending in 3
        // gives "900003". A last character that is not a digit makes int.Parse throw.
        string id = "90000" + int.Parse(m_Id.Substring(m_Id.Length - 1)).ToString();
        UIRoot.ShowSubMenu<UIGadgetSharePanel>(id);
    }

    private void OnLanguageChange(string languageCode = "")
    {
        // The price can be read only after Initialise has set shopItem and the purchase manager is
        // ready; otherwise the not-available label is shown.
        if (shopItem == null || !P_PurchaseManager.instance.m_Initialised)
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

    /// <summary>
    /// Any further functionality that is needed to be performed after a purchase
    /// </summary>
    /// <param name="callback"></param>
    private void PurchaseCallBack(bool callback)
    {
        if (GetComponent<UnityEngine.UI.Button>() != null)
            GetComponent<UnityEngine.UI.Button>().interactable = true;

        // The button is re-enabled on failure too. Only a true result shows the message, formatted
        // with the bundle's localized name and the first content count.
        if (callback)
        {
            UIRoot.ShowSubMenu<UIMessageBox>(new UIMessageBox.MessageParam()
            {
                showClose = false,
                type = UIMessageBox.MessageType.Message,
                message = string.Format(ScriptLocalization.Get("PurchaseItemSuccess"), ScriptLocalization.Get(shopItem.name_key), shopContents[0].count)
            });
        }
    }
}
