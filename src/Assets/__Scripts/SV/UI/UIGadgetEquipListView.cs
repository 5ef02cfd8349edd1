/*
 * Shows a pooled list of the player's gadgets to pick one for slot 0 or slot 1. Open sets the
 * header and the left or right background, then SetupAllListItem asks
 * P_GadgetManager.GetGadgetsExcept for gadgets and builds a row for each. Rows are taken from
 * m_cachedItems before new ones are instantiated. Close moves every row back into the cache under
 * m_cacheNode and raises onClose. Row clicks come back through OnSelectGadget, which forwards to
 * onSelected only when CheckLimitGadget allows, and through OnAddGadgetCount; Init must run first
 * to wire the close button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIGadgetEquipListView : MonoBehaviour
{
    [SerializeField] private GameObject m_listItemPrefab;
    [SerializeField] private Transform m_contentNode;
    [SerializeField] private Button m_closeButton;
    [SerializeField] private GameObject m_backgroundL;
    [SerializeField] private GameObject m_backgroundR;
    [SerializeField] private GameObject m_header;
    [SerializeField] private Transform m_cacheNode;


    /// <summary>
    /// Rows currently displayed under m_contentNode.
    /// </summary>
    private List<UIGadgetListViewItem> m_items;
    /// <summary>
    /// Pool of spare rows parked under m_cacheNode and reused on the next open.
    /// </summary>
    private List<UIGadgetListViewItem> m_cachedItems;

    // event callback 
    public System.Action onClose;
    public System.Action<GadgetType> onSelected;

    private LevelElementScaner m_scaner;
    private float m_headerOffset = 50.0f;
    private float m_listOnffset = 50.0f;


    /// <summary>
    /// Hides the header and both backgrounds until OnUIOpend picks one side.
    /// </summary>
    public void Init()
    {
        m_closeButton.onClick.AddListener(OnClickClose);
        m_backgroundL.gameObject.SetActive(false);
        m_backgroundR.gameObject.SetActive(false);
        m_header.SetActive(false);
    }

    private void OnClickClose()
    {
        Close();
    }

    // Create new list item
    private UIGadgetListViewItem CreateListItem()
    {
        GameObject go = Instantiate(m_listItemPrefab);
        // Returns null when the prefab has no UIGadgetListViewItem component.
        if (go != null)
        {
            UIGadgetListViewItem item = go.GetComponent<UIGadgetListViewItem>();
            return item;
        }
        return null;
    }

    private UIGadgetListViewItem GetListItem(UserGadget data)
    {
        UIGadgetListViewItem item = null;

        if (m_cachedItems == null) { m_cachedItems = new List<UIGadgetListViewItem>(); }
        if (m_cachedItems != null && m_cachedItems.Count > 0)
        {
            // Reuses the oldest cached row first, taken from index 0.
            item = m_cachedItems[0];
            m_cachedItems.RemoveAt(0);
        }
        else
        {
            item = CreateListItem();
        }

        if (item != null)
        {
            item.Init(data);
            item.SetParent(m_contentNode);
            item.name = "Gadget_" + data.Name;

            // Plain assignment replaces any handlers a reused row had from earlier use.
            item.onSelected = OnSelectGadget;
            item.onAddCount = OnAddGadgetCount;

            // A row whose gadget fails CheckLimitGadget gets a grey background, and OnSelectGadget
            // also refuses that type.
            if (!P_GadgetManager.CheckLimitGadget(data.Type))
            {
                item.ChangeBackgroundColor();
            }
            
            return item;
        }
        return null;
    }

    private void SaveListItem(UIGadgetListViewItem item)
    {
        if (m_cachedItems == null) { m_cachedItems = new List<UIGadgetListViewItem>(); }
        m_cachedItems.Add(item);
        item.SetParent(m_cacheNode);
    }

    // save all list item in m_item
    private void SaveAllListItem()
    {
        if (m_items == null) { return; }
        Debug.LogFormat("<color=red>----- SaveAllListItem:{0} -----</color>", m_items.Count);
        foreach (UIGadgetListViewItem i in m_items)
        {
            if (i != null)
            {
                SaveListItem(i);
            }
        }
        Debug.LogFormat("<color=red>----- m_cachedItems:{0} -----</color>", m_cachedItems != null ? m_cachedItems.Count : 0);
        // Cleared after the move so no row is held in both lists.
        m_items.Clear();
    }

    private void SetupAllListItem(int slotId)
    {
        if (m_items != null && m_items.Count > 0)
        {
            SaveAllListItem();
        }
        m_items = new List<UIGadgetListViewItem>();

        int selectedIndex = 0;
        // Slot 0 passes 1 to GetGadgetsExcept, and any other slot passes 0.
        if (slotId == 0)
        {
            selectedIndex = 1;
        }
        List<UserGadget> gadgets = P_GadgetManager.GetGadgetsExcept(selectedIndex);
        if (gadgets != null && gadgets.Count > 0)
        {
            for (int i = 0; i < gadgets.Count; i++)
            {
                UIGadgetListViewItem item = GetListItem(gadgets[i]);
                if (item != null)
                {
                    m_items.Add(item);
                }
                else
                {
                    Debug.LogError("----> Create Item Error !!!!!");
                }
            }
        }
    }

    // notify the selected gadget
    private void OnSelectGadget(GadgetType type)
    {
        // 各道具の取得上限がある場合、関数から抜ける
        if (!P_GadgetManager.CheckLimitGadget(type))
        {
            Debug.Log("Can't Select");
            return;
        }

        if (onSelected != null) { onSelected(type); }
    }

    private void OnAddGadgetCount(GadgetType type)
    {
        // Only outside a full release build, adding one per click.
        if (!P_GameManager.instance.IsFullReleaseBuild())
        {
            P_GadgetManager.AddGadgetCount(type, 1);
            Debug.LogFormat("<color=#00FF00>==== Add Gadget Count: {0}=====</color>", type);
        }
    }

    public void Open(int slotId)
    {
        // Rows are set up before activation; when the view was inactive, activating it fires each
        // row's OnEnable, which draws it from the data Init just stored.
        OnUIOpend(slotId);
        gameObject.SetActive(true);
    }

    public void Close()
    {
        // Rows go back to the cache before onClose runs and before the view hides.
        OnUIClosed();
        gameObject.SetActive(false);
    }

    private void OnUIOpend(int slotId)
    {
        bool isLeft = false;
        if (slotId == 0)
        {
            isLeft = true;
        }
        m_header.SetActive(true);
        // Slot 0 shows the left background, and any other slot shows the right one.
        m_backgroundL.SetActive(isLeft);
        m_backgroundR.SetActive(!isLeft);
        SetupAllListItem(slotId);
    }

    private void OnUIClosed()
    {
        SaveAllListItem();
        if (onClose != null) { onClose(); }
    }
}
