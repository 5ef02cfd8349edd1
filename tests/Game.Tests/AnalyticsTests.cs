/*
 * Follows one completed level through the analytics services by capturing every log line the game
 * writes. Level 100101 is loaded and started. When the grapple attaches, the Yodo1 mission begin
 * must already be logged. Entering the end trigger and waiting for completion must then produce
 * the Yodo1 and Unity Analytics CompletedLevelNormal events and three Swrve events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void ACompletedLevelReachesSwrveYodo1AndUnityAnalyticsWithItsPayload()
    {
        GameBoot.Start();
        // the analytics services' stand-ins keep no record but log each event they take
        var log = new List<string>();
        Application.LogCallback record = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += record;
        try
        {
            LevelScene level = LevelScene.Load("100101");
            level.RunStartSequence();
            level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
            GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
            // The mission id here is "1-1", while the Yodo1 and Unity payloads below carry the
            // level id 100101.
            Assert.Contains("[Yodo1] mission begin 1-1", log);

            level.Enter(level.EndTrigger);
            GameBoot.FramesUntil(() => LevelManager.CurrentLevelData.m_Status == LevelStatus.Completed, 200);

            // These two lines are matched by their start and one field only, so the other payload
            // fields may vary. The Swrve lines below must match exactly.
            Assert.Contains(log, line => line.StartsWith("[Yodo1] event CompletedLevelNormal ") && line.Contains(" LevelName=100101"));
            Assert.Contains(log, line => line.StartsWith("Analytics.CustomEvent CompletedLevelNormal {") && line.Contains("LevelName: 100101"));
            Assert.Contains("[Swrve] event level_complete_withtime {level=1-1, time=within20}", log);
            Assert.Contains("[Swrve] event level_complete {level=1-1}", log);
            Assert.Contains("[Swrve] event first_complete_level {level=1-1}", log);
        }
        finally
        {
            // The handler is removed in all cases, so later tests do not add to this list.
            Application.logMessageReceived -= record;
        }
    }
}
