using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colours of the UI styles (button backgrounds, lines, panels) by style type and sub type, for UIStyler and the
/// map's level markers. A start scene object; its colour table is set in the scene.
/// </summary>
public class P_UIStyleManager : MonoBehaviour
{
    [Serializable]
    public class StyleColor
    {
        public StyleType type;
        public StyleSubType subType;
        public Color color = Color.white;
    }

    public static P_UIStyleManager instance;

    public int versionIndex = 0;

    [SerializeField]
    private List<StyleColor> m_Colors = new List<StyleColor>();

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public Color GetConfigColor(StyleType type, StyleSubType subType)
    {
        foreach (StyleColor item in m_Colors)
        {
            if (item.type == type && item.subType == subType)
            {
                return item.color;
            }
        }
        return Color.white;
    }
}
