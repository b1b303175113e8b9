/*
 * Shows the end-of-checkpoint results panel: it pauses the game, computes time, accuracy,
 * headshots, earnings and a letter rank from the level stats, and stores a personal best locally
 * and, if signed in, on the online leaderboard. Update then types the values out letter by letter
 * and afterwards shows the leaderboard line. Cleanup unpauses and hides the panel.
 */
using UnityEngine;

public class CheckpointScreenManager : MonoBehaviour
{
    public static CheckpointScreenManager Instance;
    public GameObject Container;
    public UILabel TimeLabel;
    public UILabel AccuracyLabel;
    public UILabel HeadshotsLabel;
    public UILabel EarningsLabel;
    public UILabel RankLabel;
    public UILabel LeaderboardRankLabel;
    /// <summary>
    /// Seconds per revealed character; at 0.5 the reveal stops after about 7.75 s, when the count
    /// passes 15.
    /// </summary>
    public float TimePerLetter = 0.5f;

    /// <summary>
    /// The large start value puts the letter reveal past its end until ShowCheckpointScreen sets it
    /// to 0.
    /// </summary>
    private float TimeSinceRefresh = 999f;
    private string FormattedTimeString;
    private string FormattedAccuracyString;
    private string FormattedHeadshotsString;
    private string FormattedEarningsString;
    private string FormattedRankString;
    private bool HasLeaderboardPosBeenDisplayed = false;
    private bool IsPersonalBest = false;

    public int LastLeaderboardPos
    {
        get;
        set;
    }

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    /// <summary>
    /// Builds the full strings up front and clears the labels to their captions; Update then
    /// reveals the strings over time.
    /// </summary>
    public void ShowCheckpointScreen()
    {
        LevelUIManager.Instance.HideMoveUpMessage();

        // Pausing here means Cleanup is needed to resume play.
        GameManager.Instance.SetPauseState(true, false);
        Container.SetActive(true);

        TimeSinceRefresh = 0f;
        TimeLabel.text = "Time: ";
        AccuracyLabel.text = "Accuracy: ";
        HeadshotsLabel.text = "Headshots: ";
        EarningsLabel.text = "Earnings: ";
        RankLabel.text = "Rank: ";
        LeaderboardRankLabel.text = string.Empty;

        // Hit ratio as a whole percent; for example, 41 hits from 50 shots gives 82.
        int Accuracy = Mathf.RoundToInt((float)LevelEventManager.Instance.TotalLevelShotsHit / (float)LevelEventManager.Instance.TotalLevelShotsFired * 100f);
        int Headshots = LevelEventManager.Instance.TotalLevelHeadshots;

        FormattedTimeString = LevelUIManager.Instance.TimeToFormattedOutput(LevelEventManager.Instance.TotalLevelTime, ":", true);
        // With no shots fired, the display shows 0% instead of the computed value.
        FormattedAccuracyString = (LevelEventManager.Instance.TotalLevelShotsFired <= 0 ? "0" : Accuracy.ToString()) + "%";
        FormattedHeadshotsString = Headshots.ToString();
        FormattedEarningsString = "$" + LevelEventManager.Instance.TotalLevelEarnings.ToString("N");

        // Rank time score compares the remaining time to a 300 s limit; 48 s left gives 0.16.
        float MaxAllowedCheckpointTime = 300f;
        float CheckpointTimePercent = LevelEventManager.Instance.RemainingLevelTime / MaxAllowedCheckpointTime;

        // Accuracy adds 0 to 5, headshots 0 to 2 and time 0 to 3. For example, 82% accuracy (3), 6
        // headshots (1) and 0.16 of the time left (2) sum to 6, which is rank S.
        int PerformanceBenchmark = 0;
        if (Accuracy >= 100)
        {
            PerformanceBenchmark += 5;
        }
        else if (Accuracy >= 90)
        {
            PerformanceBenchmark += 4;
        }
        else if (Accuracy >= 75)
        {
            PerformanceBenchmark += 3;
        }
        else if (Accuracy >= 60)
        {
            PerformanceBenchmark += 2;
        }
        else if (Accuracy >= 40)
        {
            PerformanceBenchmark += 1;
        }

        if (Headshots >= 10)
        {
            PerformanceBenchmark += 2;
        }
        else if (Headshots >= 5)
        {
            PerformanceBenchmark += 1;
        }

        if (CheckpointTimePercent >= 0.2f)
        {
            PerformanceBenchmark += 3;
        }
        else if (CheckpointTimePercent >= 0.15f)
        {
            PerformanceBenchmark += 2;
        }
        else if (CheckpointTimePercent >= 0.1f)
        {
            PerformanceBenchmark += 1;
        }

        // Any score from 6 up to the maximum of 10 falls to the default and shows S.
        switch (PerformanceBenchmark)
        {
            case 6:
            default:
                FormattedRankString = "S";
                break;

            case 5:
                FormattedRankString = "A";
                break;

            case 4:
                FormattedRankString = "B";
                break;

            case 3:
                FormattedRankString = "C";
                break;

            case 2:
                FormattedRankString = "D";
                break;

            case 1:
                FormattedRankString = "E";
                break;

            case 0:
                FormattedRankString = "F";
                break;
        }

        // Also resets the leaderboard display state, so the rank line starts again for this
        // screen.
        UpdateCheckpointLeaderboard();
        GoogleAnalytics.Instance.LogScreen("Checkpoint " + LevelManager.Instance.ActiveCheckpointSection);
        GoogleAnalytics.Instance.LogEvent("Completions", "Checkpoint " + LevelManager.Instance.ActiveCheckpointSection, string.Empty, 1);
    }

