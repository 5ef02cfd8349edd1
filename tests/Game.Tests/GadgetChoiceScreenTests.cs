/*
 * Opens UIChooseGadgetsScreen for level 100206 after marking 100201 completed, then checks the
 * choice made before a level. The zorb ball's count of 2 is shown, the ad button is hidden, and
 * pressing it grants no free gadget. Selecting the Radar with none owned opens the purchase screen
 * without equipping it. Play equips only the selected zorb ball and shows the game start screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GadgetChoiceScreenTests
{
    [Fact]
    public void TheGadgetChosenBeforeALevelIsEquippedAndNoFreeOneIsOfferedWithoutAnAd()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        TutorialManager.Instance.FinishAllStep();
        data.GetLevelData("100201").m_Status = LevelStatus.Completed; // the free gadget is offered from here on
        P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, 2);

        // the start of a level with falling rock (LevelManager.CR_ReadyToStart; there the level is the scene's)
        UIChooseGadgetsScreen screen = UIRoot.ShowSubMenu<UIChooseGadgetsScreen>("100206", false);
        UIGadgetItem[] items = screen.GetComponentsInChildren<UIGadgetItem>();
        UIGadgetItem zorb = items.Single(i => i.UserData.Type == GadgetType.InflatingZorbBall);
        UIGadgetItem radar = items.Single(i => i.UserData.Type == GadgetType.Radar);
        Assert.Equal("2", zorb.transform.Find("Count/Text_Count").GetComponent<Text>().text);
        Assert.False(screen.transform.Find("Button_WatchAD").gameObject.activeSelf);

        // Called directly even though the button is hidden; 30 frames pass before
        // ReadyToGetFreeGadget is read, so a delayed grant would also show up.
        screen.ButtonWatchAD(); // no ad: no free gadget
        GameBoot.Frames(30);
        Assert.False(P_GadgetManager.Instance.ReadyToGetFreeGadget);
        radar.ButtonSelect(); // none left: the purchase screen instead
        Assert.False(radar.UserData.Equiped);
        Assert.True(UIRoot.FindInChild<UIGadgetPurchasseScreen>().gameObject.activeSelf);
        zorb.ButtonSelect();
        Assert.True(zorb.transform.Find("Selected").gameObject.activeSelf);

        screen.ButtonPlay();
        Assert.Equal(new[] { GadgetType.InflatingZorbBall }, P_GadgetManager.Instance.GetEquipedGadgetList().Select(g => g.Type));
        Assert.True(UIRoot.FindInChild<UIGameStart>().gameObject.activeSelf);
    }
}
