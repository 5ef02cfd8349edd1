/*
 * Builds and runs a tabbed shop and collection screen. On the first Start it reads bundle,
 * helicopter and skin lists from the global configs and creates one 750x344 scroll slot per item
 * under each tab's anchor, with a 750x200 spacer after the last slot. Tab buttons, OpenTab,
 * InitSubMenu and SetActiveState all go through UpdatePanelInfo. That method shows the chosen
 * tab's panel, hides the other four, recolours the tab buttons, hides bundles the tutorial hasn't
 * revealed and toggles the remove-ads banner. Unlock state for gifts, helicopters and skins is
 * kept in a static per-tab cache parsed from semicolon-separated save strings: IsEntryUnlocked
 * reads it, and UnlockEntry writes it back and requests a save.
 */
using System;
using System.Collections.Generic;
using CorgiEffect;
using DataConfig;
using Tutorial;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Sub-menu screen that holds five tabs (Package, Helicopter, Human, Gadget, Gift), each with its
/// own panel, scroll anchor and tab button.
/// </summary>
public class UICollectionScreen : UIGroupSubMenu
{
	public UIGroup contentPanel;
	public UIGroup shopPanel;
	public UIGroup helicopterPanel;
	/// <summary>
	/// Panel shown for the Human tab; PanelSetActiveState maps Human to this panel.
	/// </summary>
	public UIGroup collectPanel;
	/// <summary>
	/// Panel shown for the Gadget tab; PanelSetActiveState maps Gadget to this panel.
	/// </summary>
	public UIGroup newsPanel;
	public UIGroup giftPanel;
	/// <summary>
	/// Entry prefabs; InitPanelInfo instantiates one copy per config item inside a freshly made
	/// slot object.
	/// </summary>
	public UIHumanEntry collectionHumanItemPrefab;
	public UICurrencyPackageEntry collectionCoinItemPrefab;
	public UICurrencyGadgetEntry collectionGadgetItemPrefab;
	public UIHelicopterEntry collectionHelicopterItemPrefab;
	public UICurrencyGiftEntry collectionGiftItemPrefab;
	public GameObject shopContent;
	/// <summary>
	/// Parents for the generated slot objects, one per tab.
	/// </summary>
	public Transform shopScrollAnchor;
	public Transform helicopterScrollAnchor;
	public Transform humanScrollAnchor;
	public Transform goodsScrollAnchor;
	public Transform giftScrollAnchor;
	/// <summary>
	/// Tab button colours: UpdatePanelInfo paints every tab in the unselect colours, then
	/// PanelSetActiveState repaints only the active tab in the select colours.
	/// </summary>
	public Color tabButtonUnSelectColor;
	public Color tabButtonSelectColor;
	public Color tabButtonIconUnSelectColor;
	public Color tabButtonIconSelectColor;
	public Image shopTabButtonBg;
	public Image shopTabButtonIcon;
	public Image helicopterTabButtonBg;
	public Image helicopterTabButtonIcon;
	public Image humanTabButtonBg;
	public Image humanTabButtonIcon;
	public Image goodsTabButtonBg;
	public Image goodsTabButtonIcon;
	public Image giftTabButtonBg;
	public Image giftTabButtonIcon;
	[HideInInspector]
	public CollectionTabPanelState tabState = CollectionTabPanelState.Human;
	[HideInInspector]
	public List<ShopBundleConfigItem> giftList;
	[HideInInspector]
	public List<ShopBundleConfigItem> coinList;
	[HideInInspector]
	public List<ShopBundleConfigItem> gadgetList;
	[HideInInspector]
	List<HelicopterConfigItem> helicopterList;
	[HideInInspector]
	public List<PlayerSkinConfigItem> humanList;
	[HideInInspector]
	public List<NewsConfigItem> newsList;
	[HideInInspector]
	public List<CollectionConfigItem> goodsList;
	/// <summary>
	/// Holds only collection items of type Low; InitData skips High and Medium.
	/// </summary>
	[HideInInspector]
	public List<CollectionConfigItem> letterList;

	/// <summary>
	/// Entry components created in InitPanelInfo, kept so whole lists can be shown or hidden at
	/// once.
	/// </summary>
	List<UICurrencyGiftEntry> giftListItem;
	List<UICurrencyPackageEntry> coinListItem;
	List<UICurrencyGadgetEntry> gadgetListItem;
	/// <summary>
	/// Maps a bundle id to its slot object so tutorial visibility can switch whole slots on or off;
	/// Dictionary.Add throws if two bundles share an id.
	/// </summary>
	IDictionary<string, GameObject> gadgetListAnchorItem;
	IDictionary<string, GameObject> giftListAnchorItem;
	List<UIHelicopterEntry> helicopterListItem;
	List<UIHumanEntry> humanListItem;
	List<UINewsEntry> newsListItem;

	[SerializeField]
	private UnityEngine.GameObject m_Ads_Banner;
	[SerializeField]
	private UnityEngine.UI.Text m_Ads_Banner_Txt;
	[SerializeField]
	private UnityEngine.GameObject m_Title;
	
