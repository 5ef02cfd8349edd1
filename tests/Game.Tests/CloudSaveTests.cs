/*
 * Checks that progress captured in a CloudData snapshot survives a binary serialization round trip
 * and is written into a freshly booted game's data, even though the cloud sign-in returned false.
 * The first boot records a completed level, 250 credits and a finished tutorial. The second boot
 * stands for another device: its tutorial starts unfinished, and FlushGameData copies the snapshot
 * into that game's data.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class CloudSaveTests
{
    [Fact]
    public void ASnapshotOfTheProgressAndTutorialIsBroughtIntoAnotherGameWhileSignInIsRefused()
    {
        GameBoot.Start();
        bool? signedIn = null;
        CloudDataManager.Login(result => signedIn = result); // the settings screen's cloud button
        Assert.False(signedIn);
        Assert.False(CloudDataManager.IsLogin);

        GameData data = P_GameManager.instance.m_GameData;
        data.m_LevelDataDict["100101"].m_Status = LevelStatus.Completed;
        data.m_LastCompletedLevelId = "100101";
        P_EconomyManager.instance.AwardCredits(250);
        TutorialManager.Instance.FinishAllStep();

        CloudData snapshot = CloudData.CreateFromGameData(data);
        Assert.Equal("100101", snapshot.m_lastCompleteLevel);
        // kept in the cloud as the serialized object
        var formatter = new BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, snapshot);
        // Rewinds the stream to its start so Deserialize reads back the object just written.
        stream.Position = 0;
        CloudData fromCloud = (CloudData)formatter.Deserialize(stream);

        GameBoot.Start(); // the game on another device
        GameData other = P_GameManager.instance.m_GameData;
        Assert.False(TutorialManager.Instance.IsForceGuideEnd());

        Assert.True(fromCloud.FlushGameData(other));

        Assert.Equal(250, other.m_NumCredits);
        Assert.Equal(LevelStatus.Completed, other.m_LevelDataDict["100101"].m_Status);
        Assert.Equal("100101", other.m_LastCompletedLevelId);
        Assert.True(TutorialManager.Instance.IsForceGuideEnd());
    }
}
