/*
 * Fills a leaderboard panel from Google Play Games in a fixed sequence: the board's title, the top
 * six scores, the names behind them, then three scores around the player and their names.
 * UpdateLeaderboard sets loading text and restarts UpdateLeaderboardCoroutine. The coroutine sends
 * each request through GPGS_Manager and polls a ready flag every frame until the matching event
 * handler sets it. All results come in on shared manager events, so the handlers file each payload
 * by CurStatType, and the coroutine must set CurStatType before each request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class ScoreboardHandler : MonoBehaviour
{
	#region INTERNAL VARIABLES
	/// <summary>
	/// Marks which request the coroutine is waiting on; the event handlers read it to decide which
	/// fields an incoming payload fills.
	/// </summary>
	public enum LeaderboardStatTypes : int
	{
		Top6 = 0,
		PlayerStandings,
		LeaderboardInfo
	}

	public UILabel HighscoreTitle;
	/// <summary>
	/// Indexed by rank position; the coroutine writes indices 0 to 5 directly, so each Top6 list
	/// needs at least six labels.
	/// </summary>
	public List<UILabel> Top6Names = new List<UILabel>();
	public List<UILabel> Top6Times = new List<UILabel>();
	/// <summary>
	/// The coroutine writes indices 0 to 2, so each PlayerStandings list needs at least three
	/// labels.
	/// </summary>
	public List<UILabel> PlayerStandingsRanks = new List<UILabel>();
	public List<UILabel> PlayerStandingsNames = new List<UILabel>();
	public List<UILabel> PlayerStandingsTimes = new List<UILabel>();
	
	/// <summary>
	/// Passed to both score requests and also picks the suffix shown in the title.
	/// </summary>
	public LeaderboardTimeSpan TimeSpan;
	public LeaderboardCollection CollectionType = LeaderboardCollection.Public;
	
	private LeaderboardScoreData Top6LeaderboardData = null;
	private IUserProfile[] Top6UserData;
	
	private LeaderboardScoreData PlayerStandingsData = null;
	private IUserProfile[] PlayerStandingsUserData;
	
    private ILeaderboard LeaderboardInfoData;

	private GPGS_Manager GPGSEvents;
	#endregion

	public GameObject Top6LoadingOverlay;
	public UILabel Top6LoadingLabel;
	public GameObject PlayerStandingsLoadingOverlay;
	public UILabel PlayerStandingsLoadingLabel;

	private bool IsTop6LeaderboardReady = false;
	private bool IsTop6UserDataReady = false;

	private bool IsLeaderboardInfoReady = false;

	private bool IsPlayerStandingsLeaderboardReady = false;
	private bool IsPlayerStandingsUserDataReady = false;

	private LeaderboardStatTypes CurStatType = LeaderboardStatTypes.Top6;

	/// <summary>
	/// Kept so that a new update or a failed login can stop the run in progress.
	/// </summary>
	private Coroutine LeaderboardRoutine;
	
	void Start()
	{
		GPGSEvents = GPGS_Manager.Instance;
		
		// GPGSEvents caches the instance so OnDestroy unsubscribes from the same object these
		// handlers were added to.
		GPGSEvents.OnLeaderboardDataReady += OnLeaderboardDataReady;
        GPGSEvents.OnLeaderboardInfoDataReady += OnLeaderboardInfoDataReady;
        GPGSEvents.OnUserDataReady += OnUserDataReady;

		GPGSEvents.OnLoginSuccess += OnLoginSuccess;
		GPGSEvents.OnLoginFailed += OnLoginFailed;

		// Loads automatically only when already signed in.
		if (GPGS_Manager.Instance.IsAuthenticated == true)
			UpdateLeaderboard();
	}

	void OnDestroy()
	{
		GPGSEvents.OnLeaderboardDataReady -= OnLeaderboardDataReady;
        GPGSEvents.OnLeaderboardInfoDataReady -= OnLeaderboardInfoDataReady;
        GPGSEvents.OnUserDataReady -= OnUserDataReady;

		GPGSEvents.OnLoginSuccess -= OnLoginSuccess;
		GPGSEvents.OnLoginFailed -= OnLoginFailed;

		StopAllCoroutines();
	}

	#region Event Callback Functions
	/// <summary>
	/// A payload arriving while CurStatType is LeaderboardInfo matches no case and is dropped.
	/// </summary>
	void OnLeaderboardDataReady(LeaderboardScoreData Data)
	{
		switch (CurStatType)
		{
			case LeaderboardStatTypes.Top6:
				Top6LeaderboardData = Data;
				IsTop6LeaderboardReady = true;
				break;

			case LeaderboardStatTypes.PlayerStandings:
				PlayerStandingsData = Data;
				IsPlayerStandingsLeaderboardReady = true;
				break;
		}
	}

    /// <summary>
    /// Stores data only while the info request is pending.
    /// </summary>
    void OnLeaderboardInfoDataReady(ILeaderboard Data)
    {
        switch (CurStatType)
        {
            case LeaderboardStatTypes.LeaderboardInfo:
                LeaderboardInfoData = Data;
                IsLeaderboardInfoReady = true;
                break;
        }
    }

	void OnUserDataReady(IUserProfile[] UserData)
	{
		switch (CurStatType)
		{
			case LeaderboardStatTypes.Top6:
				Top6UserData = UserData;
				IsTop6UserDataReady = true;
				break;

			case LeaderboardStatTypes.PlayerStandings:
				PlayerStandingsUserData = UserData;
				IsPlayerStandingsUserDataReady = true;
				break;
		}
	}

	void OnLoginSuccess()
	{
	}


	/// <summary>
	/// Stopping the routine ends its wait for authentication, which would otherwise keep polling
	/// every frame.
	/// </summary>
	void OnLoginFailed()
	{
		if (LeaderboardRoutine != null)
			StopCoroutine(LeaderboardRoutine);
	}
	#endregion

	/// <summary>
	/// Runs at the start of each update so that flags left true by an earlier run do not let the
	/// new waits pass at once.
	/// </summary>
	void ResetLeaderboardUpdateVariables()
	{
		IsTop6LeaderboardReady = false;
		IsPlayerStandingsLeaderboardReady = false;
        IsLeaderboardInfoReady = false;
		IsTop6UserDataReady = false;
		IsPlayerStandingsUserDataReady = false;
		CurStatType = LeaderboardStatTypes.Top6;
	}

	public void UpdateLeaderboard()
	{
		if (GPGS_Manager.Instance.IsAuthenticated)
		{
			PlayerStandingsLoadingLabel.text = "Loading\nScores";
			Top6LoadingLabel.text = "Loading\nScores";
		}
		else
		{
			PlayerStandingsLoadingLabel.text = "Not\nConnected!";
			Top6LoadingLabel.text = "Not\nConnected";
		}

		// Stopping the earlier run first keeps two routines from both switching CurStatType and
		// reading the same flags.
		if (LeaderboardRoutine != null)
			StopCoroutine(LeaderboardRoutine);
		LeaderboardRoutine = StartCoroutine(UpdateLeaderboardCoroutine());
	}

	public IEnumerator UpdateLeaderboardCoroutine()
	{
		// The ID is read once, so every request in this run queries the same board.
		string LeaderboardID = GPGS_Manager.Instance.LeaderboardIds[GPGS_Manager.Instance.ActiveLeaderboardId];

		ResetLeaderboardUpdateVariables();

		if (!GPGS_Manager.Instance.IsAuthenticated)
		{
			// Starts a silent sign-in and polls each frame until it succeeds.
			GPGS_Manager.Instance.SilentAuthenticate();
			while (!GPGS_Manager.Instance.IsAuthenticated)
				yield return null;
		}
		
		CurStatType = LeaderboardStatTypes.LeaderboardInfo;
        GPGS_Manager.Instance.GetLeaderboardInfoData(LeaderboardID);
		while (!IsLeaderboardInfoReady)
			yield return null;
        
        // Builds the title with colour markup; for example, Weekly gives "Title - [ff5500]past
        // week[-]", and any span other than AllTime or Weekly shows "today".
        HighscoreTitle.text = LeaderboardInfoData.title + " - [ff5500]" + ((TimeSpan == LeaderboardTimeSpan.AllTime) ? ("all time") : (TimeSpan == LeaderboardTimeSpan.Weekly) ? ("past week") : ("today")) + "[-]";

		// Get list of 1st to 6th
		CurStatType = LeaderboardStatTypes.Top6;
		// Asks for up to six rows from the top.
		GPGS_Manager.Instance.GetLeaderboardData(LeaderboardID, LeaderboardStart.TopScores, 6, CollectionType, TimeSpan);
		while (!IsTop6LeaderboardReady)
			yield return null;
		
		List<string> Top6UserIDList = new List<string>();
		// If only four scores come back, slots 0 to 3 get times and IDs, and slots 4 and 5 get the
		// placeholder. The ID list then holds four entries.
		for (int i = 0; i < 6; i++)
		{
			if (Top6LeaderboardData != null && i < Top6LeaderboardData.Scores.Length)
			{
				Top6UserIDList.Add(Top6LeaderboardData.Scores[i].userID);

				int LongScoreFormat = 0;
				// The raw score must fit an int before it is formatted as a time; anything else
				// shows the placeholder.
				if (int.TryParse(Top6LeaderboardData.Scores[i].value.ToString(), out LongScoreFormat))
				{
					Top6Times[i].text = LevelUIManager.Instance.TimeToFormattedOutput(LongScoreFormat, ":");
				}
				else
					Top6Times[i].text = "--:--:--:--";
			}
			else
				Top6Times[i].text = "--:--:--:--";
		}

		GPGS_Manager.Instance.GetUserInfo(Top6UserIDList);
		while (!IsTop6UserDataReady)
			yield return null;
		
		// Profiles are paired by position. A missing or null entry leaves the name empty, and the
		// local player's name is wrapped in yellow markup.
		for (int i = 0; i < 6; i++)
		{
			if (i < Top6UserData.Length && Top6UserData[i] != null)
			{
				if (Top6UserData[i].id == GPGS_Manager.Instance.GetPlayerID())
					Top6Names[i].text = "[FFFF00]" + Top6UserData[i].userName + "[-]";
				else
					Top6Names[i].text = Top6UserData[i].userName;
			}
			else
				Top6Names[i].text = string.Empty;
		}

		// The top-six panel is shown before the player-centred request begins.
		Top6LoadingOverlay.SetActive(false);

		// Get scores centered on the player
		CurStatType = LeaderboardStatTypes.PlayerStandings;
		// Asks for three rows centred on the player.
		GPGS_Manager.Instance.GetLeaderboardData(LeaderboardID, LeaderboardStart.PlayerCentered, 3, CollectionType, TimeSpan);
		while (!IsPlayerStandingsLeaderboardReady)
			yield return null;
		
		List<string> PlayerStandingsUserIDList = new List<string>();
		for (int i = 0; i < 3; i++)
		{
			if (PlayerStandingsData != null && i < PlayerStandingsData.Scores.Length)
			{
				PlayerStandingsUserIDList.Add(PlayerStandingsData.Scores[i].userID);
				// The rank is shown as returned; for example, 42 becomes "#42".
				PlayerStandingsRanks[i].text = "#" + PlayerStandingsData.Scores[i].rank;

				int LongScoreFormat = 0;
				if (int.TryParse(PlayerStandingsData.Scores[i].value.ToString(), out LongScoreFormat))
				{
					PlayerStandingsTimes[i].text = LevelUIManager.Instance.TimeToFormattedOutput(LongScoreFormat, ":");
				}
				else
					PlayerStandingsTimes[i].text = "--:--:--:--";
			}
			else
			{
				PlayerStandingsRanks[i].text = "-";
				PlayerStandingsTimes[i].text = "--:--:--:--";
			}
		}

		GPGS_Manager.Instance.GetUserInfo(PlayerStandingsUserIDList);
		while (!IsPlayerStandingsUserDataReady)
			yield return null;
		
		// Names are paired with rows by position, as in the top-six list.
		for (int i = 0; i < 3; i++)
		{
			if (i < PlayerStandingsUserData.Length && PlayerStandingsUserData[i] != null)
				PlayerStandingsNames[i].text = PlayerStandingsUserData[i].userName;
			else
				PlayerStandingsNames[i].text = string.Empty;
		}

		PlayerStandingsLoadingOverlay.SetActive(false);
	}
}
