/*
 * Displays one gadget slot in the picker and handles taps on it. Init binds a UserGadget and
 * resets the overlays. RefreshDisplay then draws the count or add button, free icon, selection
 * border and selected group from the gadget's Count, ExtraCount and Equiped values. ButtonSelect
 * either spends a pending ad grant from P_GadgetManager or toggles equipping, opening the purchase
 * screen when none are owned. Editor test mode forces a count of 1, never greys the slot and skips
 * the info panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGadgetItem : UIGroup
{
    [SerializeField]
    Image m_ImageRecommended;
    [SerializeField]
    GameObject m_UIGroupSelect;
    [SerializeField]
    GameObject m_UIGroupCount;
    [SerializeField] Image m_ImageSelectBorder;
    [SerializeField] Image m_ImageDisableMask;
    [SerializeField] Text m_TextCount;
    [SerializeField] Button m_ButtonAdd;
    [SerializeField] Image m_ImageIcon;
    [SerializeField] GameObject m_IconFree;
    [SerializeField]
    Material m_GrayMaterial;
    public Transform m_Background;
    
    UserGadget m_userData;
    public UserGadget UserData { get { return m_userData; } }

    public void Init(UserGadget userData)
    {
        m_userData = userData;
        m_ImageIcon.sprite = m_userData.m_config.Icon;
        m_ImageDisableMask.gameObject.SetActive(false);

        m_ImageRecommended.gameObject.SetActive(false);

        m_IconFree.SetActive(false);

        // A gadget with extra count starts out equipped.
        if (m_userData.ExtraCount > 0)
        {
            m_userData.Equiped = true;
        }

        // const gadget
        if (P_GameManager.instance.m_RunningInEditorTestMode)
        {
            m_userData.Count = 1;
        }

        RefreshDisplay(true);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // An item shown again redraws from its current data. Before Init the refresh returns at
        // once, because no data is bound.
        RefreshDisplay(true);
    }

    public void RefreshDisplay(bool full = false)
    {
        if (m_userData == null)
            return;

        // A partial refresh leaves the count text and the count/add toggle untouched, keeping
        // whatever SetFreeCountActive set. A zero count shows the add button instead of the count.
        if (full)
        {
            m_TextCount.text = m_userData.Count + string.Empty;
            if (m_userData.Count > 0)
            {
                m_UIGroupCount.SetActive(true);
                m_ButtonAdd.gameObject.SetActive(false);
            }
            else
            {
                m_UIGroupCount.SetActive(false);
                m_ButtonAdd.gameObject.SetActive(true);
            }
        }

        m_IconFree.SetActive(m_userData.ExtraCount > 0);

        // The border shows for equipped or extra-count gadgets; the selected group shows only for
        // equipped ones.
        m_ImageSelectBorder.enabled = m_userData.ExtraCount > 0 || m_userData.Equiped;

        m_UIGroupSelect.SetActive(m_userData.Equiped);
    }

    public void SetDisable(bool value)
    {
        if (P_GameManager.instance.m_RunningInEditorTestMode)
        {
            value = false;
        }
        m_ImageDisableMask.gameObject.SetActive(value);
        // A null material returns the icon to the default UI material.
        m_ImageIcon.material = value? m_GrayMaterial : null;
    }

    public void SetRecommended(bool value)
    {
        m_ImageRecommended.gameObject.SetActive(value);
    }

    public void ButtonSelect()
    {
        // While an ad grant is pending, tapping an already-equipped gadget only shows a message
        // box and the grant stays pending. Otherwise this gadget is pushed and equipped, and the
        // grant is consumed and recorded.
        if (P_GadgetManager.Instance.ReadyToGetFreeGadget)
        {
            if (m_userData.Equiped)
            {
                UIMessageBox.MessageParam messageParam = new UIMessageBox.MessageParam()
                {
                    type = UIMessageBox.MessageType.Message,
                    message = I2.Loc.ScriptLocalization.Get("FreeGadget_Got"),
                    button1 = I2.Loc.ScriptLocalization.Get("Button_OK"),
                    button1Callback = () => { },
                };
                UIRoot.ShowSubMenu<UIMessageBox>(messageParam);
            }
            else
            {
                P_GadgetManager.SetPushedGadget(m_userData.Type);
                m_userData.Equiped = true;
                P_GadgetManager.Instance.ReadyToGetFreeGadget = false;
                P_GadgetManager.GotFreeGadgetByAD();
                RefreshDisplay(false);
            }
        }
        else
        {
            if (m_userData.TotalCount > 0)
            {
                // Owned gadgets toggle equipped, except that extra count keeps them equipped. For
                // example, ExtraCount 0 and equipped gives unequipped, while ExtraCount 2 stays
                // equipped. With none owned, the MissionFailed sound plays and the purchase screen
                // opens.
                m_userData.Equiped = m_userData.ExtraCount > 0 || !m_userData.Equiped;
                RefreshDisplay(false);

                SoundManager.Instance.PlayEvent(SFXLib.FX.ActivateGadget, this.transform, 2f);
            }
            else
            {
                SoundManager.Instance.PlayEvent(SFXLib.FX.MissionFailed, this.transform, 0f).setTimelinePosition(300);
                UIRoot.ShowSubMenu<UIGadgetPurchasseScreen>(m_userData);
            }
        }
    }

    public void ButtonAdd()
    {
        if (P_GameManager.instance.m_RunningInEditorTestMode)
        {
            // In test mode the count rises locally, without saving or opening the purchase screen.
            m_userData.Count++;
            RefreshDisplay(true);
            return;
        }
        P_AnalyticsManager.ButtonClick("behavior.prop.Add");
        UIRoot.ShowSubMenu<UIGadgetPurchasseScreen>(m_userData);
    }

    public void ButtonInfo()
    {
        if (P_GameManager.instance.m_RunningInEditorTestMode)
        {
            return;
        }
        P_AnalyticsManager.GadgetInfo(m_userData.Type);
        UIRoot.ShowSubMenu<UIGadgetSharePanel>(m_userData.m_config.id);
    }

    public void ButtonDebugAdd()
    {
        // Unlike the test-mode path in ButtonAdd, this also requests a save of all data.
        m_userData.Count++;
        P_GameManager.instance.SaveAllDataRequest();
        RefreshDisplay(true);
    }

    public void SetFreeCountActive(bool select)
    {
        // RefreshDisplay shows exactly one of these two controls, but here true hides both and
        // false shows both.
        if (select)
        {
            m_UIGroupCount.SetActive(false);
            m_ButtonAdd.gameObject.SetActive(false);
        }
        else
        {
            m_UIGroupCount.SetActive(true);
            m_ButtonAdd.gameObject.SetActive(true);
        }
    }
}
