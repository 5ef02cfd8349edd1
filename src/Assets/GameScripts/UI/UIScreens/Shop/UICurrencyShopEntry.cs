/*
 * Shows a coin pack whose values come straight from the caller. Initialise takes the product id,
 * coins awarded, percent free and an optional mesh, and sets the texts, badge, buy button and mesh
 * from them. Button_BuyConsumable asks P_PurchaseManager to buy the stored product with no result
 * callback. The buy button is enabled only if the purchase manager was ready when Initialise ran,
 * and nothing here checks again later.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UICurrencyShopEntry : UIGroup
{
    [SerializeField]
    private Text m_TextConsumableNumCoinsAwarded;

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
    private Button m_ButtonBuyConsumable;

    [SerializeField]
    private GameObject m_CoinPackage;

    private string m_ProductID = "NoProductIDSet";

    protected override void Awake()
    {
        base.Awake();
        Util.WarnIfObjectNull(() => m_TextConsumableNumCoinsAwarded);
        Util.WarnIfObjectNull(() => m_LocalizeConsumablePercentageFree);
        Util.WarnIfObjectNull(() => m_ParamsManagerPercentageFree);
        Util.WarnIfObjectNull(() => m_TextConsumableCashCost);
        Util.WarnIfObjectNull(() => m_ButtonBuyConsumable);
    }

    /// <summary>
    /// percentageFree is already a whole percentage, so 20 shows as "20" with no scaling, and 0
    /// hides the badge. The mesh parameter defaults to null.
    /// </summary>
    public void Initialise(string productID, int coinsAwarded, int percentageFree, Mesh icon = null)
    {
        Debug.Log("Attempting to initialise shop entry: " + name + " with productID: " + productID + ", coinsAwarded: " + coinsAwarded + ", percentageFree: " + percentageFree);
        if (!P_PurchaseManager.instance.m_Initialised) Debug.LogWarning("Trying to initialise a currency shop entry but the Purchase manager isn't initialised");

        m_ProductID = productID;

        // For example, 1000 coins shows as the localized plus prefix followed by "1000".
        m_TextConsumableNumCoinsAwarded.text = ScriptLocalization.Hud_PlusSymbolForGainingCredits + coinsAwarded.ToString();

        //Set as Localisation will override the text fields
        if (percentageFree == 0)
        {
            TextPercentageFreeActive(false);            
        }
        else
        {            
            TextPercentageFreeActive(true);
            m_LocalizeConsumablePercentageFree.SetTerm(Constants.m_LKEY_MainMenu_CurrencyShop_PercentFree);
            m_ParamsManagerPercentageFree.SetParameterValue(Constants.m_LOC_Param_PercentageExtra, percentageFree.ToString(), true);
        }

        if (!P_PurchaseManager.instance.m_Initialised)
        {
            m_TextConsumableCashCost.text = ScriptLocalization.MainMenu_Shop_PriceNotAvailable;
            // Disables only the Button component; the entry stays visible with the not-available
            // label.
            m_ButtonBuyConsumable.enabled = false;
        }
        else
        {
            m_ButtonBuyConsumable.enabled = true;
        }

        //Add the mesh
        if (m_CoinPackage != null)
        {
            // Hidden by default so an entry without an icon shows no mesh. m_CoinPackage must
            // carry both a MeshRenderer and a MeshFilter.
            m_CoinPackage.GetComponent<MeshRenderer>().enabled = false;
            if (icon != null)
            {
                m_CoinPackage.GetComponent<MeshFilter>().mesh = icon;
                m_CoinPackage.GetComponent<MeshRenderer>().enabled = true;
            }
        }

        Debug.Log("Just initialised shop entry: " + name + " with productID: " + productID + ", coinsAwarded: " + coinsAwarded + ", percentageFree: " + percentageFree);
    }

    private void TextPercentageFreeActive(bool active)
    {
        if (m_TextPercentageFreeBg != null) m_TextPercentageFreeBg.enabled = active;
        // The background image is optional; the badge text is required.
        m_TextPercentageFree.enabled = active;
    }

    public void Button_BuyConsumable()
    {
        // The id stays at the sentinel until Initialise has run.
        if (m_ProductID == "NoProductIDSet")
        {
            Debug.LogError("No Product ID has been setup for shop entry. Aborting.");
            return;
        }

        Debug.Log("Buy Consumable button has been pressed");

        if (P_PurchaseManager.instance.m_Initialised)
        {
            P_PurchaseManager.instance.BuyProductID(m_ProductID);
        }
        else
        {
            Debug.LogWarning("Cannot buy consumable - P_PurchaseManager not initialised.");
        }
    }
}
