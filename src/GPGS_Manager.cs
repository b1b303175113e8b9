using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Singleton facade over PlayGamesPlatform. Every public call checks IsAuthenticated first and
/// returns without effect when it is false, so callers must sign in before using it.
/// </summary>
public class GPGS_Manager : MonoBehaviour
{
    /// <summary>
    /// Set to the first instance that wakes. A later copy does not replace it, but it still
    /// initializes and activates the platform again in its own Awake.
    /// </summary>
    public static GPGS_Manager Instance;
    public bool AuthenticateOnStart = true;
    /// <summary>
    /// This is a local flag, separate from the platform's localUser.authenticated. It only changes
    /// through the login handlers and SignOut, so the two can disagree until one of those runs.
    /// </summary>
    public bool IsAuthenticated { get; set; }
    public bool UseCloudSaving;
    public bool DebugMode;

    public GPGSUserData UserStats = new GPGSUserData();
    /// <summary>
    /// This is an index into LeaderboardIds, not a leaderboard id string. SelectRandomLeaderboardId
    /// keeps it between 0 and Count - 1.
    /// </summary>
    public int ActiveLeaderboardId { get; set; }
    public List<ScoreboardHandler> Scoreboards = new List<ScoreboardHandler>();
    public List<string> LeaderboardIds = new List<string>();

    public List<UISprite> GooglePlayConnectButtons = new List<UISprite>();

    //Callback Events
    public event Action OnLoginSuccess = delegate
    {
        if (Instance.DebugMode) { Debug.Log("Successfully logged into GPGS"); }
        // The flag has to be set before UpdateUserStats and the button refresh, because both of
        // them read it.
        Instance.IsAuthenticated = true;
        Instance.UpdateUserStats();
        Instance.OnAuthenticationStateChanged();
        // This assumes CheckpointScreenManager.Instance already exists when login succeeds. If the
        // login completes before that manager wakes, this line throws. Only a sign-in made while
        // the checkpoint screen shows sends that checkpoint's time.
        if (CheckpointScreenManager.Instance.Container.activeInHierarchy)
        {
            CheckpointScreenManager.Instance.UpdateCheckpointLeaderboard();
        }
    };
    public event Action OnLoginFailed = delegate
    {
        if (Instance.DebugMode) { Debug.Log("Failed to login to GPGS"); }
        Instance.IsAuthenticated = false;
        Instance.OnAuthenticationStateChanged();
    };
    public event Action<string> OnAchievementUnlocked = delegate (string AchievementID)
    {
        if (Instance.DebugMode) { Debug.Log("Achievement unlocked!"); }
    };
    public event Action<LeaderboardScoreData> OnLeaderboardDataReady = delegate (LeaderboardScoreData Data)
    {
        if(Instance.DebugMode) { Debug.Log("Leaderboard ready!"); }
    };
    public event Action<ILeaderboard> OnLeaderboardInfoDataReady = delegate (ILeaderboard Data)
    {
        if (Instance.DebugMode) { Debug.Log("Leaderboard info ready!"); }
        // Stores the local user's rank from the last leaderboard load. GetLeaderboardInfoData
        // forwards the board even when that load failed; a failed load, or a board without the
        // user's score, has no localUserScore and stores nothing.
        if (Data.localUserScore != null)
        {
            CheckpointScreenManager.Instance.LastLeaderboardPos = Data.localUserScore.rank;
        }
    };
    public event Action<SelectUIStatus, ISavedGameMetadata> OnSavedGameSelected = delegate (SelectUIStatus Status, ISavedGameMetadata Game)
    {
        if (Status == SelectUIStatus.SavedGameSelected) { }
    };
    public event Action<SavedGameRequestStatus, ISavedGameMetadata> OnSavedGameOpened = delegate (SavedGameRequestStatus Status, ISavedGameMetadata Game)
    {
        if (Status == SavedGameRequestStatus.Success) { }
    };
    public event Action<SavedGameRequestStatus, ISavedGameMetadata> OnSaveGameWritten = delegate (SavedGameRequestStatus Status, ISavedGameMetadata Game)
    {
        if (Status == SavedGameRequestStatus.Success) { }
    };
    public event Action<SavedGameRequestStatus, byte[]> OnSavedGameDataRead = delegate (SavedGameRequestStatus Status, byte[] Data)
    {
        if (Status == SavedGameRequestStatus.Success) { }
    };
    public event Action<IUserProfile[]> OnUserDataReady = delegate (IUserProfile[] Users)
    {
        if (Instance.DebugMode) { Debug.Log("User data ready!"); }
    };

