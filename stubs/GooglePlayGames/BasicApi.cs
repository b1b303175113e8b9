// Stand-in for Google Play Games services (sign-in, leaderboards, achievements, saved games), kept in a file of its own: configuration, result and saved-game types.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    /// Saved games are always on in the stand-in, so the configuration holds nothing.
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Returns the builder and records nothing, unlike Google Play Games, where saved games
            /// stay off unless this is called; here the saved-game client works either way.
            /// </summary>
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    /// Below or at Success means success.
    public enum CommonStatusCodes { Success = 0, SignInRequired = 4 }

    public class PlayerStats
    {
        public bool Valid;
        public float AvgSessonLength;
        public float ChurnProbability;
        public int DaysSinceLastPlayed;
        public float HighSpenderProbability;
        public int NumberOfPurchases;
        public int NumberOfSessions;
        public float SessPercentile;
        public float SpendPercentile;
        public float SpendProbability;
        public float TotalSpendNext28Days;
    }

    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardCollection { Public = 1, Social = 2 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    /// A page of ranked rows; NextPageToken is null on the last page.
    public class LeaderboardScoreData
    {
        /// <summary>
        /// Only the rows and the next-page token are kept here; the library's class also carries
        /// the board's title, status, approximate count, the player's own score and a previous-page
        /// token.
        /// </summary>
        public UnityEngine.SocialPlatforms.IScore[] Scores;
        public ScorePageToken NextPageToken;
    }

    /// Where the next page of a board starts.
    public class ScorePageToken
    {
        internal readonly string LeaderboardID;
        internal readonly LeaderboardCollection Collection;
        internal readonly LeaderboardTimeSpan Span;
        internal readonly int First;

        internal ScorePageToken(string InLeaderboardID, LeaderboardCollection InCollection, LeaderboardTimeSpan InSpan, int InFirst)
        {
            LeaderboardID = InLeaderboardID;
            Collection = InCollection;
            Span = InSpan;
            First = InFirst;
        }
    }

    public class Achievement
    {
        public string Id;
        public bool IsRevealed;
        public bool IsUnlocked;
        public int CurrentSteps;
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }
    public enum SavedGameRequestStatus { Success = 1, BadInputError = -4 }
    public enum DataSource { ReadCacheOrNetwork = 1 }
    public enum ConflictResolutionStrategy { UseLongestPlaytime = 1 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public class SavedGameMetadata : ISavedGameMetadata
    {
        [JsonInclude] public string Filename { get; internal set; }
        [JsonInclude] public string Description { get; internal set; }
        [JsonInclude] public TimeSpan TotalTimePlayed { get; internal set; }
        [JsonInclude] public byte[] CoverImage { get; internal set; }
        /// Open from OpenWithAutomaticConflictResolution until committed.
        public bool IsOpen { get; internal set; }
        [JsonInclude] internal byte[] Data = new byte[0];
    }

    public class SavedGameMetadataUpdate
    {
        internal string Description;
        internal TimeSpan? PlayedTime;
        internal byte[] PngCoverImage;

        public class Builder
        {
            readonly SavedGameMetadataUpdate Update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedPlayedTime(TimeSpan PlayedTime) { Update.PlayedTime = PlayedTime; return this; }
            public Builder WithUpdatedDescription(string Description) { Update.Description = Description; return this; }
            public Builder WithUpdatedPngCoverImage(byte[] PngData) { Update.PngCoverImage = PngData; return this; }
            public SavedGameMetadataUpdate Build() { return Update; }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string Title, uint MaxDisplayedSavedGames, bool ShowCreateSaveUI, bool ShowDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> Callback);
        void OpenWithAutomaticConflictResolution(string Filename, DataSource Source, ConflictResolutionStrategy Strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> Callback);
        void CommitUpdate(ISavedGameMetadata Metadata, SavedGameMetadataUpdate Update, byte[] Data, Action<SavedGameRequestStatus, ISavedGameMetadata> Callback);
        void ReadBinaryData(ISavedGameMetadata Metadata, Action<SavedGameRequestStatus, byte[]> Callback);
        void Delete(ISavedGameMetadata Metadata);
    }

    /// Saved games by file name. Only one copy of each exists, so there is never a conflict.
    public class PlayGamesSavedGameClient : ISavedGameClient
    {
        internal static Dictionary<string, SavedGameMetadata> Games { get { return PlayGamesPlatform.Service.Games; } }

        /// Prints the list the screen would show; the player closes it.
        public void ShowSelectSavedGameUI(string Title, uint MaxDisplayedSavedGames, bool ShowCreateSaveUI, bool ShowDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> Callback)
        {
            Debug.Log("[Google Play] " + Title + ": " + (Games.Count == 0 ? "no saved games" : string.Join(", ", Games.Keys)));
            // Google Play Games shows a screen where a saved game can be picked or created; this
            // stub ignores the size and the create and delete flags and always answers
            // UserClosedUI with null metadata, so no game is ever selected.
            PlayGamesPlatform.Answer(() => Callback(SelectUIStatus.UserClosedUI, null));
        }

        /// Opens the saved game, making an empty one if there is none by that name.
        public void OpenWithAutomaticConflictResolution(string Filename, DataSource Source, ConflictResolutionStrategy Strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> Callback)
        {
            if(!Games.ContainsKey(Filename))
                Games[Filename] = new SavedGameMetadata { Filename = Filename };
            Games[Filename].IsOpen = true;
            PlayGamesPlatform.Save();
            SavedGameMetadata Game = Games[Filename];
            PlayGamesPlatform.Answer(() => Callback(SavedGameRequestStatus.Success, Game));
        }

        public void CommitUpdate(ISavedGameMetadata Metadata, SavedGameMetadataUpdate Update, byte[] Data, Action<SavedGameRequestStatus, ISavedGameMetadata> Callback)
        {
            SavedGameMetadata Game = Metadata as SavedGameMetadata;
            if(Game == null || !Game.IsOpen)
            {
                PlayGamesPlatform.Answer(() => Callback(SavedGameRequestStatus.BadInputError, Metadata));
                return;
            }
            Game.Data = Data;
            Game.Description = Update.Description ?? Game.Description;
            Game.TotalTimePlayed = Update.PlayedTime ?? Game.TotalTimePlayed;
            Game.CoverImage = Update.PngCoverImage ?? Game.CoverImage;
            Game.IsOpen = false;
            PlayGamesPlatform.Save();
            PlayGamesPlatform.Answer(() => Callback(SavedGameRequestStatus.Success, Game));
        }

        public void ReadBinaryData(ISavedGameMetadata Metadata, Action<SavedGameRequestStatus, byte[]> Callback)
        {
            SavedGameMetadata Game = Metadata as SavedGameMetadata;
            if(Game == null || !Game.IsOpen)
                PlayGamesPlatform.Answer(() => Callback(SavedGameRequestStatus.BadInputError, null));
            else
                PlayGamesPlatform.Answer(() => Callback(SavedGameRequestStatus.Success, Game.Data));
        }

        public void Delete(ISavedGameMetadata Metadata)
        {
            Games.Remove(Metadata.Filename);
            PlayGamesPlatform.Save();
        }
    }
}
