using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The player's honor points and the league they put the player in. Reaching a higher league
	/// gives the revenue of each league reached.
	/// </summary>
	public class LeaderboardLeagueModule : SharedLogicModule<LeaderboardLeagueState>
	{
#pragma warning disable 649
		[GooglePageRef("Leagues")]
		[Dependency]
		private List<LeagueDef> _leagueDefs;
#pragma warning restore 649

		public ScheduledAction OnHonorPointsChanged;

		public LeaderboardLeagueModule()
		{
			OnHonorPointsChanged = new ScheduledAction(ScheduledActionCaller);
		}

		public int HonorPoints
		{
			get { return State.HonorPoints; }
		}

		/// <summary>
		/// The highest league whose minimum the honor points reach; the lowest league below that.
		/// </summary>
		public LeagueDef League
		{
			get { return GetLeague(State.HonorPoints); }
		}

		public int GetMinHonorPointsForLeague(LeagueDef league)
		{
			return league.MinHonorPoints;
		}

		public int GetMaxHonorPointForLeague(LeagueDef league)
		{
			return league.MaxHonorPoints;
		}

		protected void SetHonorPoints(int points)
		{
			var leagues = SortedLeagues();
			var oldLeagueIndex = leagues.IndexOf(GetLeague(State.HonorPoints));

			State.HonorPoints = points;

			var newLeagueIndex = leagues.IndexOf(GetLeague(State.HonorPoints));
			for (var i = oldLeagueIndex + 1; i <= newLeagueIndex; i++)
			{
				if (!string.IsNullOrEmpty(leagues[i].RevenueId))
				{
					GiveReward(leagues[i].RevenueId);
				}
			}

			OnHonorPointsChanged.Schedule();
		}

		/// <summary>
		/// Gives the revenue of a league reached. The base knows no revenue; a game's module gives it.
		/// </summary>
		protected virtual void GiveReward(string revenueId)
		{
		}

		private List<LeagueDef> SortedLeagues()
		{
			return _leagueDefs.OrderBy(l => l.MinHonorPoints).ToList();
		}

		private LeagueDef GetLeague(int honorPoints)
		{
			var leagues = SortedLeagues();
			return leagues.LastOrDefault(l => l.MinHonorPoints <= honorPoints) ?? leagues[0];
		}
	}
}
