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

        m_ImageIcon.sprite = config.Icon;
        m_TextName.SetTerm(config.nameKey);
        m_TextDesc.SetTerm(config.descKey);
    }
}
