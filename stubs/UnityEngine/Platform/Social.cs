// Stand-in for UnityEngine.Social (Unity engine social platform front end). Sign-in is a service that is not
// rebuilt: the local user is never signed in, every request answers "failed" and no score is ever loaded.
// Callbacks are answered at once.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUserStandIn s_LocalUser = new LocalUserStandIn();

        public static ILocalUser localUser { get { return s_LocalUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback?.Invoke(new IScore[0]); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        sealed class LocalUserStandIn : ILocalUser
        {
            public string userName { get { return "Uninitialized"; } }
            public string id { get { return "0"; } }
            public bool isFriend { get { return false; } }
            public bool authenticated { get { return false; } }
            public bool underage { get { return false; } }
            public IUserProfile[] friends { get { return new IUserProfile[0]; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
            public void Authenticate(Action<bool, string> callback) { callback?.Invoke(false, "Not signed in: the sign-in service is not available."); }
            public void LoadFriends(Action<bool> callback) { callback?.Invoke(false); }
        }
    }
}
