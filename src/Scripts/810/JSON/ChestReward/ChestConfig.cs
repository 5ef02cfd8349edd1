/*
 * Holds the chest reward tables loaded from serialized data and draws rewards from them.
 * ChestConfig looks a chest entry up by id, and each ChestConfigItem keeps its reward list. The
 * first LuckyDraw call builds a pool of running weight totals, and each draw then maps a random
 * number onto that pool. CreateFromRaw turns an "id_amount" string into a reward with weight 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChestConfig
{
    public List<ChestConfigItem> rewards;

    /// <summary>
    /// Linear scan that returns the first entry whose id matches, or null when none does.
    /// </summary>
    public ChestConfigItem FindRewardConfigById(string id)
    {
        foreach (ChestConfigItem item in rewards)
        {
            if (item.m_id.Equals(id))
            {
                return item;
            }
        }
        return null;
    }
}

[Serializable]
public class ChestConfigItem
{
    public string m_id;  // id
    public string m_itemsRaw; // item raw
    public string m_nameKey;
    public List<ChestRewardConfig> m_items; // items
    /// <summary>
    /// Running weight totals, one per m_items entry and in the same order. They are built lazily
    /// and rebuilt only while the list is null or empty.
    /// </summary>
    List<int> m_drawPool;

    public ChestRewardConfig FindReward(string itemId)
    {
        foreach (ChestRewardConfig reward in m_items)
        {
            if (reward.m_id.Equals(itemId))
            {
                return reward;
            }
        }
        return null;
    }

    /// <summary>
    /// Draws count times with replacement, so the same reward can appear more than once. If no draw
    /// succeeds, including when count is 0 or less, it returns null rather than an empty list.
    /// </summary>
    public List<ChestRewardConfig> LuckyDraw(int count = 1)
    {
        List<ChestRewardConfig> raws = new List<ChestRewardConfig>();
        if (m_drawPool == null || m_drawPool.Count == 0)
        {
            InitDrawPool();
        }
        for (int i = count; i > 0; i--)
        {            
            var index = DrawOnce();
            if (index > -1)
            {
                raws.Add(m_items[index]);
            }
            else
            {
                Debug.LogError($"----- Draw box fail: {i}  idx: {index}");
            }
        }
        if (raws.Count > 0)
        {
            return raws;
        }
        return null;
    }

    void InitDrawPool()
    {
        // Example: weights 3, 1 and 2 give the pool [3, 4, 6].
        m_drawPool = new List<int>();
        int index = 0;
        Debug.Log(">>> m_items.Count: " + m_items.Count);
        for (int i = 0; i < m_items.Count; i++)
        {
            var raw = m_items[i];
            index += raw.weight;
            m_drawPool.Add(index);
        }
    }

    int DrawOnce()
    {
        if (m_drawPool == null || m_drawPool.Count == 0)
        {
            Debug.LogError("--- Draw pool was not initiallized...");
            return -1;
        }
        // The last running total is the sum of all weights.
        int total = m_drawPool[m_drawPool.Count - 1];
        // The integer overload excludes the maximum. With pool [3, 4, 6], draws 0–2 pick index 0,
        // draw 3 picks index 1, and draws 4–5 pick index 2. If every weight is 0, total is 0, no
        // index matches, and the result is -1.
        int draw = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < m_drawPool.Count; i++)
        {
            if (draw < m_drawPool[i]) return i;
        }
        return -1;
    }
}


[Serializable]
public class ChestRewardConfig
{
    public string m_id;
    public ChestRewardType m_type;
    public int m_amount;
    public int weight = 1;

    public static ChestRewardConfig CreateFromRaw(string raw)
    {
        if (string.IsNullOrEmpty(raw))
        {
            Debug.LogFormat("<color=red>ChestReward is NULL...</color>");
            return null;
        }
        if (!raw.Contains("_"))
        {
            Debug.LogFormat("<color=red>ChestReward is wrong format: {0}</color>", raw);
            return null;
        }
        // "sword_5" splits into id "sword" and amount 5. Parts after the second are ignored.
        var strs = raw.Split('_');
        ChestRewardConfig config = new ChestRewardConfig();
        config.m_id = strs[0];
        config.m_amount = 0;
        config.weight = 1;
        // If the amount does not parse, TryParse leaves m_amount at 0.
        int.TryParse(strs[1], out config.m_amount);
        return config;
    }
}
