using UnityEngine;

// The "about us / contact us" page opened from the settings menu; what it shows is all in its prefab.
public class UIAboutUsScreen : UIGroupSubMenu
{
}