    /// <summary>
    /// Sends the time to the online board for the active checkpoint if signed in, keeps the local
    /// best, and resets the values the leaderboard line in Update depends on.
    /// </summary>
    public void UpdateCheckpointLeaderboard()
    {
        //Save in google play
        if (GPGS_Manager.Instance.IsAuthenticated)
        {
            // The leaderboard is picked by checkpoint section and gets the total time multiplied
            // by 1000 as its score.
            GPGS_Manager.Instance.SetLeaderboardScore(GPGS_Manager.Instance.LeaderboardIds[LevelManager.Instance.ActiveCheckpointSection], LevelEventManager.Instance.TotalLevelTime * 1000);
        }

        //Save locally
        if (LevelEventManager.Instance.TotalLevelTime < SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].BestTime[LevelManager.Instance.ActiveCheckpointSection])
        {
            // Only a strictly lower time replaces the saved best for this save slot and section;
            // an equal time is not a personal best.
            SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].BestTime[LevelManager.Instance.ActiveCheckpointSection] = LevelEventManager.Instance.TotalLevelTime;
            IsPersonalBest = true;
        }
        else
        {
            IsPersonalBest = false;
        }


        // -1 makes Update show "Loading.." until a positive position is written into
        // LastLeaderboardPos.
        LastLeaderboardPos = -1;
        HasLeaderboardPosBeenDisplayed = false;
        TimeSinceRefresh = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        // The panel only updates while a level is loaded.
        if (!LevelManager.Instance.IsInLevel)
        {
            return;
        }

        // Number of characters shown so far. For example, after 2 s at 0.5 s per letter, 4
        // characters show.
        int TotalVisibleLetters = Mathf.RoundToInt(TimeSinceRefresh / TimePerLetter);
        if (TotalVisibleLetters <= 15)
        {
            // Unscaled time keeps the reveal moving regardless of the time scale.
            TimeSinceRefresh += Time.unscaledDeltaTime;
            // A label stops updating once the count passes its string length, so it keeps the full
            // value shown.
            if (FormattedTimeString != null && TotalVisibleLetters <= FormattedTimeString.Length)
            {
                TimeLabel.text = "Time: " + "[c][FF8800]" + FormattedTimeString.Substring(0, TotalVisibleLetters) + "[-][/c]";
            }

            if (FormattedAccuracyString != null && TotalVisibleLetters <= FormattedAccuracyString.Length)
            {
                AccuracyLabel.text = "Accuracy: " + "[c][FF8800]" + FormattedAccuracyString.Substring(0, TotalVisibleLetters) + "[-][/c]";
            }

            if (FormattedHeadshotsString != null && TotalVisibleLetters <= FormattedHeadshotsString.Length)
            {
                HeadshotsLabel.text = "Headshots: " + "[c][FF8800]" + FormattedHeadshotsString.Substring(0, TotalVisibleLetters) + "[-][/c]";
            }

            if (FormattedEarningsString != null && TotalVisibleLetters <= FormattedEarningsString.Length)
            {
                EarningsLabel.text = "Earnings: " + "[c][FF8800]" + FormattedEarningsString.Substring(0, TotalVisibleLetters) + "[-][/c]";
            }

            if (FormattedRankString != null && TotalVisibleLetters <= FormattedRankString.Length)
            {
                RankLabel.text = "Rank: " + "[c][FF8800]" + FormattedRankString.Substring(0, TotalVisibleLetters) + "[-][/c]";
            }

        }
        else if(!HasLeaderboardPosBeenDisplayed)
        {
            // When signed in, the line keeps refreshing each frame until a real position arrives,
            // then it stops.
            if (GPGS_Manager.Instance.IsAuthenticated)
            {
                LeaderboardRankLabel.text = (IsPersonalBest ? "New personal best time!\n" : string.Empty) + "Your best leaderboard rank for this checkpoint: [FFFF00]" + (LastLeaderboardPos > 0 ? AppendOrdinal(LastLeaderboardPos) : "Loading..") + "[-]";
                if(LastLeaderboardPos > 0)
                {
                    HasLeaderboardPosBeenDisplayed = true;
                }
                
            }
            else
            {
                // When signed out, the connect prompt is written once.
                LeaderboardRankLabel.text = (IsPersonalBest ? "New personal best time!\n" : string.Empty) + "Tap here to Connect to Google Play and have your score on the leaderboard!";
                HasLeaderboardPosBeenDisplayed = true;
            }
        }
    }

    /// <summary>
    /// Adds the English ordinal suffix: 21 gives 21st, 102 gives 102nd, and 112 gives 112th because
    /// of the teens rule. Zero and negatives come back without a suffix.
    /// </summary>
    public string AppendOrdinal(int Number)
    {
        if (Number <= 0) return Number.ToString();

        // 11, 12 and 13, checked modulo 100, take "th" before the last-digit rule can give them
        // st, nd or rd.
        switch (Number % 100)
        {
            case 11:
            case 12:
            case 13:
                return Number + "th";
        }

        switch (Number % 10)
        {
            case 1:
                return Number + "st";
            case 2:
                return Number + "nd";
            case 3:
                return Number + "rd";
            default:
                return Number + "th";
        }
    }

    /// <summary>
    /// Undoes the pause set in ShowCheckpointScreen and hides the panel.
    /// </summary>
    public void Cleanup()
    {
        GameManager.Instance.SetPauseState(false, false);
        Container.SetActive(false);
    }
}
