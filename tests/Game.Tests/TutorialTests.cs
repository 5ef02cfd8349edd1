using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TheNextStepRunsAsItsTutorialItemAndItsEndIsKeptAcrossARestart()
    {
        // The returned folder holds the saved progress, and the restart below reuses it.
        string folder = GameBoot.Start();
        TutorialManager tutorial = TutorialManager.Instance;
        // Progress brought by a cloud snapshot (P_CloudData): the forced guide, steps 1-8, is done.
        TutorialManager.UpdateFromOuterSource("{\"m_FinishedSteps\":[1,2,3,4,5,6,7,8],\"m_AnalyticsIds\":[]}");
        // With steps 1 to 8 finished, the current step is the first unfinished one, 9.
        Assert.Equal(9, tutorial.CurrentStepId);
        Assert.False(tutorial.IsMountainMissionUnlock());

        // The map is ready (LevelMenu): steps 9 to 15 each run as their TutorialItem and finish at once; 15 leaves
        // the next step to the map.
        GlobalEvents.OnMainMenuReady();
        GameBoot.Frames(1);
        Assert.Equal(15, tutorial.CurrentStepId);
        Assert.Empty(tutorial.GetComponents<TutorialBase>());
        Assert.True(tutorial.IsMountainMissionUnlock());
        Assert.False(tutorial.IsDailyLoginUnlock());

        // Restarting from the same folder shows that step 15's end was saved: the map now resumes
        // at 16.
        GameBoot.Start(folder);
        tutorial = TutorialManager.Instance;
        GlobalEvents.OnMainMenuReady();
        Assert.Equal(16, tutorial.CurrentStepId);
        Assert.NotNull(tutorial.GetComponent<TutorialItem16>());
        Assert.True(tutorial.IsMountainMissionUnlock());
    }
}
