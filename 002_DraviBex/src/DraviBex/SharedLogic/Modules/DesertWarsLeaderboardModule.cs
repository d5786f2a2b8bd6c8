/*
 * Extends the league leaderboard with currency payouts and honor from match results. Base reward
 * handling runs first, then the revenue row's ingame and real amounts are added.
 */
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using MessagePack;
using UnityDI;
using DraviBex.Serialization;
using DraviBex.ServerShared;

namespace DraviBex.SharedLogic.Modules
{
	public class DesertWarsLeaderboardModule : LeaderboardLeagueModule
	{
		[GooglePageRef("Revenues")]
		[Dependency]
		private List<RevenueDef> _revenueDefs;
		[Dependency]
		private Dictionary<string, RevenueDef> _revenueDefsDict;

		[Dependency]
		private MoneyModule _moneyModule;

		protected override void GiveReward(string revenueId)
		{
			base.GiveReward(revenueId);
			var revenue = _revenueDefsDict[revenueId];
			_moneyModule.AddIngame(revenue.Ingame);
			_moneyModule.AddReal(revenue.Real);
		}

		[SharedCommand]
		internal void DebugSetHonorPoints(int points)
		{
			if (!SharedLogicSettings.IsDebug)
			{
				return;
			}

			SetHonorPoints(points);
		}


		internal void ProcessResults(bool victory,int kills)
		{
			const int winHonor = 5;

			// Kills are capped at 10 and a win adds 5 before the league coefficient applies. For
			// example, a win with 12 kills at Coeff 1.2 gives 15 × 1.2 = 18.
			float points = (LordaraMathf.Min(kills, 10) + (victory ? winHonor : 0)) * League.Coeff;
			SetHonorPoints(HonorPoints + LordaraMathf.RoundToInt(points));
		}
	}
}
