/*
 * Serializable record of an asset bundle's name, group and asset names. AddAsset checks Exists
 * first, so it never adds a name twice, and it creates the list on the first add when it is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleConfigItem
{
    public string name;
    public string groupId;
    public List<string> assets;

    public bool RemoveAsset(string name)
    {
        if (Exists(name))
        {
            assets.Remove(name);
            return true;
        }

        return false;
    }

    public bool AddAsset(string name)
    {
        if (Exists(name))
            return false;

        if (assets == null)
            assets = new List<string>();

        assets.Add(name);
        return true;
    }

    public bool Exists(string name)
    {
        return assets != null && assets.Contains(name);
    }
}
