using UnityEngine;
using CardGame;

public class MainScript : MonoBehaviour {

	/// <summary>
	/// Init runs once, before the first Update; nothing here retries it if it fails.
	/// </summary>
	void Start () {
		// Replace '1' with your numeric app ID ('SwrveSDK.yourAppId')
		// Replace 'your_api_key' with your app's API key ('SwrveSDK.yourAPIKey')
		// Please don't ignore errors - check subsequent log messages in case of failure
		SwrveComponent.Instance.Init(1, "your_api_key", null);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
