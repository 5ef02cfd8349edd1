/*
 * One dialog line with its type, group, text, following id and actor. The actor's name key and
 * icon are resolved on every read by looking actor_id up in Global's DialogActorConfig.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class DialogConfigItem
{
    public string m_id;
    public DialogType type;
    public int group_id;
    public string context;
    public string name;
    public int next_id;
    public bool showMenu;
    public string actor_id;

    public int ID
    {
        get
        {
            return int.Parse(m_id);
        }
    }

    public string ActorNameKey
    {
        get
        {
            return GetActorName();
        }
    }

    public Sprite Icon
    {
        get
        {
            return GetActorIcon();
        }
    }

    string GetActorName()
    {
        // This needs Global's config to be loaded. An unknown actor_id gives an empty name key
        // here, while GetActorIcon gives null for the same case.
        DialogActorConfigItem item = Global.DialogActorConfig.GetDialogActorItemById(actor_id);
        if (item != null)
        {
            return item.name_key;
        }
        else
        {
            return string.Empty;
        }
    }

    Sprite GetActorIcon()
    {
        DialogActorConfigItem item = Global.DialogActorConfig.GetDialogActorItemById(actor_id);
        if (item != null)
        {
            return item.Icon;
        }
        else
        {
            return null;
        }
    }
}
