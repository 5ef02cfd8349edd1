/*
 * A credits submenu that adds no members to UIGroupSubMenu.
 */
using UnityEngine;

public class UICreditsScreen : UIGroupSubMenu
{
}
