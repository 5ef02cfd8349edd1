/*
 * Drives an event through a replaceable remote configuration hook and checks when the event counts
 * as running and which of its data outlasts a restart. RemoteConfigAnswers is called before the
 * event is queried, since each call swaps the hook and reruns LiveOpsManager.Setup.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class SeasonalEventTests
{
    const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    // The remote configuration answers (LiveOpsManager's hook) with these values for the event's keys.
    static void RemoteConfigAnswers(EventConfigItem item, bool on, string start, string end)
    {
        var remote = new Dictionary<string, object>
        {
            { item.m_prefix + "_switch", on },
            { item.m_prefix + "_start", start },
            { item.m_prefix + "_end", end },
            { item.m_prefix + "_config", "step,10,30,60,100,150" },
        };
        // The hook answers the four prefixed keys from the dictionary and null for every other
        // key; Setup then reads them.
        LiveOpsManager.RemoteParameters = key => remote.TryGetValue(key, out object value) ? value : null;
        LiveOpsManager.Setup(P_GameManager.instance);
    }

    [Fact]
    public void ProgressAndStepRewardOfTheRunningEventAreKeptInItsEventData()
    {
        string folder = GameBoot.Start();
        EventConfigItem spring = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
        // Before any remote answer no event is current.
        Assert.Null(Global.EventConfig.GetCurrentEven());
        RemoteConfigAnswers(spring, true, DateTime.Now.AddDays(-1).ToString(DateFormat), DateTime.Now.AddDays(1).ToString(DateFormat));
        Assert.Same(spring, Global.EventConfig.GetCurrentEven());

        // An endless climb brings 12 event items (UILevelEndEndless), then the first step's reward is taken (UISpringEvent).
        EventConfigItem running = Global.EventConfig.GetCurrentEven();
        // Adds to the stored count rather than setting it, as an endless climb does; from a fresh
        // start 0 + 12 = 12.
        running.SetDataValue(EventConfigItem.SpringEvent_Collect, running.GetDataValue<int>(EventConfigItem.SpringEvent_Collect) + 12);
        running.SetDataValue(EventConfigItem.SpringEvent_Reward, 1);
        bool saved = false;
        GlobalEvents.OnGameDataSaved += d => saved = true;
        GameBoot.FramesUntil(() => saved);

        GameBoot.Start(folder);
        spring = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
        Assert.Equal(12, spring.GetDataValue<int>(EventConfigItem.SpringEvent_Collect));
        Assert.Equal(1, spring.GetDataValue<int>(EventConfigItem.SpringEvent_Reward));
        Assert.False(spring.IsFinish);
        // The data comes back, yet GetCurrentEven returns null, so saved data alone does not make
        // the event run.
        Assert.Null(Global.EventConfig.GetCurrentEven());
    }

    [Fact]
    public void AnEventSwitchedOnOutsideItsDatesOrWithUnreadableDatesDoesNotRun()
    {
        GameBoot.Start();
        EventConfigItem spring = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
        // Switched on, but the window ended a day ago, so time is not available.
        RemoteConfigAnswers(spring, true, DateTime.Now.AddDays(-10).ToString(DateFormat), DateTime.Now.AddDays(-1).ToString(DateFormat));
        Assert.Null(Global.EventConfig.GetCurrentEven());
        Assert.False(spring.TimeAwailable());

        // A start date that does not parse leaves the switch reading false.
        RemoteConfigAnswers(spring, true, "soon", DateTime.Now.AddDays(1).ToString(DateFormat));
        Assert.False(spring.Switch);
        Assert.Null(Global.EventConfig.GetCurrentEven());
    }
}
