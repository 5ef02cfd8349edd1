using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// A helicopter of the collection screen: picture, name, description and, while it is locked, its price in coins.
// An unlocked helicopter is put to use by the entry's button (GameData.m_CurrrentHelicopterId, the helicopter of
// the map and of the rescues) and gets the chosen mark; OnActionClick tells the screen, which unmarks the others
// and changes the map's helicopter. A locked one is bought with coins first, once the player confirms.
public class UIHelicopterEntry : UIGroup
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

		ImageIcon.sprite = item.SpriteIcon;
		TextName.SetTerm(item.name);
		TextDesc.SetTerm(item.desc);
		TextPrice.text = item.price.ToString();

		UIGroupBuy.SetActive(!m_unlocked);
		ChosenIcon.SetActive(m_unlocked && m_Id == P_GameManager.instance.m_GameData.m_CurrrentHelicopterId);
	}

	public void ButtonAction()
	{
		if (m_unlocked)
		{
			Choose();
			return;
		}

		if (!P_EconomyManager.instance.HasEnoughCredits(m_price))
		{
			return;
		}

		UIRoot.ShowSubMenu<UIMessageBox>(new UIMessageBox.MessageParam
		{
			type = UIMessageBox.MessageType.UseCoin,
			count = m_price,
			coinMessage = "Info_PurchaseConfirm_2",
			button1Callback = Buy
		}, false);
	}

	public void UnChoose()
	{
		ChosenIcon.SetActive(false);
	}

	// Hides the entry from view while it keeps its place in the list.
	public void SetUIVisible(bool visible)
	{
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = visible ? 1f : 0f;
		canvasGroup.interactable = visible;
		canvasGroup.blocksRaycasts = visible;
	}

	void Buy()
	{
		if (!P_EconomyManager.instance.AttemptPurchaseWithCredits(m_price))
		{
			return;
		}

		P_AnalyticsManager.BuyHelicopterWithCoin(m_Id);

		m_unlocked = true;
		UIGroupBuy.SetActive(false);
		UICollectionScreen.UnlockEntry(CollectionTabPanelState.Helicopter, m_Id);

		Choose();
	}

	void Choose()
	{
		P_GameManager.instance.m_GameData.m_CurrrentHelicopterId = m_Id;
		P_GameManager.instance.SaveAllDataRequest();

		ChosenIcon.SetActive(true);

		if (OnActionClick != null)
		{
			OnActionClick(m_Id);
		}
	}

	Image ImageIcon
	{
		get
		{
			if (m_ImageIcon == null)
			{
				m_ImageIcon = CreateChild<Image>("Image_Icon");
			}
			return m_ImageIcon;
		}
	}

	Localize TextName
	{
		get
		{
			if (m_TextName == null)
			{
				m_TextName = CreateChild<Text>("Text_Name").gameObject.AddComponent<Localize>();
			}
			return m_TextName;
		}
	}

	Localize TextDesc
	{
		get
		{
			if (m_TextDesc == null)
			{
				m_TextDesc = CreateChild<Text>("Text_Desc").gameObject.AddComponent<Localize>();
			}
			return m_TextDesc;
		}
	}

	Text TextPrice
	{
		get
		{
			if (m_TextPrice == null)
			{
				m_TextPrice = CreateChild<Text>("Text_Price");
			}
			return m_TextPrice;
		}
	}

	// The price and the buy button, shown while the helicopter is locked.
	GameObject UIGroupBuy
	{
		get
		{
			if (m_UIGroupBuy == null)
			{
				m_UIGroupBuy = TextPrice.gameObject;
			}
			return m_UIGroupBuy;
		}
	}

	GameObject ChosenIcon
	{
		get
		{
			if (m_ChosenIcon == null)
			{
				m_ChosenIcon = CreateChild<Image>("Image_Chosen").gameObject;
			}
			return m_ChosenIcon;
		}
	}

	T CreateChild<T>(string childName) where T : Component
	{
		GameObject child = new GameObject(childName);
		child.transform.SetParent(transform, false);
		return child.AddComponent<T>();
	}
}
