/*
 * Helicopter list with a lookup by id and an auto-unlock check that answers false for unknown ids.
 * It also builds the default save string from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HelicopterConfig
{
    public List<HelicopterConfigItem> helicopters;

    public HelicopterConfigItem FindHelicopterConfig(string id)
    {
        foreach (HelicopterConfigItem item in helicopters)
        {
            if (item.id.Equals(id))
                return item;
        }

        return null;
    }

    public bool IsHelicopterAutoUnlocked(string id)
    {
        HelicopterConfigItem item = FindHelicopterConfig(id);
        if (item != null)
            return item.isUnlock;
        return false;
    }

    public string GetSaveDataDefaultPattern()
    {
        string pattern = string.Empty;

        // Builds "id,isUnlock" pairs joined by ';' with no trailing separator. For example, "h1"
        // unlocked and "h2" locked give "h1,True;h2,False", and an empty list gives an empty
        // string.
        for (int i = 0; i < helicopters.Count; i++)
        {
            pattern += helicopters[i].id + "," + helicopters[i].isUnlock;
            if (i < helicopters.Count - 1)
                pattern += ";";
        }

        return pattern;
    }
}
