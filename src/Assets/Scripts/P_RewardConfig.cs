/*
 * Maps reward types to coin amounts and scales endless-mode coins by a ratio that defaults to 1.
 * Item value tiers and member VIP status are turned into reward types and looked up in the rewards
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RewardConfig {
	public List<RewardConfigItem> rewards;
	public float endlessModeCoinRatio = 1.0f;
	
	public RewardConfigItem GetRewardItem(string id) {
		
		foreach (var item in rewards)
		{
			if (item.m_id.Equals(id))
			{
				return item;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the number of the first entry with this type. A type with no entry yields 0 rather
	/// than an error.
	/// </summary>
	public int GetRewardNumberByType(RewardType type) {
		foreach (var item in rewards)
		{
			if (item.m_type.Equals(type))
			{
				return item.m_number;
			}
		}
		
		return 0;
	}

	public int GetRewardNumberByItemType(ItemType type) {
		// Any item type other than Low, Medium or High yields 0.
		switch (type) {
			case ItemType.Low: return GetRewardNumberByType(RewardType.Pick_ItemLowValue);
			case ItemType.Medium: return GetRewardNumberByType(RewardType.Pick_ItemMediumValue);
			case ItemType.High: return GetRewardNumberByType(RewardType.Pick_ItemHighValue);
		}
		return 0;
	}

	public int GetRewardNumberByMemberType(bool isVip = false) {
		// VIP members use the Pick_VIP amount; all other members use Pick_Common.
		var type = isVip ? RewardType.Pick_VIP : RewardType.Pick_Common;
		return GetRewardNumberByType(type);
	}
}

[System.Serializable]
public class RewardConfigItem {
	
	public string m_id;
	public RewardType m_type;
	public int m_number;
}
