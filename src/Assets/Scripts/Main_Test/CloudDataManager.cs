using UnityEngine;
using System;

/// <summary>
/// Signs the player in to the platform's game service (UnityEngine.Social) for the cloud save, and brings a cloud
/// save into the game. The sign-in service is not there: the player is never signed in, so Login answers false and
/// no cloud save ever reaches the game.
/// </summary>
public static class CloudDataManager
{
	public static bool IsLogin { get; private set; }

	public static bool IsWaitingForLogin { get; private set; }

	/// <summary>
	/// Tries to sign in as the game starts; IsWaitingForLogin holds until the service has answered.
	/// </summary>
	public static void SetupOnGameStart(MonoBehaviour mono, Action<bool> callback)
	{
		IsWaitingForLogin = true;
		Login(result =>
		{
			IsWaitingForLogin = false;
			callback(result);
		});
	}

	public static void Login(Action<bool> callback)
	{
		Social.localUser.Authenticate(success =>
		{
			IsLogin = success;
			Debug.Log("CloudDataManager: " + (success ? "signed in" : "not signed in"));
			callback(success);
		});
	}

	public static void Logout(Action<bool> callback)
	{
		IsLogin = false;
		Debug.Log("CloudDataManager: signed out");
		callback(true);
	}

	/// <summary>
	/// Puts the cloud save brought in by CloudDataSaveable.LoadDataToLocal (if any) into the game data and the
	/// tutorial progress; true if it did, so that the game data is verified again.
	/// </summary>
	public static bool ValidateCloudData(GameData gameData)
	{
		CloudData cloudData = CloudDataSaveable.LoadedCloudData;
		if (cloudData == null)
		{
			return false;
		}
		return cloudData.FlushGameData(gameData);
	}
}
