/*
 * Shows one purchasable product with a localized name and description and an optional 3D mesh
 * icon. Initialise stores the product id and disables the buy button when the purchase manager is
 * not ready. Button_BuyConsumable requests the purchase with no result callback, so the entry
 * never locks its button and does not react to the outcome.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UICurrencyGoodsEntry : UIGroup
{
    [SerializeField]
    private Localize m_TextName;

    [SerializeField]
    private Localize m_TextDescribe;

    [SerializeField]
    private GameObject m_MeshObject;

    [SerializeField]
    private Text m_TextConsumableCashCost;
    
    [SerializeField]
    private Button m_ButtonBuyConsumable;

    private string m_ProductID = "NoProductIDSet";

    public void Initialise(string productID, string name, string des, Mesh icon)
    {
        if (!P_PurchaseManager.instance.m_Initialised) Debug.LogWarning("Trying to initialise a currency shop entry but the Purchase manager isn't initialised");

        if (!P_PurchaseManager.instance.m_Initialised)
        {
            m_TextConsumableCashCost.text = ScriptLocalization.MainMenu_Shop_PriceNotAvailable;
            // Disables only the Button component, so the button stays visible next to the
            // not-available price text.
            m_ButtonBuyConsumable.enabled = false;
        }
        else
        {
            m_ButtonBuyConsumable.enabled = true;
        }

        m_ProductID = productID;

        //Texts
        m_TextName.Term = name;
        m_TextDescribe.Term = des;

        if (m_MeshObject != null && m_MeshObject != null)
        {
            // The mesh is hidden first, so a null icon leaves no earlier mesh visible.
            m_MeshObject.GetComponent<MeshRenderer>().enabled = false;
            if (icon != null)
            {
                m_MeshObject.GetComponent<MeshFilter>().mesh = icon;
                m_MeshObject.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }

    public void Button_BuyConsumable()
    {
        // Guards against a press before Initialise has set a product id.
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
