using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// The details of a gadget, opened by the info button of a gadget (param: the gadget's id): its icon, its name
// and what it does.
public class UIGadgetSharePanel : UIGroupSubMenu
{
    [SerializeField] private Image m_ImageIcon;
    [SerializeField] private Localize m_TextName;
    [SerializeField] private Localize m_TextDesc;

    protected override void InitSubMenu(object param)
    {
        GadgetConfigItem config = Global.GetGadgetConfig((string)param);

        ImageIcon.sprite = config.Icon;
        TextName.SetTerm(config.nameKey);
        TextDesc.SetTerm(config.descKey);
    }

    private Image ImageIcon
    {
        get
        {
            if (m_ImageIcon == null)
            {
                m_ImageIcon = CreateChild<Image>("Image_Icon");
            }
            return m_ImageIcon;
        }
    }

    private Localize TextName
    {
        get
        {
            if (m_TextName == null)
            {
                m_TextName = CreateChild<Text>("Text_Name").gameObject.AddComponent<Localize>();
            }
            return m_TextName;
        }
    }

    private Localize TextDesc
    {
        get
        {
            if (m_TextDesc == null)
            {
                m_TextDesc = CreateChild<Text>("Text_Desc").gameObject.AddComponent<Localize>();
            }
            return m_TextDesc;
        }
    }

    private T CreateChild<T>(string childName) where T : Component
    {
        GameObject child = new GameObject(childName);
        child.transform.SetParent(transform, false);
        return child.AddComponent<T>();
    }
}