    public void OnAuthenticationStateChanged()
    {
        foreach(UISprite sprite in GooglePlayConnectButtons)
        {
            // Connect buttons are dimmed to 0.38 alpha while signed in, and shown at full alpha
            // while signed out.
            sprite.alpha = IsAuthenticated ? 0.38f : 1f;
        }
    }

    void Awake()
    {
        // Only the first instance claims Instance. The platform configuration below still runs for
        // every copy.
        if(Instance == null)
        {
            Instance = this;
        }

        PlayGamesClientConfiguration config;
        // Saved games must be enabled in the configuration before InitializeInstance, or the
        // SavedGame client cannot be used later. UseCloudSaving is read here, so changing it after
        // Awake has no effect.
        if (UseCloudSaving)
        {
            config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        }
        else
        {
            config = new PlayGamesClientConfiguration.Builder().Build();
        }

        // The order matters: the configuration is set, then logging, then Activate. This installs
        // Play Games as Social.Active before Start tries to authenticate.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = DebugMode;
        PlayGamesPlatform.Activate();
    }

    // Use this for initialization
    void Start () {
		// Start runs after every Awake, so the platform is already activated when the silent
		// sign-in begins.
		if(AuthenticateOnStart)
        {
            SilentAuthenticate();
        }
	}

    /// <summary>
    /// Set the leaderboard that we are currently working with to the new ID
    /// </summary>
    /// <param name="Id"></param>
    public void SelectLeaderboardId(int Id)
    {
        ActiveLeaderboardId = Id;

        // Every registered scoreboard is refreshed so they all follow the new active index.
        for (int i = 0; i < Scoreboards.Count; i++)
        {
            Scoreboards[i].UpdateLeaderboard();
        }
    }

    /// <summary>
    /// Set the leaderboard that we are currently working with to the new ID, using a random number
    /// </summary>
    public void SelectRandomLeaderboardId()
    {
        // Range with int arguments excludes the maximum, so 3 ids give an index of 0, 1 or 2. If
        // the list is empty, the index is 0, which is out of range for LeaderboardIds.
        ActiveLeaderboardId = UnityEngine.Random.Range(0, LeaderboardIds.Count);

        for (int i = 0; i < Scoreboards.Count; i++)
        {
            Scoreboards[i].UpdateLeaderboard();
        }
    }

    /// <summary>
    /// Tries to silently authenticate the local user without showing any popups
    /// </summary>
    public void SilentAuthenticate()
    {
        // Authenticate is only called when the platform user is not signed in.
        if(PlayGamesPlatform.Instance.localUser == null || !PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // The trailing true requests silent mode, so no sign-in UI is shown. A failure only
            // raises OnLoginFailed and shows no message.
            PlayGamesPlatform.Instance.Authenticate((bool Success) =>
            {
                if (Success)
                    OnLoginSuccess();
                else
                    OnLoginFailed();
            }, true);
        }
        else if(!IsAuthenticated)
        {
            OnLoginSuccess();
        }
    }

    /// <summary>
    /// Tries to authenticate the local user using log-in dialogues if needed
    /// </summary>
    public void Authenticate()
    {
        if (PlayGamesPlatform.Instance.localUser == null || !PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Interactive sign-in may show the platform dialogs. A failure here also shows a popup
            // to the user.
            PlayGamesPlatform.Instance.Authenticate((bool Success) =>
            {
                if (Success)
                    OnLoginSuccess();
                else
                {
                    OnLoginFailed();

                    MessagePopupManager.Instance.ShowMessage("Connection failed!",
                        "Failed to authenticate with Google! Make sure you have a working internet connection and try again!");
                }
            });
        }
        else if(!IsAuthenticated)
        {
            OnLoginSuccess();
        }
    }

