/*
 * Tracks session time and matches and reports them to game statistics. Start records the session
 * start, loads the stored total play time and registers a new session with the shared-logic
 * statistics module. Ending a session, on a long enough pause or on quit, reports money balances,
 * screen and match counts, then adds the session length to the stored total. A resume, or a pause
 * too short to count, restarts the session clock and the match counter. Money-spent events from
 * MoneyModule are forwarded with session count, play time and level.
 */
using System;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// class for tracking miscelleneuos statistics values (such as session lenghth and matches played)
/// </summary>
public class StatisticsTracker : MonoBehaviour
{
	/// <summary>
	/// Static, so it can be read elsewhere without a reference to this component; it holds whatever
	/// Start read from PlayerPrefs.
	/// </summary>
	public static int SessionNumber;

	[Dependency] private Gui _gui;
	[Dependency] private MoneyModule _moneyModule;
	[Dependency] private BattleResultsModule _battleResultsModule;
	[Dependency] private GameStatisticsModule _gameStatisticsModule;
	[Dependency] private ExperienceModule _experienceModule;

	public int TotalPlayedTime
	{
		// Stored time plus the running session; with 100 s stored and 40 s elapsed it returns 140.
		get { return _savedPlayedTime + SessionLength; }
	}

	private const string TotalTimePlayedString = "TotalPlayedTime";

	private const int MinSessionLength = 5; // seconds

	private DateTime sessionStart;
	private int matchesPlayed;

	private int _savedPlayedTime;


	public int SessionLength
	{
		// Whole seconds since sessionStart, truncated by the int cast.
		get { return (int) (DateTime.UtcNow - sessionStart).TotalSeconds; }
	}

	private void Start()
	{
		sessionStart = DateTime.UtcNow;

		ContainerHolder.Container.BuildUp(this);
		_moneyModule.OnMoneySpent.Subscribe(OnMoneySpent);

		SessionNumber = PlayerPrefs.GetInt("SessionNumber", 0);
		// A positive stored count is handed to the statistics module once and the key is removed,
		// so later starts read 0 and skip this.
		if (SessionNumber > 0)
		{
			SharedLogicCommand.GameStatisticsModule.SetSessionsCount(SessionNumber);
			PlayerPrefs.DeleteKey("SessionNumber");
		}

		_savedPlayedTime = PlayerPrefs.GetInt(TotalTimePlayedString, 0);

		SharedLogicCommand.GameStatisticsModule.AddNewSession();
	}

	public void OnMatchFinished()
	{
		matchesPlayed++;
		int totalMatches = PlayerPrefs.GetInt("totalMatchesPlayed", 0);
		if (totalMatches > 0) PlayerPrefs.DeleteKey("totalMatchesPlayed");
	}

	private void OnMoneySpent(string item, string purchaseType, MoneyType currency, int amount)
	{
		DesertWars.GameStatistics.OnCurrencySpent(currency.ToString(), purchaseType, item, amount, _gameStatisticsModule.GetTotalSessions(), TotalPlayedTime, _experienceModule.Level);
	}

	private void OnApplicationPause(bool paused)
	{
		// Only pauses longer than MinSessionLength seconds are reported; for example 3 s in, the
		// else branch runs instead.
		if (paused && SessionLength > MinSessionLength)
		{
			EndSession();
		}
		else
		{
			// Restarting the clock here keeps time already added by EndSession from being counted
			// again after a resume.
			sessionStart = DateTime.UtcNow;
			matchesPlayed = 0;
		}
	}

	private void EndSession()
	{
		var screenName = string.Empty;
		// In the "Main" scene the top GUI screen names the location ("n/a" if none); any other
		// scene is reported as "Battle".
		if (SceneManager.GetActiveScene().name == "Main")
		{
			screenName = _gui.TopScreen == null ? "n/a" : _gui.TopScreen.name;
		}
		else
		{
			screenName = "Battle";
		}

		DesertWars.GameStatistics.OnSessionEnded(SessionLength, screenName, _moneyModule.Ingame, _moneyModule.Real, _moneyModule.ChestCoins, matchesPlayed, _gameStatisticsModule.GetTotalMatches(), _battleResultsModule.RecentWinRate, _gameStatisticsModule.GetTotalSessions());

		// Persisting right away keeps the running total if the app is killed while paused.
		_savedPlayedTime += SessionLength;
		PlayerPrefs.SetInt(TotalTimePlayedString, _savedPlayedTime);
	}

	private void OnDestroy()
	{
		// Pairs with the Subscribe in Start.
		_moneyModule.OnMoneySpent.Unsubscribe(OnMoneySpent);
	}

	private void OnApplicationQuit()
	{
		EndSession();
	}
}
