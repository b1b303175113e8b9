// Stand-in for the Unity engine (UnityEngine.SocialPlatforms, UnityEngine.Events): the social interfaces the Play Games stand-in implements.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        string formattedValue { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        string title { get; }
        IScore localUserScore { get; }
        void LoadScores(Action<bool> Callback);
    }
}

namespace UnityEngine.Events
{
    /// The scripts name this namespace; nothing in it is called yet.
    public delegate void UnityAction();
}
