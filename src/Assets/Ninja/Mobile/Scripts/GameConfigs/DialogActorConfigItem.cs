/*
 * Dialog actor entry. ID parses m_id on every read, and Icon loads the sprite named m_id from
 * Textures/Dialog and caches it once found.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogActorConfigItem
{
    public string m_id;
    public string name_key;

    Sprite icon;

    public int ID
    {
        get
        {
            return int.Parse(m_id);
        }
    }

    public Sprite Icon
    {
        get
        {
            if (icon == null)
                icon = Resources.Load<Sprite>("Textures/Dialog/" + m_id);
            return icon;
        }
    }
}
