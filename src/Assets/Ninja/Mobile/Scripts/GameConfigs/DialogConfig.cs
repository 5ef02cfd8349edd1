/*
 * Finds dialog lines by numeric or string id in linear scans that return the first match or null.
 * The int overload parses each scanned entry's m_id through ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogConfig
{
    public List<DialogConfigItem> dialogs;

    public DialogConfigItem GetDialogConfigItemById(int id)
    {
        if (dialogs != null)
        {
            foreach (DialogConfigItem c in dialogs)
            {
                if (c.ID.Equals(id))
                    return c;
            }
        }

        return null;
    }

    public DialogConfigItem GetDialogConfigItemById(string id)
    {
        if (dialogs != null)
        {
            foreach (DialogConfigItem c in dialogs)
            {
                if (c.m_id.Equals(id))
                    return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new empty list on every call, so callers can change it without affecting one
    /// another.
    /// </summary>
    public static List<int> GetDefaultValue()
    {
        List<int> retList = new List<int>();

        return retList;
    }
}
