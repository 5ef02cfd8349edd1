/*
 * Shared font sizes for menu text, plus a helper that applies one to a component's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFontSizeConsts {
  public const int FS_SHOP_ITEM_TITLE = 37;
  public const int FS_SHOP_ITEM_DESCRIPTION = 32;
  public const int FS_MAIN_MENU_MISSION_ITEM = 32;
  public const int FS_MAIN_MENU_MOUNTAIN_UNLOCK = 32;
  public const int FS_DIALOG_CONTENT = 32;
  public const int FS_DAILY_BANNER_CONTENT_STEP1 = 42;
  public const int FS_DAILY_BANNER_CONTENT_STEP2 = 36;

  /// <summary>
  /// Returns false and changes nothing when the component has no Text; returns true after setting
  /// the size.
  /// </summary>
  public static bool SetFontSize(Component component, int fontSize) {
    Text txt = component.GetComponent<Text>();
    if (txt != null) {
      txt.fontSize = fontSize;
      return true;
    }
    return false;
  }
}
