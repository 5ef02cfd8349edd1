// Stand-in for the interfaces of UnityEngine.SocialPlatforms (Unity engine social platform API) that the game
// reads: the user profiles and leaderboard scores that Social hands out.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
    }

    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
        string userID { get; }
        DateTime date { get; }
        string formattedValue { get; }
        int rank { get; }
        void ReportScore(Action<bool> callback);
    }
}
