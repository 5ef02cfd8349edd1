/*
 * Gadget definition holding its unlock level and group, text keys, type and Resources paths. Icon
 * and Pictures load sprites from those paths on first read and keep them.
 */
using System;
using UnityEngine;

[Serializable]
public class GadgetConfigItem
{
    public string id;
    public string name;
    public string unlockedLevelId;
    public string unlockedGroupId;
    public string descKey;
    public string nameKey;
    public GadgetType type;
    public string iconPath;

    Sprite icon;

    public Sprite Icon
    {
        get
        {
            if (icon == null)
                icon = Resources.Load<Sprite>(iconPath);
            return icon;
        }
    }

    public string[] picturePaths;

    Sprite[] pictures;

    public Sprite[] Pictures
    {
        get
        {
            // Reloads while the cache is empty, which includes the case where picturePaths has no
            // entries. A slot stays null when its path fails to load.
            if (pictures == null || pictures.Length == 0)
            {
                pictures = new Sprite[picturePaths.Length];
                for (int i = 0; i < pictures.Length; i++)
                {
                    pictures[i] = Resources.Load<Sprite>(picturePaths[i]);
                }
            }
            return pictures;
        }
    }
}
