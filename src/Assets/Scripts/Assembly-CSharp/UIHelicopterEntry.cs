using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// A helicopter of the collection screen: picture, name, description and, while it is locked, its price in coins.
// An unlocked helicopter is put to use by the entry's button (GameData.m_CurrrentHelicopterId, the helicopter of
// the map and of the rescues) and gets the chosen mark; OnActionClick tells the screen, which unmarks the others
// and changes the map's helicopter. A locked one is bought with coins first, once the player confirms.
public class UIHelicopterEntry : UIBaseEntry
{
	[SerializeField] Image m_ImageIcon;
	[SerializeField] Localize m_TextName;
	[SerializeField] Localize m_TextDesc;
	[SerializeField] Text m_TextPrice;
	[SerializeField] GameObject m_UIGroupBuy;
	[SerializeField] GameObject m_ChosenIcon;

	public string m_Id;

	public event Action<string> OnActionClick;

	int m_price;
	bool m_unlocked;

	public void Initialise(HelicopterConfigItem item)
	{
		m_Id = item.id;
		m_price = item.price;
		m_unlocked = item.isUnlock;
		gameObject.name = "Helicopter_" + item.id;

		m_ImageIcon.sprite = item.SpriteIcon;
		m_TextName.SetTerm(item.name);
		m_TextDesc.SetTerm(item.desc);
		m_TextPrice.text = item.price.ToString();

		m_UIGroupBuy.SetActive(!m_unlocked);
		m_ChosenIcon.SetActive(m_unlocked && m_Id == P_GameManager.instance.m_GameData.m_CurrrentHelicopterId);
	}

	public void ButtonAction()
	{
		if (m_unlocked)
		{
			Choose();
			return;
		}

		if (m_price <= 0 || !P_EconomyManager.instance.HasEnoughCredits(m_price)) // no coin price: not for sale
		{
			return;
		}

		UIRoot.ShowSubMenu<UIMessageBox>(new UIMessageBox.MessageParam
		{
			type = UIMessageBox.MessageType.UseCoin,
			count = m_price,
			coinMessage = "Info_PurchaseConfirm_Helicopter",
			button1Callback = Buy
		}, false);
	}

	public void UnChoose()
	{
		m_ChosenIcon.SetActive(false);
	}

	void Buy()
	{
		if (!P_EconomyManager.instance.AttemptPurchaseWithCredits(m_price))
		{
			return;
		}

		P_AnalyticsManager.BuyHelicopterWithCoin(m_Id);

		m_unlocked = true;
		m_UIGroupBuy.SetActive(false);
		UICollectionScreen.UnlockEntry(CollectionTabPanelState.Helicopter, m_Id);

		Choose();
	}

	void Choose()
	{
		P_GameManager.instance.m_GameData.m_CurrrentHelicopterId = m_Id;
		P_GameManager.instance.SaveAllDataRequest();

		m_ChosenIcon.SetActive(true);

		if (OnActionClick != null)
		{
			OnActionClick(m_Id);
		}
	}
}
