/*
 * Lists tip entries and resolves a level's tip ids, read from the level config, into tip entries.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TipsConfig {
    public List<TipsConfigItem> tips;

    public TipsConfigItem FindTipsById(string id)
    {
        // A null tips list returns null instead of throwing.
        if (null != tips)
        {
            foreach (TipsConfigItem item in tips)
            {
                if (item.id.Equals(id))
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown level but an empty list for a level with no tips. Result order
    /// follows the level's tipids, and any tip id without a match adds a null entry, so callers
    /// must check each element.
    /// </summary>
    public List<TipsConfigItem> GetLevelTips(string levelId)
    {
        List<TipsConfigItem> result = new List<TipsConfigItem>();
		LevelConfigItem levelConfig = Global.Config.levelConfig.GetLevelById (levelId);
        if (levelConfig == null)
        {
            return null;
        }

		foreach (string tipid in levelConfig.tipids)
		{
			TipsConfigItem tipsConfig = FindTipsById(tipid);
			result.Add(tipsConfig);
		}

        return result;
    }
}

[System.Serializable]
public class TipsConfigItem {
    public string id;
    public string key;
    public string picture;
}
