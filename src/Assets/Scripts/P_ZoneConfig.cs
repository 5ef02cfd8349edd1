/*
 * Lists zones, finds one by id and walks them as a chain: each zone names the zone that must come
 * before it in requireZoneId. Zones can also be sorted by sortIndex.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ZoneConfig {
	public List<ZoneConfigItem> zones;

	public ZoneConfigItem GetZoneById(string id) {
		ZoneConfigItem item = null;
		for (int i = 0; i < zones.Count; i++) {
			ZoneConfigItem s = zones[i];
			if (id == s.id) {
				item = s;
				break;
			}
		}
		return item;
	}

	public ZoneConfigItem GetFirstZone() {
		foreach (var item in zones)
		{
			// The first zone is the one whose requirement is "0"; null is returned when no zone
			// has that requirement.
			if(item.requireZoneId=="0")
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the zone that requires id. When no zone does, it returns zone id itself. Example: A
	/// requires "0" and B requires A, so GetNextZone(A) is B and GetNextZone(B) is B.
	/// </summary>
	public ZoneConfigItem GetNextZone(string id) {
		foreach (var item in zones)
		{
			if(item.requireZoneId==id)
			{
				return item;
			}
		}
		return GetZoneById(id);
	}

    public int CompareZone(ZoneConfigItem itemA, ZoneConfigItem itemB)
    {
        // Fits Comparison<ZoneConfigItem> for List.Sort and orders zones by ascending sortIndex.
        return itemA.sortIndex - itemB.sortIndex;
    }
}

[System.Serializable]
public class ZoneConfigItem {
	
	public string id;

    public string requireZoneId;
	public string name;
	public string describe;
    public string unlockNewsId;
	
	private Sprite titleImage;
	public Sprite TitleImage {
		get {
			if (titleImage == null) {
				// The title image path is built from the zone id. The sprite is cached once
				// loaded, and a missing asset is reloaded on each read.
				titleImage = Resources.Load<Sprite>("Textures/Zone/" + id);
			}
			return titleImage;
		}
	}

    public int sortIndex;
}
