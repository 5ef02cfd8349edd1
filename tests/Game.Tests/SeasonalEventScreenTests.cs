/*
 * Runs the spring event through a stubbed remote configuration, opens its screen from the map icon
 * and claims step rewards by clicking the step buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SeasonalEventScreenTests
{
    /// <summary>
    /// Sends the click straight to the button; Unity's Button ignores it unless the button is
    /// active and interactable, so a locked step pays nothing.
    /// </summary>
    static void Click(Button button)
    {
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    [Fact]
    public void TheEventScreenShowsTheStepsReachedAndPaysTheirRewardsInOrder()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        EventConfigItem spring = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
        // the remote configuration runs the event now, with steps at 10, 30, 60, 100 and 150 event items
        var remote = new Dictionary<string, object>
        {
            { spring.m_prefix + "_switch", true },
            { spring.m_prefix + "_start", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss") },
            { spring.m_prefix + "_end", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") },
            { spring.m_prefix + "_config", "step,10,30,60,100,150" },
        };
        LiveOpsManager.RemoteParameters = key => remote.TryGetValue(key, out object value) ? value : null;
        LiveOpsManager.Setup(P_GameManager.instance);
        // 35 items reach the steps at 10 and 30 but not the one at 60.
        spring.SetDataValue(EventConfigItem.SpringEvent_Collect, 35);

        // the map's event icon (LevelMenu), then the event screen
        UIEvent icon = UIRoot.CurrentSceneMenu.CreateInstance<UIEvent>();
        GameBoot.Frames(1);
        Assert.Equal("35", icon.transform.Find("Counter/Text_Counter").GetComponent<Text>().text);
        icon.ButtonOpenEvent();
        Transform steps = UIRoot.FindInChild<UISpringEvent>().transform.Find("Steps");
        Button step1 = steps.GetChild(0).GetComponent<Button>();
        Button step2 = steps.GetChild(1).GetComponent<Button>();
        Button step3 = steps.GetChild(2).GetComponent<Button>();
        Assert.True(step1.interactable);
        Assert.False(step2.interactable);

        // Step 2 is reached but not yet claimable, since step 1 must be paid first.
        Click(step2);
        Assert.Equal(0, data.m_NumCredits);
        Click(step1);
        Assert.Equal(50, data.m_NumCredits);
        Assert.False(step1.interactable);
        Assert.True(step2.interactable);
        Click(step2);
        // Step 2 adds 100 on top of step 1's 50.
        Assert.Equal(150, data.m_NumCredits);
        Assert.False(step3.interactable);
        // The reward counter records how many steps have been paid.
        Assert.Equal(2, spring.GetDataValue<int>(EventConfigItem.SpringEvent_Reward));
    }
}
