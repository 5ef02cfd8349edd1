/*
 * Gadget settings: a slot count, a time-limit value and the gadget list. Three linear lookups find
 * a gadget by id, name or type. Each returns the first match, or null when the list is null or
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GadgetConfig
{
    public int GadgetSlotCount;
    public int quickDeathPushTimeLimit;

    public List<GadgetConfigItem> gadgets;

    public GadgetConfigItem FindGadgetById(string id)
    {
        if (gadgets != null)
        {
            foreach (GadgetConfigItem item in gadgets)
            {
                if (item.id.Equals(id))
                    return item;
            }
        }
        return null;
    }

    public GadgetConfigItem FindGadgetByName(string name)
    {
        if (gadgets != null)
        {
            foreach (GadgetConfigItem item in gadgets)
            {
                if (item.name.Equals(name))
                    return item;
            }
        }
        return null;
    }
    
    public GadgetConfigItem FindGadgetByType(GadgetType type)
    {
        if (gadgets != null)
        {
            foreach (GadgetConfigItem item in gadgets)
            {
                // Enum Equals compares values, so when several gadgets share a type, only the
                // first listed is ever returned.
                if (item.type.Equals(type))
                    return item;
            }
        }
        return null;
    }
}
