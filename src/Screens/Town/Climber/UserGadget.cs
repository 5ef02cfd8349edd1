/*
 * Wraps one stored GadgetItemData, together with its config entry and an in-memory extra-use
 * count. Slot, equip state and stored count are read from and written to the data object itself.
 * Uses are spent from the extra count first, then from the stored count.
 */
using System;
using UnityEngine;



public class UserGadget
{
    private GadgetType m_type;

    public GadgetConfigItem m_config;

    /// <summary>
    /// bool = isEquiped
    /// </summary>
    public Action<string, bool> onEuipChanged;

    /// <summary>
    /// Uses granted during play; not written to GadgetItemData, so only this object keeps them.
    /// </summary>
    private int m_extraCount;

    private GadgetItemData m_data;

    public UserGadget(GadgetItemData data)
    {
        m_data = data;

        m_type = data.type;
        // Config is looked up by data id; Name and Icon fall back to empty and null when no config
        // is found.
        m_config = Global.GetGadgetConfig(data.id);

        m_extraCount = 0;
    }

    #region ctrl

    public GadgetType Type
    {
        get
        {
            return m_type;
        }
    }

    public int ExtraCount
    {
        get
        {
            return m_extraCount;
        }
        set
        {
            m_extraCount = value;
        }
    }

    /// <summary>
    /// Setting it raises the global count-changed event with the new stored count.
    /// </summary>
    public int Count
    {
        get
        {
            if (m_data != null)
            {
                return m_data.count;
            }

            return 0;
        }

        set
        {
            if (m_data != null)
            {
                m_data.count = value;
                SendEventCountChange();
            }
        }
    }

    public string Name
    {
        get
        {
            if (m_config != null)
            {
                return m_config.name;
            }

            return string.Empty;
        }
    }

    public Sprite Icon
    {
        get
        {
            if (m_config != null)
            {
                return m_config.Icon;
            }

            return null;
        }
    }

    /// <summary>
    /// For example, Count 2 plus ExtraCount 1 gives 3.
    /// </summary>
    public int TotalCount
    {
        get
        {
            return Count + ExtraCount;
        }
    }

    public bool CanBeEquiped
    {
        get
        {
            return IsSelected && TotalCount > 0;
        }
    }

    public bool IsSelected
    {
        get
        {
            if (m_data != null)
            {
                return m_data.slotId > -1;
            }

            return false;
        }
    }

    public int SlotID
    {
        get
        {
            if (m_data != null)
            {
                return m_data.slotId;
            }

            return -1;
        }

        set
        {
            if (m_data != null)
            {
                m_data.slotId = value;
            }
        }
    }

    /// <summary>
    /// Setting it notifies onEuipChanged with the data id and the new state.
    /// </summary>
    public bool Equiped
    {
        get
        {
            if (m_data != null)
            {
                return m_data.euqiped;
            }
            return false;
        }

        set
        {
            if (m_data != null)
            {
                m_data.euqiped = value;

                if (onEuipChanged != null)
                {
                    onEuipChanged(m_data.id, value);
                }
            }
        }
    }

    public bool IsEmpty
    {
        get
        {
            return TotalCount <= 0;
        }
    }

    /// <summary>
    /// Example: with ExtraCount 1 and Count 5, consuming 2 takes 1 from the extra count, leaving it
    /// at 0, and 1 from Count, leaving it at 4. If Count cannot cover the remainder, false is
    /// returned with the extra count already zeroed.
    /// </summary>
    public bool Consume(int count = 1)
    {
        if (m_extraCount >= count)
        {
            m_extraCount -= count;
            return true;
        }
        else
        {
            //弹药不够
            if (m_extraCount > 0)
            {
                count -= m_extraCount;
                m_extraCount = 0;
            }

            if (Count >= count)
            {
                Count -= count;
                return true;
            }
            else
            {
                //本来的存货不足
            }
        }

        return false;
    }

    public void CleanExtraCount()
    {
        m_extraCount = 0;
    }

    /// <summary>
    /// Writes the data directly, so onEuipChanged is not raised.
    /// </summary>
    public void Unequiped()
    {
        if (m_data != null)
        {
            m_data.slotId = -1;
            m_data.euqiped = false;
        }
    }

    /// <summary>
    /// Returns false only when there is no data object.
    /// </summary>
    public bool Unlocked(bool value = true)
    {
        if (m_data != null)
        {
            m_data.unlocked = value;
            return true;
        }
        return false;
    }

    public void SendEventCountChange()
    {
        GlobalEvents.OnGadgetCountChanged(Type, Count);
    }
    #endregion
}
