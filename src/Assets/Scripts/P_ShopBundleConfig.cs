/*
 * Lists shop bundles and groups them by the first character of the bundle id: "1" is coin, "2" is
 * gadget and "3" is gift. Visibility and the update lists read tutorial progress and level status
 * from the game manager. ShopBundleContentItem parses raw "id_count" strings into typed contents.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopBundleConfig {
	public List<ShopBundleConfigItem> bundles;

	public ShopBundleConfigItem FindBundle(string id) {
		foreach (var item in bundles)
		{
			if (item.id.Equals(id))
			{
				return item;
			}
		}
		
		return null;
	}
	
	public ShopBundleConfigItem FindBundleByProductId(string id) {
		foreach (var item in bundles)
		{
			// Matches on the store product id rather than the bundle id; the first match wins.
			if (item.product_id.Equals(id))
			{
				return item;
			}
		}
		
		return null;
	}

	public List<ShopBundleConfigItem> GetCoinBundle() {
		List<ShopBundleConfigItem> result = new List<ShopBundleConfigItem>();
		foreach (var item in bundles) {
			// Reads the first character of the id, so every bundle id must be at least one
			// character long.
			if(item.id.Substring(0, 1) == "1") {
				result.Add(item);
			}
		}
		return result;
	}

	public List<ShopBundleConfigItem> GetGadgetBundle() {
		List<ShopBundleConfigItem> result = new List<ShopBundleConfigItem>();
		foreach (var item in bundles) {
			if (item.id.Substring(0, 1) == "2") {
				result.Add (item);
			}
		}
		return result;
	}

	public List<ShopBundleConfigItem> GetGiftBundle() {
		List<ShopBundleConfigItem> result = new List<ShopBundleConfigItem>();
		foreach (var item in bundles) {
			if (item.id.Substring(0, 1) == "3") {
				result.Add (item);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Unknown ids and bundles with no unlock level are visible. A gated bundle shows once the
	/// whole tutorial is done or its unlock level is Completed. The unlock level id must be a key
	/// in the level dictionary.
	/// </summary>
	public bool GetVisibleBundleByID(string id) {
		foreach (var item in bundles) {
			if (item.id == id) {
				if (!string.IsNullOrEmpty(item.product_unlockLevel)) {
					if (TutorialManager.Instance.IsAllCompleted) {
						return true;
					}
					
					if (P_GameManager.instance.m_GameData.m_LevelDataDict[item.product_unlockLevel].m_Status == LevelStatus.Completed) {
						return true;
					} else {
						return false;
					}
				} else {
					return true;
				}
			}
		}
		return true;
	}
	
	public List<ShopBundleConfigItem> GetUpdateGadgetBundle() {
		List<ShopBundleConfigItem> result = new List<ShopBundleConfigItem>();
		foreach (var item in bundles) {
			if (item.id.Substring(0, 1) == "2") {
				if (!string.IsNullOrEmpty(item.product_unlockLevel)) {
					// A gated gadget bundle is listed only while its unlock level is Playable. A
					// Completed unlock level drops the bundle, the opposite of
					// GetVisibleBundleByID.
					if (P_GameManager.instance.m_GameData.m_LevelDataDict[item.product_unlockLevel].m_Status == LevelStatus.Playable) {
						result.Add (item);
					}
				} else {
					result.Add (item);
				}
			}
		}
		return result;
	}
	
	public List<ShopBundleConfigItem> GetUpdateGiftBundle() {
		List<ShopBundleConfigItem> result = new List<ShopBundleConfigItem>();
		foreach (var item in bundles) {
			if (item.id.Substring(0, 1) == "3") {
				if (!string.IsNullOrEmpty(item.product_unlockLevel)) {
					// Uses the same Playable-only gate as GetUpdateGadgetBundle, applied to gift
					// bundles.
					if (P_GameManager.instance.m_GameData.m_LevelDataDict[item.product_unlockLevel].m_Status == LevelStatus.Playable) {
						result.Add (item);
					}
				} else {
					result.Add (item);
				}
			}
		}
		return result;
	}
}

[System.Serializable]
public class ShopBundleConfigItem {
	public string id;
	public List<ShopBundleContentItem> contents;

	public string name_key;
	public string desc_key;
	public float discount;
	public string product_id;
	public string product_unlockLevel;
	public string product_price;

	public string iconPath;

	private Sprite iconSprite;
	public Sprite IconSprite {
		get {
			if (iconSprite == null) {
				iconSprite = Resources.Load<Sprite>(iconPath);
			}
			return iconSprite;
		}
	}
}

[System.Serializable]
public class ShopBundleContentItem {
	public string id;
	public BundleContentType type;
	public int count;

	private const string K_ITEM_COIN_ID = "100";

	/// <summary>
	/// Splits the string on '_' and uses only the first two parts. "100_500" gives id "100", count
	/// 500 and type Coin; "900001_3" is six characters starting with 9, so it is Gadgets. Any other
	/// id keeps the default type. A non-numeric count becomes 0, and a string with no '_' returns
	/// null.
	/// </summary>
	public static ShopBundleContentItem CreateFromRawString(string raw) {
		if (string.IsNullOrEmpty(raw)) {
			return null;
		}

		string[] strType = raw.Split('_');
		if (strType.Length > 1) {
			ShopBundleContentItem item = new ShopBundleContentItem();
			item.id = strType[0];
			item.count = 0;
			int.TryParse(strType[1], out item.count);

            if (item.id.Equals(K_ITEM_COIN_ID))
            {
                item.type = BundleContentType.Coin;
            }
            else if (item.id.Length == 6 && item.id.StartsWith("9"))
            {
                item.type = BundleContentType.Gadgets;
            }
			return item;
		}
		return null;
	}
}
