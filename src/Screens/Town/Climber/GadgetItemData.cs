using UnityEngine;

/// <summary>
/// One gadget the player owns: how many, which slot it sits in (-1 = none), unlocked, equiped for the coming climb.
/// Saved as a string "id,type,count,slotId,unlocked" inside GadgetData; euqiped only lasts for the level.
/// </summary>
[System.Serializable]
public class GadgetItemData
{
    public string id;
    public GadgetType type;
    public int count;
    public int slotId = -1;
    public bool unlocked;
    public bool euqiped;

    public override string ToString()
    {
        return string.Format("{0},{1},{2},{3},{4}", id, (int)type, count, slotId, unlocked);
    }

    public static GadgetItemData FromString(string str)
    {
        string[] args = str.Split(',');
        if (args.Length < 5)
        {
            Debug.LogWarningFormat("GadgetItemData: can't read gadget from \"{0}\"", str);
            return null;
        }

        int typeValue;
        int count;
        int slotId;
        bool unlocked;
        if (!int.TryParse(args[1], out typeValue) || !int.TryParse(args[2], out count) ||
            !int.TryParse(args[3], out slotId) || !bool.TryParse(args[4], out unlocked))
        {
            Debug.LogWarningFormat("GadgetItemData: can't read gadget from \"{0}\"", str);
            return null;
        }

        GadgetItemData item = new GadgetItemData();
        item.id = args[0];
        item.type = (GadgetType)typeValue;
        item.count = count;
        item.slotId = slotId;
        item.unlocked = unlocked;
        item.euqiped = false;
        return item;
    }
}