	[SerializeField]
	private List<UnityEngine.GameObject> m_Contents;
	
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Init runs before base.Start so that the lists and entries exist before the base class's
	/// start logic runs.
	/// </summary>
	protected override void Start()
	{
		Init();
		base.Start();
	}

	/// <summary>
	/// Builds every list, adapts the layout for pads, then hides all entries; entries are shown
	/// again only when a tab's panel is switched on.
	/// </summary>
	void Init()
	{
		InitPanelInfo();
		ScreenAdaptation();
		EntryListSetActiveState(false);
	}

	/// <summary>
	/// Turning on refreshes the current tab and re-sorts purchased gifts; turning off hides all
	/// entries and sends the exit analytics event.
	/// </summary>
	public override void SetActiveState(bool switchOn)
	{
		base.SetActiveState(switchOn);
		if (switchOn)
		{
			UpdatePanelInfo(tabState);
			UpdateGiftList();
		}
		else
		{
			EntryListSetActiveState(false);
			AnalyticsEvent_ExitedShop();
		}
	}

	/// <summary>
	/// Sends an ExitedShop event with the player's credit count, a fixed label for manual shop
	/// entry, a cost of 0 and the name of the next cheapest peak.
	/// </summary>
	void AnalyticsEvent_ExitedShop()
	{
		string peakAttemptedToUnlock;
		int peakAttemptedToUnlockCost = 0;
		peakAttemptedToUnlock = "EnteredShopManually";
		string nextCheapestPeak = P_EconomyManager.instance.MainMenuGetNextCheapestPeakName();
		P_AnalyticsManager.instance.MiscEvent("ExitedShop", new Dictionary<string, object>
		{
			{"NumCredits", P_GameManager.instance.m_GameData.m_NumCredits},
			{"PeakAttemptedToUnlock", peakAttemptedToUnlock},
			{"PeakAttemptedToUnlockCost", peakAttemptedToUnlockCost},
			{"NextCheapestPeak", nextCheapestPeak}
		});
	}

