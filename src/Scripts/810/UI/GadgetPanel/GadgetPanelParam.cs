/*
 * Data passed to the gadget panel: its type, the chest rewards and a coin count.
 */
using System.Collections.Generic;

public class GadgetPanelParam
{
    public GadgetPanelType type;
    public List<ChestRewardConfig> gadgetList;
    public int coinCount;
}
