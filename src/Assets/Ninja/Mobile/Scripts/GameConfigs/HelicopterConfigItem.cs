/*
 * Helicopter entry with a price, prefab path and unlock flag. SpriteIcon loads from
 * Textures/Helicopters by id and Prefab loads from prefabPath; each is cached after its first
 * successful load.
 */
using System;
using UnityEngine;

[Serializable]
public class HelicopterConfigItem
{
    public string id; 
    public string name;
    public string desc;
    public int price;
    public string prefabPath;
    public bool isUnlock;

    Sprite spriteIcon;

    public Sprite SpriteIcon
    {
        get
        {
            if (spriteIcon == null)
                spriteIcon = Resources.Load<Sprite>("Textures/Helicopters/" + id);
            return spriteIcon;
        }
    }

    GameObject prefabObject;

    public GameObject Prefab
    {
        get
        {
            if (prefabObject == null)
            {
                prefabObject = Resources.Load<GameObject>(prefabPath);
            }
            return prefabObject;
        }
    }
}
