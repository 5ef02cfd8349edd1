/*
 * Holds the list of live events, refreshes each one from live parameters through UpdateAll, and
 * reads and writes each event's saved state. That state lives in a single string in the player's
 * game data: one entry per event, joined with '|', each entry starting with the event's prefix.
 * SetEventData replaces an event's entry and then asks the game manager to save all data. Both
 * static helpers do nothing until the game manager reports its data initialised.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EventConfig
{
    public enum EventType
    {
        None,
        SprintFestival,
        SpringEvent,
    }

    public List<EventConfigItem> events;

    public void UpdateAll()
    {
        foreach (EventConfigItem item in events)
        {
            Debug.Log("UpdateOnlineParameters EventConfig : " + item);
            item.Update();
        }
    }

    public EventConfigItem GetEvent(EventType type)
    {
        foreach (EventConfigItem item in events)
        {
            if (item.m_type == type)
            {
                return item;
            }
        }

        return null;
    }

    public EventConfigItem GetCurrentEven()
    {
        foreach (EventConfigItem item in events)
        {
            // Returns the first event whose switch is on and whose local time lies strictly
            // between Start and End.
            if (item.Switch && DateTime.Now > item.Start && DateTime.Now < item.End)
            {
                return item;
            }
        }

        return null;
    }

    public static string GetEventData(string prefix)
    {
        if (!P_GameManager.instance.m_GameDataInitialised)
            return null;

        string dataStr = P_GameManager.instance.m_GameData.m_EventData;
        if (String.IsNullOrEmpty(dataStr))
            return null;

        string[] splittedString = dataStr.Split('|');
        foreach (string item in splittedString)
        {
            if (item.StartsWith(prefix))
            {
                // The stored entry has the form prefix;data, so removing the prefix leaves a
                // leading ';'. For example, prefix "p" and entry "p;k,v" give ";k,v", and the
                // readers in EventConfigItem ignore the empty first piece.
                return item.Replace(prefix, string.Empty);
            }
        }

        return null;
    }

    public static void SetEventData(string prefix, string itemData)
    {
        if (!P_GameManager.instance.m_GameDataInitialised)
            return;

        itemData = prefix + ";" + itemData;
        string dataStr = P_GameManager.instance.m_GameData.m_EventData;
        if (String.IsNullOrEmpty(dataStr))
        {
            dataStr = itemData;
        }
        else
        {
            List<string> tempList = new List<string>();
            string[] splittedString = dataStr.Split('|');
            foreach (string item in splittedString)
            {
                // Removes the old entry for this prefix and any empty pieces, then appends the new
                // entry last. For example, "a;x|b;y" with prefix "a" and data "z" becomes
                // "b;y|a;z".
                if (item.StartsWith(prefix) || String.IsNullOrEmpty(item))
                    continue;

                tempList.Add(item);
            }

            tempList.Add(itemData);

            dataStr = String.Join("|", tempList.ToArray());
        }

        P_GameManager.instance.m_GameData.m_EventData = dataStr;
        P_GameManager.instance.SaveAllDataRequest();
    }
};
