/*
 * Colors the Text, Image and Button on its object from P_UIStyleManager, using a style type and
 * sub-type; it also runs in edit mode. A type of None inherits the nearest ancestor's non-None
 * type. Changing the type restyles this object and all descendant stylers; changing the sub-type
 * restyles only this object.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIStyler : MonoBehaviour
{
    [HideInInspector]
    public string m_UIStyleName;
    public StyleType m_type;
    public StyleSubType m_subType;
    public int versionIndex = 0;
    public void SetStyleType(StyleType type)
    {
        m_type = type;
        RefreshColor(true);
    }

    public void SetStyleSubType(StyleSubType subType)
    {
        m_subType = subType;
        RefreshColor(false);
    }

    public bool RefreshColor(bool refreshChild = false)
    {
        if (P_UIStyleManager.instance == null)
        {
            return false;
        }
        // Records the manager's versionIndex that this refresh was made against.
        versionIndex = P_UIStyleManager.instance.versionIndex;
        if (refreshChild)
        {
            // Includes inactive children. Each child refreshes with refreshChild false, so
            // recursion goes one level deep.
            UIStyler[] childs = GetComponentsInChildren<UIStyler>(true);
            foreach (UIStyler child in childs)
            {
                if (child != this)
                {
                    child.RefreshColor(false);
                }
            }
        }
        StyleType type = GetStyleType();
        if (type == StyleType.None)
        {
            return false;
        }

        // Buttons are detected by name: any type whose name contains "Button" gets its four
        // background colors. They go into a fresh default ColorBlock, so the button's other
        // ColorBlock settings revert to Unity defaults.
        bool isButton = type.ToString().Contains("Button");
        if (isButton)
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                Color normal = P_UIStyleManager.instance.GetConfigColor(type, StyleSubType.ButtonBackgroundNormal);
                Color highlight = P_UIStyleManager.instance.GetConfigColor(type, StyleSubType.ButtonBackgroundHighLighted);
                Color pressed = P_UIStyleManager.instance.GetConfigColor(type, StyleSubType.ButtonBackgroundPressed);
                Color disabled = P_UIStyleManager.instance.GetConfigColor(type, StyleSubType.ButtonBackgroundDisabled);
                ColorBlock colors = ColorBlock.defaultColorBlock;
                colors.normalColor = normal;
                colors.highlightedColor = highlight;
                colors.pressedColor = pressed;
                colors.disabledColor = disabled;
                button.colors = colors;
            }
        }

        // With sub-type 0, button colors set above remain, but Text and Image are untouched and
        // false is returned.
        if (m_subType == 0)
        {
            return false;
        }

        Color color = P_UIStyleManager.instance.GetConfigColor(type, m_subType);

        Text text = GetComponent<Text>();
        if (text != null)
        {
            text.color = color;
        }
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = color;
        }
        return true;
    }

    public StyleType GetStyleType(bool parentOnly = false)
    {
        // parentOnly skips this object's own type. The walk returns the first ancestor styler
        // whose type is not None, or None at the root.
        if (!parentOnly && m_type != StyleType.None)
        {
            return m_type;
        }
        Transform parent = transform.parent;
        while (parent != null)
        {
            UIStyler styler = parent.GetComponent<UIStyler>();
            if (styler != null && styler.m_type != StyleType.None)
            {
                return styler.m_type;
            }
            parent = parent.parent;
        }
        return StyleType.None;
    }
}