    /// <summary>
    /// Signs out the local user from Google
    /// </summary>
    public void SignOut()
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before logging out!"); }
            return;
        }

        PlayGamesPlatform.Instance.SignOut();
        IsAuthenticated = false;
        OnAuthenticationStateChanged();
    }

    /// <summary>
    /// Update our local user stat object to reflect our Google Play Games user stats
    /// </summary>
    public void UpdateUserStats()
    {
        if (DebugMode) { Debug.Log("Updating user stats.."); }

        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before updating user stats!"); }
            return;
        }

        // The cast assumes the active platform is Play Games, which is true once Awake has called
        // Activate.
        PlayGamesLocalUser localUser = (PlayGamesLocalUser)PlayGamesPlatform.Instance.localUser;
        localUser.GetStats((CommonStatusCodes rc, PlayerStats stats) =>
        {
            // Negative codes (for example cached success) are also accepted alongside Success.
            // Stats marked invalid are ignored, so UserStats keeps its previous values.
            if (rc <= CommonStatusCodes.Success && stats.Valid == true)
            {
                UserStats.AvgSessionLength = stats.AvgSessonLength;
                UserStats.ChurnProbability = stats.ChurnProbability;
                UserStats.DaysSinceLastPlayed = stats.DaysSinceLastPlayed;
                UserStats.HighSpenderProbability = stats.HighSpenderProbability;
                UserStats.NumberOfPurchases = stats.NumberOfPurchases;
                UserStats.NumberOfSessions = stats.NumberOfSessions;
                UserStats.SessPercentile = stats.SessPercentile;
                UserStats.SpendPercentile = stats.SpendPercentile;
                UserStats.SpendProbability = stats.SpendProbability;
                UserStats.TotalSpendNext28Days = stats.TotalSpendNext28Days;
            }
        });

        // This refresh runs right away, without waiting for GetStats, so scoreboards may update
        // before the stats arrive.
        for (int i = 0; i < Scoreboards.Count; i++)
        {
            Scoreboards[i].UpdateLeaderboard();
        }
    }

    /// <summary>
    /// Returns the local players username
    /// </summary>
    /// <returns></returns>
    public string GetPlayerName()
    {
        return (IsAuthenticated) ? PlayGamesPlatform.Instance.GetUserDisplayName() : string.Empty;
    }

    /// <summary>
    /// Returns the local players email-address
    /// </summary>
    /// <returns></returns>
    public string GetPlayerEmail()
    {
        return (IsAuthenticated) ? PlayGamesPlatform.Instance.GetUserEmail() : string.Empty;
    }

    /// <summary>
    /// Returns the local players user ID
    /// </summary>
    /// <returns></returns>
    public string GetPlayerID()
    {
        return (IsAuthenticated) ? PlayGamesPlatform.Instance.GetUserId() : string.Empty;
    }

    /// <summary>
    /// Returns the local players avatar image
    /// </summary>
    /// <returns></returns>
    public string GetPlayerIcon()
    {
        return (IsAuthenticated) ? PlayGamesPlatform.Instance.GetUserImageUrl() : string.Empty;
    }

    /// <summary>
    /// Get the unlocked state and progress of an achievement on Google Play Games
    /// </summary>
    /// <param name="AchievementID"></param>
    /// <returns></returns>
    public Achievement GetAchievement(string AchievementID)
    {
        // Returns null when signed out, so callers must check the result before using it.
        return (IsAuthenticated) ? PlayGamesPlatform.Instance.GetAchievement(AchievementID) : null;
    }

    /// <summary>
    /// Update the progress made towards tille unlocking an achievement on GPGS
    /// </summary>
    /// <param name="AchievementID"></param>
    /// <param name="ProgressPercent"></param>
    public void SetAchievementProgress(string AchievementID, float ProgressPercent)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before achievement progress can be set!"); }
            return;
        }

        PlayGamesPlatform.Instance.ReportProgress(AchievementID, ProgressPercent, (bool Success) =>
        {
            // OnAchievementUnlocked fires only for a successful report of 100 or more. Partial
            // progress reports fire nothing.
            if (ProgressPercent >= 100f && Success)
                OnAchievementUnlocked(AchievementID);
        });
    }

    /// <summary>
    /// Unhides a given achievement, which means it will always show on the list
    /// </summary>
    /// <param name="AchievementID"></param>
    public void UnHideAchievement(string AchievementID)
    {
        // A progress of 0 reveals a hidden achievement without advancing it.
        SetAchievementProgress(AchievementID, 0);
    }

    /// <summary>
    /// Increases an achievements level for GPGS
    /// </summary>
    /// <param name="AchievementID"></param>
    /// <param name="LevelsToIncrease"></param>
    public void IncreaseAchievementLevel(string AchievementID, int LevelsToIncrease)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before achievement level can be set!"); }
            return;
        }
        
        // The result of the increment is discarded, and no event is raised for this call.
        PlayGamesPlatform.Instance.IncrementAchievement(AchievementID, LevelsToIncrease, (bool Success) => { });
    }

    /// <summary>
    /// Submit a player score to a Google Play Games leaderboard
    /// </summary>
    /// <param name="LeaderboardID"></param>
    /// <param name="Score"></param>
    public void SetLeaderboardScore(string LeaderboardID, float Score)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before scores can be submitted!"); }
            return;
        }

        // The cast to long truncates toward zero, so 99.9 is submitted as 99. Fractional scores
        // are lost.
        PlayGamesPlatform.Instance.ReportScore((long)Score, LeaderboardID, (bool Success) =>
        {
            if (Success)
            {
                if (DebugMode) { Debug.Log("Score submitted successfully!"); }
                // After a successful submit, the board is reloaded to refresh the stored rank
                // through OnLeaderboardInfoDataReady.
                GetLeaderboardInfoData(LeaderboardID);
                
            }
            else
            {
                if (DebugMode) { Debug.Log("Score failed to submit!"); }

            }
        });
    }

    /// <summary>
    /// Displays the active Google Play Games leaderboard, using the ID currently selected
    /// </summary>
    public void ShowLeaderboard()
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before the leaderboard UI can be shown!"); }
            return;
        }

        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    /// <summary>
    /// Displays the a Google Play Games leaderboard using the given ID
    /// </summary>
    public void ShowLeaderboard(string LeaderboardID)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before the leaderboard UI can be shown!"); }
            return;
        }

        PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardID);
    }

    /// <summary>
    /// Get our currently user's scores and score placement from a Google Play Games leaderboard
    /// </summary>
    /// <param name="LeaderboardID"></param>
    /// <param name="OrderByType"></param>
    /// <param name="Rows"></param>
    /// <param name="GroupToShow"></param>
    /// <param name="TimeSpan"></param>
    public void GetLeaderboardData(string LeaderboardID, LeaderboardStart OrderByType,
         int Rows, LeaderboardCollection GroupToShow, LeaderboardTimeSpan TimeSpan)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before leaderboard data can be read!"); }
            return;
        }

        PlayGamesPlatform.Instance.LoadScores(LeaderboardID, OrderByType, Rows, GroupToShow, TimeSpan, (LeaderboardScoreData Data) =>
        {
            OnLeaderboardDataReady(Data);
        });
    }

    /// <summary>
    /// Continue to get 'Rows' amount of scores from the Google Play Games leaderboard
    /// </summary>
    /// <param name="PageToken"></param>
    /// <param name="Rows"></param>
    public void GetLeaderboardData(ScorePageToken PageToken, int Rows)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before leaderboard data can be read!"); }
            return;
        }

        PlayGamesPlatform.Instance.LoadMoreScores(PageToken, Rows, (LeaderboardScoreData Data) =>
        {
            OnLeaderboardDataReady(Data);
        });
    }

    /// <summary>
    /// A more low-level way to pull Google Play Games leaderboard data instead of using the normal Google Play Games callbacks
    /// </summary>
    /// <param name="LeaderboardID"></param>
    public void GetLeaderboardInfoData(string LeaderboardID)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before leaderboard info data can be read!"); }
            return;
        }

        ILeaderboard Leaderboard = PlayGamesPlatform.Instance.CreateLeaderboard();
        Leaderboard.id = LeaderboardID;
        // The success flag is ignored, and the board is passed on whatever the outcome. Handlers
        // must cope with empty scores or a missing localUserScore.
        Leaderboard.LoadScores((bool WasSuccessful) =>
        {
            OnLeaderboardInfoDataReady(Leaderboard);
        });
    }

    /// <summary>
    /// Get everyone's names from a list of user ID's
    /// </summary>
    /// <param name="UserIDs"></param>
    public void GetUserInfo(List<string> UserIDs)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before user info can be read!"); }
            return;
        }

        // Raises the event immediately with an empty array when the list is empty, so listeners
        // always get a reply without a service call.
        if (UserIDs.Count > 0)
        {
            PlayGamesPlatform.Instance.LoadUsers(UserIDs.ToArray(), (IUserProfile[] Users) =>
            {
                OnUserDataReady(Users);
            });
        }
        else
        {
            if(DebugMode) { Debug.Log("GetUserInfo was given a count of 0 UserIDs.. (empty leaderboard?)"); }
            OnUserDataReady(new IUserProfile[0]);
        }
    }
    
    /// <summary>
    /// Open a simple cloud-saving UI that allows the user to manage their Google cloud-saves
    /// </summary>
    /// <param name="Title"></param>
    /// <param name="MaxSaveFiles"></param>
    /// <param name="AllowCreateNew"></param>
    /// <param name="AllowDelete"></param>
    public void CloudSaveGame(string Title = "Select saved game", int MaxSaveFiles = 5, bool AllowCreateNew = true, bool AllowDelete = true)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before saving to the cloud!"); }
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // The uint cast turns a negative MaxSaveFiles into a very large value. The result is
        // delivered only through OnSavedGameSelected.
        savedGameClient.ShowSelectSavedGameUI(Title, (uint)MaxSaveFiles, AllowCreateNew, AllowDelete, OnSavedGameSelected);
    }

    /// <summary>
    /// Open a byte array named 'Filename' from Google Cloud Servers if it exists
    /// </summary>
    /// <param name="Filename"></param>
    void CloudOpenSaveData(string Filename)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before reading from the cloud!"); }
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // ReadCacheOrNetwork can return cached data. When copies conflict, the one with the
        // longest playtime wins.
        savedGameClient.OpenWithAutomaticConflictResolution(Filename, DataSource.ReadCacheOrNetwork, 
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
    }

    /// <summary>
    /// Save a byte array to the Google cloud servers using a given metadata instance
    /// </summary>
    /// <param name="Game"></param>
    /// <param name="SavedData"></param>
    void CloudSaveData(ISavedGameMetadata Game, byte[] SavedData, System.TimeSpan TotalPlayTime, Texture2D SaveIcon = null)
    {
        // Unlike the other cloud calls, this one has no IsAuthenticated check. Game must be
        // metadata from a successful open that has not been committed yet.
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        // The description uses local time in the current culture's format.
        builder = builder.WithUpdatedPlayedTime(TotalPlayTime).WithUpdatedDescription("Saved game at " + System.DateTime.Now);
        if (SaveIcon != null)
        {
            byte[] pngData = SaveIcon.EncodeToPNG();
            // The icon is sent as PNG bytes, so the texture must be readable for EncodeToPNG.
            builder = builder.WithUpdatedPngCoverImage(pngData);
        }

        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        savedGameClient.CommitUpdate(Game, updatedMetadata, SavedData, OnSaveGameWritten);
    }

    /// <summary>
    /// Read data attached to the given metadata
    /// </summary>
    /// <param name="Game"></param>
    void LoadGameData(ISavedGameMetadata Game)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before loading from the cloud!"); }
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // Game must come from an open call that succeeded.
        savedGameClient.ReadBinaryData(Game, OnSavedGameDataRead);
    }

    /// <summary>
    /// Delete a single saved game named 'Filename'
    /// </summary>
    /// <param name="Filename"></param>
    void DeleteGameData(string Filename)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before deleting data from the cloud!"); }
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // Deleting takes two steps: the file is opened first, and the resolved metadata is then
        // passed to DeleteSavedGame.
        savedGameClient.OpenWithAutomaticConflictResolution(Filename, DataSource.ReadCacheOrNetwork, 
            ConflictResolutionStrategy.UseLongestPlaytime, DeleteSavedGame);
    }

    /// <summary>
    /// Completes the deletion of a saved game file given a metadata instance. You should only call this method from 'DeleteGameData'
    /// </summary>
    /// <param name="Game"></param>
    private void DeleteSavedGame(SavedGameRequestStatus Status, ISavedGameMetadata Game)
    {
        if (!IsAuthenticated)
        {
            if (DebugMode) { Debug.LogWarning("GPGS needs to be logged in before deleting from the cloud!"); }
            return;
        }

        // Nothing is deleted when the open fails. The failure is not reported anywhere.
        if (Status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.Delete(Game);
        }
    }
}
