/*
 * Starts the DoubleCoin timer and checks that it runs for about its configured duration. LiveOps'
 * cool-down is then set to 0, so a second start completes at once and calls back with the type's
 * name. A reset finally clears the completed state.
 */
using Xunit;

public class TimerTests
{
    [Fact]
    public void StartedTimerRunsForItsDurationAndCallsBackWhenCompleted()
    {
        GameBoot.Start();
        P_TimerManager.StartTimer(TimerType.DoubleCoin);
        Assert.True(P_TimerManager.IsTimerRunning(TimerType.DoubleCoin));
        // The range allows up to one second less than the duration for the time that passes
        // between starting and reading.
        Assert.InRange(P_TimerManager.TimerLeftTime(TimerType.DoubleCoin),
            Global.TimerConfig.GetTimerConfig(TimerType.DoubleCoin).m_duration - 1,
            Global.TimerConfig.GetTimerConfig(TimerType.DoubleCoin).m_duration);

        // LiveOps sets the cool-down of the next start; with none the timer completes at once
        LiveOpsManager.RemoteParameters = key => key == LiveOpsConsts.K_AD_DOUBLE_COIN_CD ? (object)0 : null;
        LiveOpsManager.Instance.UpdateTimer(TimerType.DoubleCoin);
        string completed = null;
        P_TimerManager.StartTimer(TimerType.DoubleCoin, type => completed = type);
        Assert.False(P_TimerManager.IsTimerRunning(TimerType.DoubleCoin));
        Assert.True(P_TimerManager.IsTimerCompleted(TimerType.DoubleCoin));
        // The callback comes on a later frame, even though the timer already reports completed.
        GameBoot.FramesUntil(() => completed != null, 120);
        Assert.Equal("DoubleCoin", completed);

        P_TimerManager.ResetTimer(TimerType.DoubleCoin);
        Assert.False(P_TimerManager.IsTimerCompleted(TimerType.DoubleCoin));
    }
}
