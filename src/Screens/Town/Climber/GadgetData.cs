/*
 * Builds and reads the saved gadget list. The default list holds one locked, empty, unslotted item
 * for each gadget type except Unknown. On load, the saved items are read back and any type the
 * string lacks is filled in from the same defaults. The result always covers every type except
 * Unknown.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's gadgets, one item per gadget type; GameDataSaveable stores them as one string
/// ("|" between gadgets, see GadgetItemData for one gadget).
/// </summary>
[Serializable]
public class GadgetData
{
    public List<GadgetItemData> gadgets;

    public static GadgetData GetDefaultValue()
    {
        GadgetData data = new GadgetData();
        data.gadgets = new List<GadgetItemData>();
        foreach (GadgetType type in Enum.GetValues(typeof(GadgetType)))
        {
            // Unknown is never given an item, neither in the defaults nor on load.
            if (type == GadgetType.Unknown)
            {
                continue;
            }
            data.gadgets.Add(CreateDefaultItem(type));
        }
        return data;
    }

    static GadgetItemData CreateDefaultItem(GadgetType type)
    {
        GadgetConfigItem config = Global.GetGadgetConfig(type);
        // A type with no gadget config gets an empty id.
        return new GadgetItemData
        {
            id = config != null ? config.id : string.Empty,
            type = type,
            count = 0,
            slotId = -1,
            unlocked = false,
            euqiped = false,
        };
    }

    public string GadgetItemListToString()
    {
        string rst = string.Empty;
        if (gadgets != null)
        {
            for (int i = 0; i < gadgets.Count; i++)
            {
                rst += gadgets[i].ToString();
                if (i < gadgets.Count - 1)
                {
                    // Items are joined with "|" and there is no trailing separator. An empty or
                    // null list gives an empty string.
                    rst += "|";
                }
            }
        }
        return rst;
    }

    /// <summary>
    /// Reads the saved gadgets; a gadget type missing from the string gets its default item.
    /// </summary>
    public List<GadgetItemData> GetGadgetsListFromString(string str)
    {
        List<GadgetItemData> list = new List<GadgetItemData>();
        if (!string.IsNullOrEmpty(str))
        {
            string[] itemStrs = str.Split('|');
            for (int i = 0; i < itemStrs.Length; i++)
            {
                // Skips empty pieces, such as those left by "||" or a trailing "|".
                if (string.IsNullOrEmpty(itemStrs[i]))
                {
                    continue;
                }

                GadgetItemData item = GadgetItemData.FromString(itemStrs[i]);
                // Pieces that can't be read (FromString returns null), Unknown items, and repeats
                // of a type already read are dropped. The first saved item of each type wins.
                if (item != null && item.type != GadgetType.Unknown && list.Find(g => g.type == item.type) == null)
                {
                    list.Add(item);
                }
            }
        }

        // Missing types are added after the saved items, in enum order. For example,
        // "x,1,2,-1,True" gives a Radar item with count 2, followed by default items for the other
        // four types.
        foreach (GadgetType type in Enum.GetValues(typeof(GadgetType)))
        {
            if (type != GadgetType.Unknown && list.Find(g => g.type == type) == null)
            {
                list.Add(CreateDefaultItem(type));
            }
        }
        return list;
    }
}
