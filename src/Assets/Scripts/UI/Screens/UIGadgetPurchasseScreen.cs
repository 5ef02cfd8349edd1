using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// Buys more of a gadget (param: the player's UserGadget), opened from the gadget choice screen when a gadget has
// run out or its add button is pressed. It offers the gadget's shop bundle at the store's price; the store
// delivers the gadgets once it is paid, and the screen closes.
public class UIGadgetPurchasseScreen : UIGroupSubMenu
{
    [SerializeField] private Image m_ImageIcon;
    [SerializeField] private Localize m_TextName;
    [SerializeField] private Text m_TextCount;
    [SerializeField] private Text m_TextPrice;

    private UserGadget m_gadget;
    private ShopBundleConfigItem m_bundle;
    private ShopBundleContentItem m_content;

    protected override void InitSubMenu(object param)
    {
        m_gadget = (UserGadget)param;
        FindGadgetBundle(m_gadget.m_config.id);

        m_ImageIcon.sprite = m_gadget.Icon;
        m_TextName.SetTerm(m_gadget.m_config.nameKey);
        m_TextCount.text = string.Format("+{0}", m_content.count);
        m_TextPrice.text = P_PurchaseManager.instance.GetLocalisedPriceString(m_bundle.product_id);
    }

    public void ButtonBuy()
    {
        P_PurchaseManager.instance.BuyProductID(m_bundle.product_id, PurchaseCallBack);
    }

    private void PurchaseCallBack(bool paid)
    {
        if (paid)
        {
            ButtonClose();
        }
    }

    // The gadget bundle of the shop that holds this gadget.
    private void FindGadgetBundle(string gadgetId)
    {
        m_bundle = null;
        m_content = null;

        foreach (ShopBundleConfigItem bundle in Global.ShopBundleConfig.GetGadgetBundle())
        {
            foreach (ShopBundleContentItem content in bundle.contents)
            {
                if (content.type == BundleContentType.Gadgets && content.id == gadgetId)
                {
                    m_bundle = bundle;
                    m_content = content;
                    return;
                }
            }
        }
    }
}
