/*
 * Holds the collection list. It can append a blank entry with a given id and look entries up by id
 * in a linear scan that returns the first match, or null when the list is null or nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CollectionConfig
{
    public List<CollectionConfigItem> collections;

    public void AddNewCollection(string mid = "")
    {
        if (collections == null)
        {
            collections = new List<CollectionConfigItem>();
        }

        // Calling this twice with no argument adds two entries with the same id, and FindItemById
        // then only ever returns the first of them.
        if (string.IsNullOrEmpty(mid))
        {
            mid = "10001";
        }

        collections.Add(new CollectionConfigItem
        {
            m_id = mid
        });
    }

    public CollectionConfigItem FindItemById(string id)
    {
        if (collections == null)
            return null;

        foreach (CollectionConfigItem c in collections)
        {
            if (c.m_id.Equals(id))
                return c;
        }
        return null;
    }
}
