/*
 * Looks dialog actors up by numeric or string id in a linear scan. Each overload returns the first
 * match, or null when the list is null or nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogActorConfig
{
    public List<DialogActorConfigItem> actors;

    public DialogActorConfigItem GetDialogActorItemById(int id)
    {
        if (actors != null)
        {
            foreach (DialogActorConfigItem c in actors)
            {
                // Goes through ID, which parses m_id, so every actor scanned before the match
                // needs a numeric id; "07" matches 7.
                if (c.ID.Equals(id))
                    return c;
            }
        }
        return null;
    }

    public DialogActorConfigItem GetDialogActorItemById(string id)
    {
        if (actors != null)
        {
            foreach (DialogActorConfigItem c in actors)
            {
                if (c.m_id.Equals(id))
                    return c;
            }
        }
        return null;
    }
}
