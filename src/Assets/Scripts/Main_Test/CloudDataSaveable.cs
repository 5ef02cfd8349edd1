using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The saved game on its way to and from the cloud save (CloudData snapshots). The cloud save is reached only
/// through the sign-in, which the sign-in service stand-in never grants: nothing is ever loaded from the cloud.
/// </summary>
public static class CloudDataSaveable
{
	/// <summary>
	/// Starts with a slash because it is appended straight to Application.persistentDataPath, which
	/// has no trailing separator.
	/// </summary>
	private const string SAVE_FILE_NAME = "/SaveData.dat";

	public static bool IsLoading { get; private set; }

	/// <summary>
	/// The snapshot last brought in from the cloud save, null if none.
	/// </summary>
	internal static CloudData LoadedCloudData { get; private set; }

	/// <summary>
	/// Brings the cloud save of the signed-in player to this device.
	/// </summary>
	public static void LoadDataToLocal()
	{
		// Cleared first, so a load that finds nothing leaves no snapshot from an earlier call.
		LoadedCloudData = null;
		if (!CloudDataManager.IsLogin)
		{
			Debug.Log("CloudDataSaveable: not signed in, no cloud save to load");
			return;
		}
		Debug.Log("CloudDataSaveable: no cloud save found");
	}

	/// <summary>
	/// The game as saved on this device (SaveData.dat), null if it has not been saved yet.
	/// </summary>
	public static GameDataSaveable LoadGameDataSaveable()
	{
		string path = Application.persistentDataPath + SAVE_FILE_NAME;
		if (!File.Exists(path))
		{
			return null;
		}

		BinaryFormatter bf = new BinaryFormatter();
		using (FileStream file = File.Open(path, FileMode.Open))
		{
			try
			{
				// A file holding another type also gives null, through the as cast.
				return bf.Deserialize(file) as GameDataSaveable;
			}
			catch (System.Exception e)
			{
				// A corrupt save is logged and treated as no save.
				Debug.LogWarning("Unable to deserialize save file: " + e.Message);
				return null;
			}
		}
	}

	public static GameDataSaveable CreateGameDataSaveable(GameData gameData)
	{
		GameDataSaveable saveable = new GameDataSaveable();
		saveable.Initialise(gameData);
		return saveable;
	}
}
