using UnityEngine;

// The in-level HUD: the root of the heads-up display of a level (the "HUD" node of the level's scene menu), shown
// and hidden as a whole. The level's own UI that belongs on the HUD, such as the radar's arrow (UIGadgetRadar), is
// placed under it.
public class Hud : UIGroup
{
}
