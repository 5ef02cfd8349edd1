/*
 * Checks what completing a tenth level sends to the platform's game service. The test boots the
 * game and marks nine levels completed in the saved game data. It then plays level 100101 from
 * load, through the grapple, to the end trigger. While the player is not signed in, the 10-level
 * achievement and the leaderboard score should only be logged as not sent, and the 20-level
 * achievement should not come up at all.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    [Fact]
    public void TheTenthCompletedLevelUnlocksItsAchievementAndSendsTheCountToTheLeaderboard()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        // These nine levels plus 100101, played below, make ten completed levels. That is why the
        // leaderboard score asserted is 10.
        foreach (string id in new[] { "100102", "100103", "100104", "100105", "100201", "100202", "100203", "100204", "100205" })
        {
            data.m_LevelDataDict[id].m_Status = LevelStatus.Completed;
        }
        // the platform's game service (behind P_Yodo1SDKManager) keeps no record but logs each request it answers
        var log = new List<string>();
        Application.LogCallback record = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += record;
        try
        {
            LevelScene level = LevelScene.Load("100101");
            level.RunStartSequence();
            // Aiming 20 units straight above the player gives the grapple a target. Its attaching
            // starts the climb.
            level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
            GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
            level.Enter(level.EndTrigger);
            // Completion comes after the end trigger's sequence, so frames are run until the
            // status flips (at most 200).
            GameBoot.FramesUntil(() => LevelManager.CurrentLevelData.m_Status == LevelStatus.Completed, 200);

            Assert.Contains("[Yodo1] achievement ACHIEVEMENT_ID_UNLOCK_LEVELS_10 not unlocked (not signed in)", log);
            Assert.DoesNotContain(log, line => line.Contains("ACHIEVEMENT_ID_UNLOCK_LEVELS_20"));
            Assert.Contains("[Yodo1] score 10 to LEADERBOARD_ID_LEVELS_COMPLETED not sent (not signed in)", log);
        }
        finally
        {
            // The log handler is unhooked even when an assert fails, so it does not keep recording
            // into later tests.
            Application.logMessageReceived -= record;
        }
    }
}
