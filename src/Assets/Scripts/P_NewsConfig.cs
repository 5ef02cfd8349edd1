/*
 * Lists news entries, finds one by id, and loads each entry's icon sprite from Resources on first
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NewsConfig {
	public List<NewsConfigItem> newsConfigs;
	
	public NewsConfigItem GetItemWithID(string id) {
		NewsConfigItem item = null;
		for (int i = 0; i < newsConfigs.Count; i++) {
			NewsConfigItem s = newsConfigs[i];
			// Uses ordinal string ==, so the first matching entry wins, and a null id matches an
			// entry whose id is null.
			if (id == s.id) {
				item = s;
				break;
			}
		}
		return item;
	}
}


[System.Serializable]
public class NewsConfigItem {
	
	public string id;
	public string name;
	public string describe;
	public string iconPath;
	
	private Sprite iconSpirte;
	public Sprite Icon {
		get {
			// The sprite is cached once loaded. A missing asset leaves it null, so later reads try
			// to load it again.
			if (iconSpirte == null) {
				iconSpirte = Resources.Load<Sprite>(iconPath);
			}
			return iconSpirte;
		}
	}
}
