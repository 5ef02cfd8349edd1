/*
 * Reports endless-mode best heights to the platform leaderboard through Unity's Social API and
 * writes the results to the log. Awake keeps a single instance and picks the leaderboard id for
 * the platform; Start subscribes to game-data initialisation and to the beat-previous-best event,
 * and OnDestroy removes both. When a new best height arrives, the score is reported, then the
 * board's scores and the user's friend list are loaded and logged. Score loading only proceeds
 * once the local user is authenticated.
 */
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
	private static LeaderboardManager _instance = null;
	public static LeaderboardManager instance { get { return _instance; } }

	private string m_LeaderBoardId = null; 

	[SerializeField]
	private string m_LeaderBoardIdIOS = "EndlessHeightClimbed";
	[SerializeField]
	private string m_LeaderBoardIdAndroid = "YOUR_ANDROID_LEADERBOARD_ID";
    
    private UnityEngine.SocialPlatforms.IScore[] m_Scores = null;

	void Awake()
	{
		// The first instance is kept; a later duplicate destroys its own game object.
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(this.gameObject);
		}
        
		// Only iPhone players use the iOS id; every other platform, the editor included, uses the
		// Android id.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_LeaderBoardId = m_LeaderBoardIdIOS;
		}
		else
		{
			m_LeaderBoardId = m_LeaderBoardIdAndroid;
			Debug.Log("SOCIAL: Running on android, so initialising google play games platform...");
		}
	}


	void Start ()
	{
		P_GameManager.OnGameDataInitialised += HandleEventGameDataInitialised;
		EndlessModeManager.OnFinishedLevelBeatingPreviousBestHeight += HandleEventBeatPreviousBestHeight;
	}
	
	
	void OnDestroy ()
	{
        P_GameManager.OnGameDataInitialised -= HandleEventGameDataInitialised;
		EndlessModeManager.OnFinishedLevelBeatingPreviousBestHeight -= HandleEventBeatPreviousBestHeight;
	}


	private void ShowExternalLeaderboard()
	{
		if(Social.localUser.authenticated)
		{
            // Platform has built in leaderboard interface so we need to do nothing here
			Debug.Log("SOCIAL: Showing leaderboard UI");
        }
        else
        {
			Debug.LogWarning("SOCIAL: Local user not authenticated. Cannot populate leaderboard. Username: " + Social.localUser.userName);
		}
	}


	private void Login()
	{
    }

	
	// Should be called when network has reported that new score is accepted
	private void ReportNewScore(int newScore)
	{
		// Social.ReportScore takes a long, so the int height is widened; success or failure
		// arrives in the callback.
		long newScore64 = (long) newScore;
		Debug.Log("SOCIAL: Reporting score " + newScore64 + " on leaderboard " + m_LeaderBoardId);

		Social.ReportScore(newScore64, m_LeaderBoardId, (bool success) => {
			if (success)
			{
				Debug.Log("SOCIAL: Reported score successfully");
			}
			else
			{
				Debug.LogWarning("SOCIAL: Failed to report score");
			}
		});
	}
	

	private void PopulateInternalLeaderboard()
	{
		if(Social.localUser.authenticated)
		{
			// Inside this callback m_Scores is the lambda's parameter holding the loaded scores,
			// which hides the field of the same name.
			Social.LoadScores(m_LeaderBoardId, m_Scores => {
				if (m_Scores.Length > 0)
				{
					Debug.Log("SOCIAL: Got " + m_Scores.Length + " scores");
					string leaderBoardString = "Leaderboard:\n";
					foreach (UnityEngine.SocialPlatforms.IScore score in m_Scores)
					{
						// One log line per score: user id, formatted value and date.
						leaderBoardString += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
					}

					Debug.Log("SOCIAL: " + leaderBoardString);
				}
				else
				{
					Debug.LogWarning("SOCIAL: Could not load any scores, length of scorelist was zero.");
				}

			});
		}
	 else
	 {
	   Debug.LogWarning("SOCIAL: Local user not authenticated. Cannot populate leaderboard. Username: " + Social.localUser.userName);
	 }
	}


	private void GetFriendList()
	{
        Social.localUser.LoadFriends( (bool success) => {
            if (success)
            {
                Debug.Log("SOCIAL: Loaded " + Social.localUser.friends.Length + " friends. Now listing them...");
                foreach (UnityEngine.SocialPlatforms.IUserProfile friend in Social.localUser.friends)
                {
                    Debug.Log("SOCIAL: Friend name: " + friend.userName + ", id: " + friend.id + ", isFriend state: " + friend.isFriend);
                }
            }
            else
            {
                Debug.LogWarning("SOCIAL: Loading friends failed");
            }
        });
	}
    
    
    public bool GetLoggedInStatus()
    {
        bool logInStatus = false;
		if(Social.localUser.authenticated)
		{
            logInStatus = true;
		}

		return logInStatus;
    }


	private void HandleEventGameDataInitialised ()
	{
		Login();
	}


	private void HandleEventShowLeaderboard ()
	{
		ShowExternalLeaderboard();
	}


	/// <summary>
	/// Each call starts its own request and returns without waiting for callbacks, so the loaded
	/// scores may not yet include the score just reported.
	/// </summary>
	private void HandleEventBeatPreviousBestHeight (int bestHeightClimbed)
	{
		ReportNewScore(bestHeightClimbed);
        PopulateInternalLeaderboard();
        GetFriendList();
	}

}
