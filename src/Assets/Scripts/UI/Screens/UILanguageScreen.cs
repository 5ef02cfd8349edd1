/*
 * Applies the chosen language code, then raises the global menu-close event.
 */
using UnityEngine;
public class UILanguageScreen : UIGroupSubMenu
{
    public void ButtonChangeLanguage(string languageCode)
    {
        P_GameManager.instance.SetLanguage(languageCode);

        GlobalEvents.OnMenuClose();
    }
}