	/// <summary>
	/// Builds every tab's scroll content once. For each config item it creates a slot of 750x344,
	/// parents it to the tab's anchor and instantiates the entry prefab inside it. After the last
	/// item it adds a 750x200 spacer at the anchor origin.
	/// </summary>
	private void InitPanelInfo()
	{
		InitData();
		contentPanel.SetActiveState(true);
		// Base vertical offset shared by all lists; slots are stacked downward from it.
		int offsetY = 0;

		giftListItem = new List<UICurrencyGiftEntry>();
		coinListItem = new List<UICurrencyPackageEntry>();
		gadgetListItem = new List<UICurrencyGadgetEntry>();
		gadgetListAnchorItem = new Dictionary<string, GameObject>();
		giftListAnchorItem = new Dictionary<string, GameObject>();
		helicopterListItem = new List<UIHelicopterEntry>();
		humanListItem = new List<UIHumanEntry>();
		newsListItem = new List<UINewsEntry>();

		string removeAds = I2Manager.MainMenu_CurrencyShop_Remove_Ads;
		if (m_Ads_Banner_Txt != null) {
			m_Ads_Banner_Txt.text = removeAds;
		}

		// Gift slots are tracked separately so UpdateGiftList can reorder them by purchase state.
		giftScrollItemList = new List<GameObject>();

		if (giftList.Count > 0)
		{
			for (int i = 0; i < giftList.Count; i++)
			{
				ShopBundleConfigItem item = giftList[i];
				float itemSizeX = 750f;
				float itemSizeY = 344f;
				GameObject itemAnchor = null;
				itemAnchor = new GameObject("giftScrollItem");
				itemAnchor.AddComponent<RectTransform>();
				itemAnchor.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSizeX, itemSizeY);
				itemAnchor.transform.SetParent(giftScrollAnchor);
				itemAnchor.transform.localScale = Vector3.one;
				// Each slot sits one item height below the previous one, e.g. index 2 gives y = 0
				// - 344 * 2 = -688.
				itemAnchor.transform.localPosition = new Vector3(0, offsetY - itemSizeY * i, 0f);

				UICurrencyGiftEntry giftItem = GameObject.Instantiate(collectionGiftItemPrefab, itemAnchor.transform);
				giftItem.Initialise(item.id);
				giftListItem.Add(giftItem);
				giftScrollItemList.Add(itemAnchor);
				giftListAnchorItem.Add(item.id, itemAnchor);
				// The spacer is added only once, after the last gift, and it is kept in no list or
				// dictionary, so tutorial visibility and reordering never touch it.
				if (i == giftList.Count - 1)
				{
					GameObject lastItemAnchor = null;
					lastItemAnchor = new GameObject("lastGiftScrollItem");
					lastItemAnchor.AddComponent<RectTransform>();
					lastItemAnchor.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200f);
					lastItemAnchor.transform.SetParent(giftScrollAnchor);
					lastItemAnchor.transform.localScale = Vector3.one;
					lastItemAnchor.transform.localPosition = Vector3.zero;
				}
			}
		}
		// Moves already purchased gifts behind the unpurchased ones as soon as the slots exist.
		UpdateGiftList();


		GameObject shopLastScrollItem = null;
		if (coinList.Count > 0)
		{
			for (int i = 0; i < coinList.Count; i++)
			{
				ShopBundleConfigItem item = coinList[i];
				float itemSizeX = 750f;
				float itemSizeY = 344f;
				shopLastScrollItem = new GameObject("coinScrollItem");
				shopLastScrollItem.AddComponent<RectTransform>();
				shopLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSizeX, itemSizeY);
				shopLastScrollItem.transform.SetParent(shopScrollAnchor);
				shopLastScrollItem.transform.localScale = Vector3.one;
				shopLastScrollItem.transform.localPosition = new Vector3(0, offsetY - itemSizeY * i, 0f);

				UICurrencyPackageEntry coinItem = GameObject.Instantiate(collectionCoinItemPrefab, shopLastScrollItem.transform);
				coinItem.Initialise(item.id);
				coinListItem.Add(coinItem);
				if (i == coinList.Count - 1)
				{
					shopLastScrollItem = new GameObject("lastCoinScrollItem");
					shopLastScrollItem.AddComponent<RectTransform>();
					shopLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200f);
					shopLastScrollItem.transform.SetParent(shopScrollAnchor);
					shopLastScrollItem.transform.localScale = Vector3.one;
					shopLastScrollItem.transform.localPosition = Vector3.zero;
				}
			}
		}

		GameObject humanLastScrollItem = null;
		if (humanList.Count > 0)
		{
			// Skins are split so unlocked ones are listed first; each half keeps its config order.
			List<PlayerSkinConfigItem> knownList = new List<PlayerSkinConfigItem>();
			List<PlayerSkinConfigItem> notKnownList = new List<PlayerSkinConfigItem>();

			for (int i = 0; i < humanList.Count; i++)
			{
				PlayerSkinConfigItem item = humanList[i];
				// Writes the unlock flag onto the config item itself, so the value the entry
				// receives matches the sort.
				item.know = IsEntryUnlocked(CollectionTabPanelState.Human, item.id);
				if (item.know)
				{
					knownList.Add(item);
				}
				else
				{
					notKnownList.Add(item);
				}
			}

			// Example: skins A (locked), B (unlocked), C (unlocked) produce the order B, C, A.
			List<PlayerSkinConfigItem> newList = knownList.Concat(notKnownList).ToList<PlayerSkinConfigItem>();
			for (int i = 0; i < newList.Count; i++)
			{
				PlayerSkinConfigItem item = newList[i];
				float itemSizeX = 750f;
				float itemSizeY = 344f;
				humanLastScrollItem = new GameObject("humanScrollItem");
				humanLastScrollItem.AddComponent<RectTransform>();
				humanLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSizeX, itemSizeY);
				humanLastScrollItem.transform.SetParent(humanScrollAnchor);
				humanLastScrollItem.transform.localScale = Vector3.one;
				humanLastScrollItem.transform.localPosition = new Vector3(0, offsetY - itemSizeY * i, 0f);

				UIHumanEntry humanItem = GameObject.Instantiate(collectionHumanItemPrefab, humanLastScrollItem.transform);
				humanItem.Initialise(item.id, item.name, item.describe, item.know, item.SpriteIcon);
				// Clicking a skin entry deselects all the others through HumanListItemClick.
				humanItem.OnActionClick += HumanListItemClick;
				humanListItem.Add(humanItem);

				if (i == newList.Count - 1)
				{
					humanLastScrollItem = new GameObject("humanLast");
					humanLastScrollItem.AddComponent<RectTransform>();
					humanLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200f);
					humanLastScrollItem.transform.SetParent(humanScrollAnchor);
					humanLastScrollItem.transform.localScale = Vector3.one;
					humanLastScrollItem.transform.localPosition = Vector3.zero;
				}
			}
		}

		GameObject helicopterLastScrollItem = null;
		if (helicopterList.Count > 0)
		{
			for (int i = 0; i < helicopterList.Count; i++)
			{
				HelicopterConfigItem item = helicopterList[i];
				// Unlock state comes only from the saved helicopter string, because
				// IsEntryUnlocked checks auto-unlock defaults only for Human.
				item.isUnlock = IsEntryUnlocked(CollectionTabPanelState.Helicopter, item.id);
				float itemSizeX = 750f;
				float itemSizeY = 344f;
				helicopterLastScrollItem = new GameObject("helicopterScrollItem");
				helicopterLastScrollItem.AddComponent<RectTransform>();
				helicopterLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSizeX, itemSizeY);
				helicopterLastScrollItem.transform.SetParent(helicopterScrollAnchor);
				helicopterLastScrollItem.transform.localScale = Vector3.one;
				helicopterLastScrollItem.transform.localPosition = new Vector3(0, offsetY - itemSizeY * i, 0f);

				UIHelicopterEntry helicopterItem = GameObject.Instantiate(collectionHelicopterItemPrefab, helicopterLastScrollItem.transform);
				helicopterItem.Initialise(item);
				helicopterItem.OnActionClick += HelicopterListItemClick;
				helicopterListItem.Add(helicopterItem);

				if (i == helicopterList.Count - 1)
				{
					helicopterLastScrollItem = new GameObject("helicopterLast");
					helicopterLastScrollItem.AddComponent<RectTransform>();
					helicopterLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200f);
					helicopterLastScrollItem.transform.SetParent(helicopterScrollAnchor);
					helicopterLastScrollItem.transform.localScale = Vector3.one;
					helicopterLastScrollItem.transform.localPosition = Vector3.zero;
				}
			}
		}

		GameObject goodsLastScrollItem = null;
		// Gadget bundles fill the Gadget tab through goodsScrollAnchor.
		if (gadgetList.Count > 0)
		{
			for (int i = 0; i < gadgetList.Count; i++)
			{
				ShopBundleConfigItem item = gadgetList[i];
				float itemSizeX = 750f;
				float itemSizeY = 344f;
				goodsLastScrollItem = new GameObject("gadgetScrollItem");
				goodsLastScrollItem.AddComponent<RectTransform>();
				goodsLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSizeX, itemSizeY);
				goodsLastScrollItem.transform.SetParent(goodsScrollAnchor);
				goodsLastScrollItem.transform.localScale = Vector3.one;
				goodsLastScrollItem.transform.localPosition = new Vector3(0, offsetY - itemSizeY * i, 0f);

				UICurrencyGadgetEntry gadgetItem = GameObject.Instantiate(collectionGadgetItemPrefab, goodsLastScrollItem.transform);
				gadgetItem.Initialise(item.id);
				gadgetListItem.Add(gadgetItem);
				// Registers the slot, not the entry, so tutorial visibility hides the whole
				// 344-high row.
				gadgetListAnchorItem.Add(item.id, goodsLastScrollItem);
				if (i == gadgetList.Count - 1)
				{
					goodsLastScrollItem = new GameObject("gadgetScrollItem");
					goodsLastScrollItem.AddComponent<RectTransform>();
					goodsLastScrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200f);
					goodsLastScrollItem.transform.SetParent(goodsScrollAnchor);
					goodsLastScrollItem.transform.localScale = Vector3.one;
					goodsLastScrollItem.transform.localPosition = Vector3.zero;
				}
			}
		}
	}

	/// <summary>
	/// Loads the config data. Of the collection items, only Low-type ones are kept in letterList.
	/// The other lists are reassigned from the global configs, which replaces the empty lists
	/// created just above.
	/// </summary>
	void InitData()
	{
		coinList = new List<ShopBundleConfigItem>();
		gadgetList = new List<ShopBundleConfigItem>();
		humanList = new List<PlayerSkinConfigItem>();
		newsList = new List<NewsConfigItem>();
		goodsList = new List<CollectionConfigItem>();
		letterList = new List<CollectionConfigItem>();

		List<CollectionConfigItem> mapItem = Global.CollectionConfig.collections;
		for (int index = 0; index < mapItem.Count; index++)
		{
			if (mapItem[index].m_type == ItemType.High)
			{
				continue;
			}
			else if (mapItem[index].m_type == ItemType.Medium)
			{
				continue;
			}
			else if (mapItem[index].m_type == ItemType.Low)
			{
				letterList.Add(mapItem[index]);
			}
		}
		// giftList is assigned only here and is never pre-created, so InitData must run before the
		// gift loop reads giftList.Count.
		coinList = Global.ShopBundleConfig.GetCoinBundle();
		gadgetList = Global.ShopBundleConfig.GetGadgetBundle();
		giftList = Global.ShopBundleConfig.GetGiftBundle();
		helicopterList = Global.HelicopterConfig.helicopters;
		humanList = Global.PlayerSkinConfig.skins;
		newsList = Global.NewsConfig.newsConfigs;
	}

	/// <summary>
	/// Shows each gift slot only when the shop config reports its bundle as visible; returns early
	/// if the slots haven't been built yet.
	/// </summary>
	private void UpdateGiftListByTutorial()
	{
		if (null == giftListAnchorItem)
		{
			return;
		}

		foreach (var obj in giftListAnchorItem)
		{
			if (Global.ShopBundleConfig.GetVisibleBundleByID(obj.Key))
			{
				obj.Value.SetActive(true);
			}
			else
			{
				obj.Value.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same visibility rule as for gifts, applied to gadget slots.
	/// </summary>
	private void UpdateGadgetListByTutorial()
	{
		if (null == gadgetListAnchorItem)
		{
			return;
		}

		foreach (var obj in gadgetListAnchorItem)
		{
			if (Global.ShopBundleConfig.GetVisibleBundleByID(obj.Key))
			{
				obj.Value.SetActive(true);
			}
			else
			{
				obj.Value.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refreshes the screen for one tab. It asks the purchase manager for product info and shows
	/// only the tab buttons the tutorial has unlocked. Then it resets all colours, switches the
	/// panels, updates bundle visibility and decides whether the remove-ads banner may show. The
	/// parameter hides the tabState field inside this method.
	/// </summary>
	private void UpdatePanelInfo(CollectionTabPanelState tabState)
	{
		P_PurchaseManager.instance.RequestProductsInfo();
		giftTabButtonBg.gameObject.SetActive(TutorialManager.Instance.IsGiftUnlock());
		shopTabButtonBg.gameObject.SetActive(TutorialManager.Instance.IsShopUnlock());
		helicopterTabButtonBg.gameObject.SetActive(TutorialManager.Instance.IsHelicopterUnlcok());
		humanTabButtonBg.gameObject.SetActive(TutorialManager.Instance.IsCharacterUnlcok());
		goodsTabButtonBg.gameObject.SetActive(TutorialManager.Instance.IsGadgetPageUnlock());
		// Colours are reset before the switch so that PanelSetActiveState's select colour is the
		// one that remains.
		shopTabButtonBg.GetComponent<Image>().color = tabButtonUnSelectColor;
		helicopterTabButtonBg.GetComponent<Image>().color = tabButtonUnSelectColor;
		humanTabButtonBg.GetComponent<Image>().color = tabButtonUnSelectColor;
		goodsTabButtonBg.GetComponent<Image>().color = tabButtonUnSelectColor;
		giftTabButtonBg.GetComponent<Image>().color = tabButtonUnSelectColor;
		shopTabButtonIcon.GetComponent<Image>().color = tabButtonIconUnSelectColor;
		helicopterTabButtonIcon.GetComponent<Image>().color = tabButtonIconUnSelectColor;
		humanTabButtonIcon.GetComponent<Image>().color = tabButtonIconUnSelectColor;
		goodsTabButtonIcon.GetComponent<Image>().color = tabButtonIconUnSelectColor;
		giftTabButtonIcon.GetComponent<Image>().color = tabButtonIconUnSelectColor;
		switch (tabState)
		{
			case CollectionTabPanelState.Package:
				PanelSetActiveState(CollectionTabPanelState.Package, true);
				PanelSetActiveState(CollectionTabPanelState.Helicopter, false);
				PanelSetActiveState(CollectionTabPanelState.Human, false);
				PanelSetActiveState(CollectionTabPanelState.Gadget, false);
				PanelSetActiveState(CollectionTabPanelState.Gift, false);
				break;
			case CollectionTabPanelState.Helicopter:
				PanelSetActiveState(CollectionTabPanelState.Package, false);
				PanelSetActiveState(CollectionTabPanelState.Helicopter, true);
				PanelSetActiveState(CollectionTabPanelState.Human, false);
				PanelSetActiveState(CollectionTabPanelState.Gadget, false);
				PanelSetActiveState(CollectionTabPanelState.Gift, false);
				break;
			case CollectionTabPanelState.Human:
				PanelSetActiveState(CollectionTabPanelState.Package, false);
				PanelSetActiveState(CollectionTabPanelState.Helicopter, false);
				PanelSetActiveState(CollectionTabPanelState.Human, true);
				PanelSetActiveState(CollectionTabPanelState.Gadget, false);
				PanelSetActiveState(CollectionTabPanelState.Gift, false);
				break;
			case CollectionTabPanelState.Gadget:
				PanelSetActiveState(CollectionTabPanelState.Package, false);
				PanelSetActiveState(CollectionTabPanelState.Helicopter, false);
				PanelSetActiveState(CollectionTabPanelState.Human, false);
				PanelSetActiveState(CollectionTabPanelState.Gadget, true);
				PanelSetActiveState(CollectionTabPanelState.Gift, false);
				break;
			case CollectionTabPanelState.Gift:
				PanelSetActiveState(CollectionTabPanelState.Package, false);
				PanelSetActiveState(CollectionTabPanelState.Helicopter, false);
				PanelSetActiveState(CollectionTabPanelState.Human, false);
				PanelSetActiveState(CollectionTabPanelState.Gadget, false);
				PanelSetActiveState(CollectionTabPanelState.Gift, true);
				break;
		}
		// Visibility is applied after the panels are switched, so bundles the tutorial hasn't
		// revealed stay hidden even if the list step just showed their entries.
		UpdateGadgetListByTutorial();
		UpdateGiftListByTutorial();

		// The banner is allowed only on the paid tabs (Package, Gift, Gadget), never on Helicopter
		// or Human.
		bool isValue = false;
		if (CollectionTabPanelState.Package == tabState || CollectionTabPanelState.Gift == tabState || CollectionTabPanelState.Gadget == tabState)
		{
			isValue = true;
		}
		SetRemoveAdsTextEnable(isValue);
	}

	/// <summary>
	/// A non-null parameter must be a CollectionTabPanelState; any other type makes the cast throw.
	/// </summary>
	protected override void InitSubMenu(System.Object param)
	{
		tabState = param == null ? CollectionTabPanelState.Package : (CollectionTabPanelState)param;
		UpdatePanelInfo(tabState);
	}

	/// <summary>
	/// Used from outside to jump straight to a given tab.
	/// </summary>
	public void OpenTab(CollectionTabPanelState tab)
	{
		tabState = tab;
		UpdatePanelInfo(tabState);
	}
	
	/// <summary>
	/// Button handlers: each stores the chosen tab, so it is restored on the next
	/// SetActiveState(true), and then refreshes.
	/// </summary>
	public void TabButtonPackage()
	{
		tabState = CollectionTabPanelState.Package;
		UpdatePanelInfo(tabState);
	}

	public void TabButtonHelicopter()
	{
		tabState = CollectionTabPanelState.Helicopter;
		UpdatePanelInfo(tabState);
	}

	public void TabButtonHuman()
	{
		tabState = CollectionTabPanelState.Human;
		UpdatePanelInfo(tabState);
	}

	public void TabButtonGadget()
	{
		tabState = CollectionTabPanelState.Gadget;
		UpdatePanelInfo(tabState);
	}

	public void TabButtonGift()
	{
		tabState = CollectionTabPanelState.Gift;
		UpdatePanelInfo(tabState);
	}

	/// <summary>
	/// Both navigation buttons close this screen and hide its entries the same way.
	/// </summary>
	public void ButtonMap()
	{
		SetActiveState(false);
		EntryListSetActiveState(false);
	}

	public void ButtonBaseHome()
	{
		SetActiveState(false);
		EntryListSetActiveState(false);
	}

	/// <summary>
	/// Static cache from tab to (entry id -&gt; unlocked). It outlives screen instances, and once a
	/// tab's dictionary is built it is not parsed from save data again.
	/// </summary>
	static Dictionary<CollectionTabPanelState, Dictionary<string, bool>> m_entryUnlockDict;
	/// <summary>
	/// Returns the cached unlock map for a tab, building it on first use from the saved string.
	/// Returns null while game data is not initialised. Tabs without a saved string (Package,
	/// Gadget) get an empty map.
	/// </summary>
	private static Dictionary<string, bool> GetEntryDict(CollectionTabPanelState state)
	{
		if (!P_GameManager.instance.m_GameDataInitialised) 
		{
			return null;
		}
		
		if (m_entryUnlockDict == null)
		{
			m_entryUnlockDict = new Dictionary<CollectionTabPanelState, Dictionary<string, bool>>();
		}

		// Parsing happens once per tab; UnlockEntry keeps both this dictionary and the saved
		// string up to date afterwards.
		if (!m_entryUnlockDict.ContainsKey(state))
		{
			m_entryUnlockDict[state] = new Dictionary<string, bool>();
			string[] dataArray = null;
			switch (state)
			{
				case CollectionTabPanelState.Gift:
					dataArray = P_GameManager.instance.m_GameData.m_PurchaseGiftPackData.Split(';');
					break;
				case CollectionTabPanelState.Helicopter:
					dataArray = P_GameManager.instance.m_GameData.m_UnlockHelicopterData.Split(';');
					break;
				case CollectionTabPanelState.Human:
					dataArray = P_GameManager.instance.m_GameData.m_UnlockSkinData.Split(';');
					break;
			}
			if (dataArray != null)
			{
				for (int i = 0; i < dataArray.Length; i++)
				{
					// Each record is "id,bool", e.g. "a,True;b,False" gives {a: true, b: false}.
					string[] item = dataArray[i].Split(',');
					bool isValue = false;
					// Records whose flag is not a valid bool are skipped; a repeated id makes Add
					// throw.
					if (Boolean.TryParse(item[1], out isValue))
					{
						m_entryUnlockDict[state].Add(item[0], isValue);
					}
				}
			}
		}

		return m_entryUnlockDict[state];
	}

	/// <summary>
	/// Tells whether an entry is unlocked. It returns false while game data is not ready and false
	/// for any id not in the save data.
	/// </summary>
	public static bool IsEntryUnlocked(CollectionTabPanelState state, string entryId)
	{
		// Skins the config marks as auto-unlocked count as unlocked without any saved record.
		if (state == CollectionTabPanelState.Human)
		{
			if (GetDefaultUnlock(state, entryId))
			{
				return true;
			}
		}

		var entryDict = GetEntryDict(state);
		if (entryDict == null)
		{
			return false;
		}
		
		if (entryDict.ContainsKey(entryId))
		{
			return entryDict[entryId];
		}
		else
		{
			// An unknown id is stored as false, so the next UnlockEntry also writes it into the
			// save string.
			entryDict[entryId] = false;
			return false;
		}		
	}

	/// <summary>
	/// Default unlock: Helicopter and Human ask their configs. Gift and every other tab fall
	/// through to false, including the two gift ids checked explicitly.
	/// </summary>
	public static bool GetDefaultUnlock(CollectionTabPanelState state, string entryId)
	{
		switch (state)
		{
			case CollectionTabPanelState.Helicopter:
			{
				return Global.HelicopterConfig.IsHelicopterAutoUnlocked(entryId);
			}
			case CollectionTabPanelState.Human:
			{
				return Global.PlayerSkinConfig.IsSkinAutoUnlocked(entryId);
			}
			case CollectionTabPanelState.Gift:
			{
				if (entryId == "com.valdedor.hangline.packagecombo0")
				{
					return false;
				}
				if (entryId == "com.valdedor.hangline.packagecombo1")
				{
					return false;
				}
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Marks an entry unlocked and persists the change. It does nothing if the entry is already
	/// unlocked.
	/// </summary>
	public static void UnlockEntry(CollectionTabPanelState state, string entryId)
	{
		var entryDict = GetEntryDict(state);
		// When game data isn't ready, a temporary dictionary is used that is not stored in the
		// cache.
		if (entryDict == null)
		{
			entryDict = new Dictionary<string, bool>();
		}
		if (!entryDict.ContainsKey(entryId))
		{
			entryDict[entryId] = false;
		}
		// Only a false-to-true change rebuilds the save string, drops the cached screen and
		// requests a save.
		if (!entryDict[entryId])
		{
			entryDict[entryId] = true;
			string toBeSave = string.Empty;
			foreach (var pair in entryDict)
			{
				// bool.ToString writes True/False, which Boolean.TryParse reads back; e.g. {a:
				// True} plus unlocking b gives "a,True;b,True;" before the trim.
				toBeSave += pair.Key + "," + pair.Value + ";";
			}
			// Removes the trailing ';'; the dictionary holds at least entryId here, so the string
			// is never empty.
			toBeSave = toBeSave.Remove(toBeSave.Length - 1);
			switch (state)
			{
				case CollectionTabPanelState.Gift:
					P_GameManager.instance.m_GameData.m_PurchaseGiftPackData = toBeSave;
					break;
				case CollectionTabPanelState.Helicopter:
					P_GameManager.instance.m_GameData.m_UnlockHelicopterData = toBeSave;
					break;
				case CollectionTabPanelState.Human:
					P_GameManager.instance.m_GameData.m_UnlockSkinData = toBeSave;
					break;
			}
			// Asks the current scene menu to drop its cached UICollectionScreen instance.
			UIRoot.CurrentSceneMenu.RemoveSubMenuCache<UICollectionScreen>();
			P_GameManager.instance.SaveAllDataRequest();
		}
	}

	/// <summary>
	/// Hides all entries and opens the map share panel for the given id.
	/// </summary>
	public void OnScrollItemClick(string id)
	{
		EntryListSetActiveState(false);
		UIRoot.ShowSubMenu<UIMapScreenSharePanel>(id, false);
	}

	/// <summary>
	/// Shows or hides the entries of every list at once.
	/// </summary>
	private void EntryListSetActiveState(bool switchOn)
	{
		CoinListSetActiveState(switchOn);
		GadgetListSetActiveState(switchOn);
		HelicopterListSetActiveState(switchOn);
		HumanListSetActiveState(switchOn);
		GiftListSetActiveState(switchOn);
	}

	/// <summary>
	/// Each list helper does nothing if its list has not been built or is empty.
	/// </summary>
	private void CoinListSetActiveState(bool switchOn)
	{
		if (coinListItem == null || coinListItem.Count == 0)
		{
			return;
		}

		for (int i = 0; i < coinListItem.Count; i++)
		{
			var item = coinListItem[i];
			item.SetUIVisible(switchOn);
		}
	}

	private void GadgetListSetActiveState(bool switchOn)
	{
		if (gadgetListItem == null || gadgetListItem.Count == 0)
		{
			return;
		}

		for (int i = 0; i < gadgetListItem.Count; i++)
		{
			var item = gadgetListItem[i];
			item.SetUIVisible(switchOn);
		}
	}

	private void HelicopterListSetActiveState(bool switchOn)
	{
		if (helicopterListItem == null || helicopterListItem.Count == 0)
		{
			return;
		}

		for (int i = 0; i < helicopterListItem.Count; i++)
		{
			var item = helicopterListItem[i];
			item.SetUIVisible(switchOn);
		}
	}

	private void HumanListSetActiveState(bool switchOn)
	{
		if (humanListItem == null || humanListItem.Count == 0)
		{
			return;
		}

		for (int i = 0; i < humanListItem.Count; i++)
		{
			var item = humanListItem[i];
			item.SetUIVisible(switchOn);
			// The skin icon is switched off both when the list is shown and when it is hidden.
			item.SetIconActive(false);
		}
	}

	private void GiftListSetActiveState(bool switchOn)
	{
		if (giftListItem == null || giftListItem.Count == 0)
		{
			return;
		}

		for (int i = 0; i < giftListItem.Count; i++)
		{
			var item = giftListItem[i];
			// Gift entries are toggled with SetActiveState, while the other entry types use
			// SetUIVisible.
			item.SetActiveState(switchOn);
		}
	}

	/// <summary>
	/// Gift slot objects in creation order; UpdateGiftList reorders their siblings.
	/// </summary>
	List<GameObject> giftScrollItemList;
	/// <summary>
	/// Moves each purchased gift's slot to sibling index Count-1, so purchased gifts end up after
	/// unpurchased ones. Example with gifts 0, 1, 2 followed by the spacer, where gift 0 is
	/// purchased: the order becomes 1, 2, 0, spacer.
	/// </summary>
	private void UpdateGiftList()
	{
		if (giftScrollItemList == null || giftScrollItemList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < giftScrollItemList.Count; i++)
		{
			if (giftScrollItemList[i].GetComponentInChildren<UICurrencyGiftEntry>() != null && giftScrollItemList[i].GetComponentInChildren<UICurrencyGiftEntry>().HasPurchased())
			{
				// The loop goes in list order, not sibling order, so several purchased gifts end
				// up at the end in their original order.
				giftScrollItemList[i].transform.SetSiblingIndex(giftScrollItemList.Count - 1);
			}
		}
	}

	/// <summary>
	/// Toggles one tab's panel and entries; when switching on it also paints that tab's button in
	/// the select colours.
	/// </summary>
	private void PanelSetActiveState(CollectionTabPanelState tabState, bool switchOn)
	{
		switch (tabState)
		{
			case CollectionTabPanelState.Package:
				shopPanel.SetActiveState(switchOn);
				CoinListSetActiveState(switchOn);
				if (switchOn)
				{
					shopTabButtonBg.GetComponent<Image>().color = tabButtonSelectColor;
					shopTabButtonIcon.GetComponent<Image>().color = tabButtonIconSelectColor;
				}
				break;
			case CollectionTabPanelState.Helicopter:
				helicopterPanel.SetActiveState(switchOn);
				HelicopterListSetActiveState(switchOn);
				if (switchOn)
				{
					helicopterTabButtonBg.GetComponent<Image>().color = tabButtonSelectColor;
					helicopterTabButtonIcon.GetComponent<Image>().color = tabButtonIconSelectColor;
				}
				break;
			case CollectionTabPanelState.Human:
				collectPanel.SetActiveState(switchOn);
				HumanListSetActiveState(switchOn);
				if (switchOn)
				{
					humanTabButtonBg.GetComponent<Image>().color = tabButtonSelectColor;
					humanTabButtonIcon.GetComponent<Image>().color = tabButtonIconSelectColor;
				}
				break;
			case CollectionTabPanelState.Gadget:
				// The Gadget tab reuses the panel named newsPanel.
				newsPanel.SetActiveState(switchOn);
				GadgetListSetActiveState(switchOn);
				if (switchOn)
				{
					goodsTabButtonBg.GetComponent<Image>().color = tabButtonSelectColor;
					goodsTabButtonIcon.GetComponent<Image>().color = tabButtonIconSelectColor;
				}
				break;
			case CollectionTabPanelState.Gift:
				giftPanel.SetActiveState(switchOn);
				GiftListSetActiveState(switchOn);
				if (switchOn)
				{
					giftTabButtonBg.GetComponent<Image>().color = tabButtonSelectColor;
					giftTabButtonIcon.GetComponent<Image>().color = tabButtonIconSelectColor;
				}
				break;

		}
	}

	/// <summary>
	/// Keeps a single selection: every skin entry except the clicked one is deselected.
	/// </summary>
	private void HumanListItemClick(string id)
	{
		for (int i = 0; i < humanListItem.Count; i++)
		{
			UIHumanEntry entry = humanListItem[i];
			if (id != entry.id)
			{
				entry.UnChoose();
			}
		}
	}

	private void HelicopterListItemClick(string id)
	{
		for (int i = 0; i < helicopterListItem.Count; i++)
		{
			UIHelicopterEntry entry = helicopterListItem[i];
			if (id != entry.m_Id)
			{
				entry.UnChoose();
			}
		}

		// After deselecting the others, the map zone manager is asked to change the helicopter
		// skin.
		MapZoneManager.instance.ChangeHelicopterSkin();
	}

	/// <summary>
	/// Having removed interstitial ads forces the banner off, whatever the tab asked for.
	/// </summary>
	private void SetRemoveAdsTextEnable(bool value)
	{
		if (P_GameManager.instance.m_GameData.m_HasRemoveInterstitialAds)
		{
			value = false;
		}

		m_Ads_Banner.SetActive(value);
	}

	/// <summary>
	/// Closes the screen.
	/// </summary>
	private void HandleEventMenuClose()
	{
		SetActiveState(false);
	}

	/// <summary>
	/// Scales every content object by 1.3 on pad screens; other screens keep the scene layout.
	/// </summary>
	private void ScreenAdaptation()
	{
		if(!UIDailyLoginScreen.IsPad())
		{
			return;
		}

		for (int i = 0; i < m_Contents.Count; i++)
		{
			GameObject o = m_Contents[i];
			ContentChangeWithScreen(o);
		}
	}

	/// <summary>
	/// Moves an object 17.8 units up and scales it by 1.3; does nothing for null.
	/// </summary>
	private void TitleChangeWithScreen(GameObject o)
	{
		if (o == null)
		{
			return;
		}
		
		var oldPos = o.transform.localPosition;
		float x = oldPos.x;
		float y = oldPos.y + 17.8f;
		float z = oldPos.z;
		var newPos = new Vector3(x, y, z);
		o.transform.localPosition = newPos;

		float scaleX = 1.3f;
		float scaleY = 1.3f;
		float scaleZ = 1.3f;
		var newScale = new Vector3(scaleX, scaleY, scaleZ);
		o.GetComponent<RectTransform>().localScale = newScale;
	}

	/// <summary>
	/// Scales the object uniformly by 1.3 and leaves its position unchanged; does nothing for null.
	/// </summary>
	private void ContentChangeWithScreen(GameObject o)
	{
		if (o == null)
		{
			return;
		}
		
		var oldPos = o.transform.localPosition;

		float scaleX = 1.3f;
		float scaleY = 1.3f;
		float scaleZ = 1.3f;
		var newScale = new Vector3(scaleX, scaleY, scaleZ);
		o.GetComponent<RectTransform>().localScale = newScale;
	}
}
