// Stand-in for Google Play Games services (sign-in, leaderboards, achievements, saved games), kept in a file of its own; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// What the device and the service keep (accounts, scores, achievements, saved games).
    class ServiceState
    {
        public string RememberedUser { get; set; }
        public int Sessions { get; set; }
        public Dictionary<string, string> UserNames { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, List<PlayGamesScore>> Reports { get; set; } = new Dictionary<string, List<PlayGamesScore>>();
        public Dictionary<string, Achievement> Achievements { get; set; } = new Dictionary<string, Achievement>();
        public Dictionary<string, SavedGameMetadata> Games { get; set; } = new Dictionary<string, SavedGameMetadata>();
    }

    /// One app session's view of the service. The service's memory outlives sessions and runs: it
    /// is read from its file when first needed and written on each change, until Reset.
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance;
        public static bool DebugLogEnabled;

        static readonly JsonSerializerOptions Format = new JsonSerializerOptions { IncludeFields = true };
        /// The service's file, under the home folder; tests point it into their own folder.
        public static string StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/google-play-games/service.json");
        static ServiceState Stored;

        internal static ServiceState Service
        {
            get { return Stored ?? (Stored = File.Exists(StorePath) ? JsonSerializer.Deserialize<ServiceState>(File.ReadAllText(StorePath), Format) : new ServiceState()); }
        }

        internal static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, JsonSerializer.Serialize(Service, Format));
        }

        /// The service answers over the network: on a later frame of the player loop.
        internal static void Answer(Action Callback)
        {
            UnityPlayer.Later(Callback);
        }

        /// The account this device stays signed in with (null until an interactive sign-in).
        static string RememberedUser { get { return Service.RememberedUser; } set { Service.RememberedUser = value; } }
        static int Sessions { get { return Service.Sessions; } set { Service.Sessions = value; } }
        internal static Dictionary<string, string> UserNames { get { return Service.UserNames; } }
        static Dictionary<string, List<PlayGamesScore>> Reports { get { return Service.Reports; } }
        static Dictionary<string, Achievement> Achievements { get { return Service.Achievements; } }

        readonly PlayGamesLocalUser LocalUser = new PlayGamesLocalUser();
        public ILocalUser localUser { get { return LocalUser; } }
        public ISavedGameClient SavedGame { get; } = new PlayGamesSavedGameClient();

        /// Test entry: forgets every account, score, achievement and saved game.
        public static void Reset()
        {
            Stored = new ServiceState();
            Save();
        }

        /// Test entry: another player's score on a board (kept as ReportScore keeps them).
        public static void AddScore(string UserID, string UserName, long Score, string LeaderboardID)
        {
            UserNames[UserID] = UserName;
            AddReport(new PlayGamesScore(LeaderboardID, UserID, Score, DateTime.Now, 0));
        }

        /// A new app session: it reads what the service holds afresh.
        public static void InitializeInstance(PlayGamesClientConfiguration Config)
        {
            Instance = new PlayGamesPlatform();
            Stored = null;
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// Interactive sign-in succeeds as this machine's user; silent sign-in only once that user
        /// has signed in (and not signed out since).
        public void Authenticate(Action<bool> Callback, bool IsSilent = false)
        {
            bool IsSuccess = !IsSilent || RememberedUser != null;
            if(IsSuccess)
            {
                RememberedUser = Environment.UserName;
                UserNames[RememberedUser] = RememberedUser;
                Sessions++;
                LocalUser.SignIn(RememberedUser, RememberedUser);
                Save();
            }
            if(DebugLogEnabled)
                Debug.Log("[Google Play] sign-in " + (IsSilent ? "(silent) " : string.Empty) + (IsSuccess ? "succeeded as " + RememberedUser : "failed: not signed in before"));
            Answer(() => Callback(IsSuccess));
        }

        public void SignOut()
        {
            RememberedUser = null;
            LocalUser.SignIn(null, null);
            Save();
        }

        public string GetUserDisplayName() { return LocalUser.userName ?? string.Empty; }
        public string GetUserId() { return LocalUser.id ?? string.Empty; }
        /// The stand-in knows no e-mail address or avatar.
        public string GetUserEmail() { return string.Empty; }
        public string GetUserImageUrl() { return string.Empty; }

        internal static int SessionCount { get { return Sessions; } }

        public Achievement GetAchievement(string AchievementID)
        {
            return Achievements.TryGetValue(AchievementID, out Achievement Found) ? Found : null;
        }

        Achievement TouchAchievement(string AchievementID)
        {
            if(!Achievements.ContainsKey(AchievementID))
                Achievements[AchievementID] = new Achievement { Id = AchievementID };
            Achievement Found = Achievements[AchievementID];
            Found.IsRevealed = true;
            return Found;
        }

        /// 0 reveals the achievement, 100 or more unlocks it.
        public void ReportProgress(string AchievementID, double Progress, Action<bool> Callback)
        {
            if(LocalUser.authenticated && Progress >= 100.0)
                TouchAchievement(AchievementID).IsUnlocked = true;
            else if(LocalUser.authenticated)
                TouchAchievement(AchievementID);
            Save();
            bool IsSuccess = LocalUser.authenticated;
            Answer(() => Callback(IsSuccess));
        }

        public void IncrementAchievement(string AchievementID, int Steps, Action<bool> Callback)
        {
            if(LocalUser.authenticated)
                TouchAchievement(AchievementID).CurrentSteps += Steps;
            Save();
            bool IsSuccess = LocalUser.authenticated;
            Answer(() => Callback(IsSuccess));
        }

        /// Keeps the signed-in player's score; a board ranks each player's lowest (the boards hold times).
        public void ReportScore(long Score, string LeaderboardID, Action<bool> Callback)
        {
            if(LocalUser.authenticated)
                AddReport(new PlayGamesScore(LeaderboardID, LocalUser.id, Score, DateTime.Now, 0));
            bool IsSuccess = LocalUser.authenticated;
            Answer(() => Callback(IsSuccess));
        }

        static void AddReport(PlayGamesScore Score)
        {
            if(!Reports.ContainsKey(Score.leaderboardID))
                Reports[Score.leaderboardID] = new List<PlayGamesScore>();
            Reports[Score.leaderboardID].Add(Score);
            Save();
        }

        /// Each player's lowest score in the time span, ranked from 1 (ties: the earlier first).
        /// The Social collection is the player's friends; here that is the player alone.
        internal List<PlayGamesScore> Ranked(string LeaderboardID, LeaderboardCollection Collection, LeaderboardTimeSpan Span)
        {
            DateTime From = Span == LeaderboardTimeSpan.Daily ? DateTime.Today : Span == LeaderboardTimeSpan.Weekly ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
            List<PlayGamesScore> All;
            if(!LocalUser.authenticated || !Reports.TryGetValue(LeaderboardID, out All))
                return new List<PlayGamesScore>();
            return All.Where(S => S.date >= From && (Collection == LeaderboardCollection.Public || S.userID == LocalUser.id))
                .GroupBy(S => S.userID).Select(G => G.OrderBy(S => S.value).ThenBy(S => S.date).First())
                .OrderBy(S => S.value).ThenBy(S => S.date)
                .Select((S, i) => new PlayGamesScore(LeaderboardID, S.userID, S.value, S.date, i + 1)).ToList();
        }

        /// Rows from the top, or around the player (from the top when the player has no score).
        public void LoadScores(string LeaderboardID, LeaderboardStart Start, int Rows, LeaderboardCollection Collection, LeaderboardTimeSpan Span, Action<LeaderboardScoreData> Callback)
        {
            List<PlayGamesScore> All = Ranked(LeaderboardID, Collection, Span);
            int Mine = All.FindIndex(S => S.userID == LocalUser.id);
            int First = Start == LeaderboardStart.PlayerCentered && Mine >= 0 ? Math.Max(0, Math.Min(Mine - Rows / 2, All.Count - Rows)) : 0;
            LoadMoreScores(new ScorePageToken(LeaderboardID, Collection, Span, First), Rows, Callback);
        }

        public void LoadMoreScores(ScorePageToken Token, int Rows, Action<LeaderboardScoreData> Callback)
        {
            List<PlayGamesScore> All = Ranked(Token.LeaderboardID, Token.Collection, Token.Span);
            LeaderboardScoreData Data = new LeaderboardScoreData();
            Data.Scores = All.Skip(Token.First).Take(Rows).ToArray();
            if(Token.First + Rows < All.Count)
                Data.NextPageToken = new ScorePageToken(Token.LeaderboardID, Token.Collection, Token.Span, Token.First + Rows);
            Answer(() => Callback(Data));
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(this);
        }

        /// Profiles in the order asked; null for an id the service does not know.
        public void LoadUsers(string[] UserIDs, Action<IUserProfile[]> Callback)
        {
            IUserProfile[] Users = UserIDs.Select(Id => UserNames.ContainsKey(Id) ? new PlayGamesUserProfile(Id, UserNames[Id]) : null).ToArray();
            Answer(() => Callback(Users));
        }

        public void ShowLeaderboardUI()
        {
            if(Reports.Count == 0)
                Debug.Log("[Google Play] Leaderboards: no scores yet");
            foreach(string Board in Reports.Keys.ToArray())
                ShowLeaderboardUI(Board);
        }

        /// Prints the board (all time) as its screen would list it.
        public void ShowLeaderboardUI(string LeaderboardID)
        {
            string Text = "[Google Play] Leaderboard " + LeaderboardID;
            foreach(PlayGamesScore S in Ranked(LeaderboardID, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime))
                Text += "\n  #" + S.rank + " " + UserNames[S.userID] + " " + S.formattedValue;
            Debug.Log(Text);
        }
    }

    public class PlayGamesUserProfile : IUserProfile
    {
        public string id { get; protected set; }
        public string userName { get; protected set; }

        public PlayGamesUserProfile() { }
        public PlayGamesUserProfile(string Id, string UserName) { id = Id; userName = UserName; }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        public bool authenticated { get { return id != null; } }

        internal void SignIn(string Id, string UserName) { id = Id; userName = UserName; }

        /// Stats the stand-in can know: sessions (sign-ins so far) and days since last played.
        public void GetStats(Action<CommonStatusCodes, PlayerStats> Callback)
        {
            if(!authenticated)
            {
                PlayGamesPlatform.Answer(() => Callback(CommonStatusCodes.SignInRequired, new PlayerStats()));
                return;
            }
            PlayerStats Stats = new PlayerStats { Valid = true, NumberOfSessions = PlayGamesPlatform.SessionCount };
            PlayGamesPlatform.Answer(() => Callback(CommonStatusCodes.Success, Stats));
        }
    }

    public class PlayGamesScore : IScore
    {
        public string leaderboardID { get; }
        public string userID { get; }
        public long value { get; }
        public DateTime date { get; }
        public int rank { get; }
        /// The number as the service shows it, with digit separators.
        public string formattedValue { get { return value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture); } }

        public PlayGamesScore(string LeaderboardID, string UserID, long Value, DateTime Date, int Rank)
        {
            leaderboardID = LeaderboardID;
            userID = UserID;
            value = Value;
            date = Date;
            rank = Rank;
        }
    }

    /// A board that LoadScores fills (public, all time); titled with its id.
    public class PlayGamesLeaderboard : ILeaderboard
    {
        readonly PlayGamesPlatform Platform;
        public string id { get; set; }
        public string title { get { return id; } }
        /// The player's row; null while the player has no score on the board.
        public IScore localUserScore { get; private set; }

        internal PlayGamesLeaderboard(PlayGamesPlatform InPlatform) { Platform = InPlatform; }

        public void LoadScores(Action<bool> Callback)
        {
            List<PlayGamesScore> All = Platform.Ranked(id, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime);
            localUserScore = All.Find(S => S.userID == Platform.GetUserId());
            bool IsSuccess = Platform.localUser.authenticated;
            PlayGamesPlatform.Answer(() => Callback(IsSuccess));
        }
    }
}
