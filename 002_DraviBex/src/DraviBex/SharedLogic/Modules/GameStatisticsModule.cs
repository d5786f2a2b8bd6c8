/*
 * Counts the player's play in GameStatisticModuleState: the shared commands raise counters and the
 * getters read them back. MatchesToday is the one timed counter. AddPlayedGames restarts it when
 * the stored day end has passed, and GetMatchesToday reports 0 after that point, so a stale count
 * is not shown.
 */
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Counts of the player's play: kills, deaths, distance, matches, sessions, purchases and the
	/// current win streak.
	/// </summary>
	public class GameStatisticsModule : SharedLogicModule<GameStatisticModuleState>
	{
		[Dependency]
		private PlayerIdentity _playerIdentity;

		public int GetTotalMatches()
		{
			return State.PlayedGames;
		}

		public int GetStartedMatches()
		{
			return State.StartedGames;
		}

		public int GetTotalSessions()
		{
			return State.Sessions;
		}

		public int GetTotalPurchases()
		{
			return State.InAppPurchases;
		}

		/// <summary>
		/// Matches played during the player's current day.
		/// </summary>
		public int GetMatchesToday()
		{
			return CommandTimestamp.Ticks < State.MatchesTodayEndTimestamp ? State.MatchesToday : 0;
		}

		public void ContinueWinStreak()
		{
			State.WinStreak++;
		}

		public void ResetWinStreak()
		{
			State.WinStreak = 0;
		}

		[SharedCommand]
		internal void AddKill()
		{
			State.Kills++;
		}

		[SharedCommand]
		internal void AddDeath()
		{
			State.Deaths++;
		}

		[SharedCommand]
		internal void AddTravelledDistance(int distance)
		{
			State.TravelledDistance += distance;
		}

		[SharedCommand]
		internal void AddPlayedGames()
		{
			// e.g. for the first match after the day has ended, the count restarts at 0, the day
			// end becomes now plus TimeUntilDayEnds, and the count then becomes 1.
			if (CommandTimestamp.Ticks >= State.MatchesTodayEndTimestamp)
			{
				State.MatchesToday = 0;
				State.MatchesTodayEndTimestamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
			}
			State.MatchesToday++;
			State.PlayedGames++;
		}

		[SharedCommand]
		internal void AddStartedGames()
		{
			State.StartedGames++;
		}

		[SharedCommand]
		internal void AddNewSession()
		{
			State.Sessions++;
		}

		/// <summary>
		/// Overwrites the count rather than adding to it.
		/// </summary>
		[SharedCommand]
		internal void SetSessionsCount(int count)
		{
			State.Sessions = count;
		}

		[SharedCommand]
		internal void IncrementInAppPurchases()
		{
			State.InAppPurchases++;
		}
	}
}
