/*
 * Runs a seven-day daily reward streak. ClaimRewards refuses while NextRewardTime lies ahead.
 * Otherwise it takes the definition for the current day and week through GetNextDay, which also
 * advances the counters. It then either grants a chest by tag or pays currency through GiveReward,
 * and locks claiming until the player's day ends. A separate show-page timestamp, set by
 * ShowDailyRewards, gates IsShowDailyRewardsPage. The reset and debug commands act only when
 * SharedLogicSettings.IsDebug is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using MessagePack;
using UnityDI;
using DraviBex.Serialization;
using DraviBex.ServerShared;
using log4net;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Persisted under fixed MessagePack keys. Both times are DateTime tick counts, and 0 reads as
	/// a moment already passed.
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsDailyRewardState
	{
		[Key(0)]
		public int CurrentDay;

		[Key(1)]
		public int CurrentWeek;

		[Key(2)]
		public long NextRewardTime;

		[Key(3)]
		public long NextShowDailyRewardsTime;
	}

	public class DesertWarsDailyRewardModule : SharedLogicModule<DesertWarsDailyRewardState>
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(DesertWarsDailyRewardModule));

		public const int DayStreakLength = 7;

		[GooglePageRef("DailyRewards")]
		[Dependency]
		protected List<DailyRewardsDef> _dailyRewardDefs;
		[Dependency]
		protected Dictionary<string, DailyRewardsDef> _dailyRewardsDict;
		[Dependency]
		protected Dictionary<string, ChestsRewardDef> _chestsRewardDefDict;
		[Dependency]
		protected Dictionary<string, ChestDef> _chestsDefDict;
		[Dependency]
		private PlayerIdentity _playerIdentity;
		[Dependency]
		private RandomModule _randomModule;
		[Dependency]
		private MoneyModule _moneyModule;
		[Dependency]
		private DesertWarsChestModule _chestModule;
		[Dependency]
		private GameStatisticsModule _gameStatisticsModule;
		[Dependency]
		private RateGameModule _rateGameModule;

		public ScheduledAction OnClaimReward;
		public ScheduledAction OnNextDay;
		public ScheduledAction OnNextWeek;
		public ScheduledAction<ChestDef, List<ChestsRewardDef>> OnClaimChest;

		/// <summary>
		/// Written as a side effect of IsInCooldown and IsPageInCooldown, so each holds the
		/// remaining time from its latest check.
		/// </summary>
		public TimeSpan cooldown = new TimeSpan();
		public TimeSpan pageCooldown = new TimeSpan();

		public DesertWarsDailyRewardModule()
		{
			OnClaimReward = new ScheduledAction(ScheduledActionCaller);
			OnNextDay = new ScheduledAction(ScheduledActionCaller);
			OnNextWeek = new ScheduledAction(ScheduledActionCaller);
			OnClaimChest = new ScheduledAction<ChestDef, List<ChestsRewardDef>>(ScheduledActionCaller);
		}

		public override void MakeDefaultState()
		{
			base.MakeDefaultState();
			State.CurrentDay = 0;
			State.CurrentWeek = 0;
			State.NextRewardTime = 0;
			State.NextShowDailyRewardsTime = 0;
		}

		public int CurrentDay
		{
			get { return State.CurrentDay; }
		}

		public int CurrentWeek
		{
			get { return State.CurrentWeek; }
		}

		public long NextClaimedTime
		{
			get { return State.NextRewardTime; }
		}

		[SharedCommand]
		internal void ResetRewards()
		{
			if (!SharedLogicSettings.IsDebug)
			{
				return;
			}

			State.CurrentDay = 0;
			State.CurrentWeek = 0;
			State.NextRewardTime = 0;
			State.NextShowDailyRewardsTime = 0;
		}

		[SharedCommand]
		internal ChestsRewardDef ClaimRewards(bool withBonus)
		{
			if (IsInCooldown(CommandTimestamp))
			{
				return null;
			}

			// The definition returned is the one matched before the counters advance, so the
			// reward paid is for the old CurrentDay.
			var day = GetNextDay();
			ChestsRewardDef reward = null;
			// Chest days ignore withBonus and return null; only currency rewards can be doubled.
			if (!string.IsNullOrEmpty(day.ChestTag))
			{
				var chestDef = _chestModule.GetChestByTag(day.ChestTag);
				var chestRewardDefList = _chestModule.GiveChestByTag(day.ChestTag);
				OnClaimChest.Schedule(chestDef, chestRewardDefList);
			}
			else
			{
				reward = _chestsRewardDefDict[day.RewardId];
				GiveReward(reward, withBonus);
			}
			// TimeUntilDayEnds is added to a tick count, so the next claim stays locked until the
			// player's day ends.
			State.NextRewardTime = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
			return reward;
		}

		private void GiveReward(ChestsRewardDef reward, bool isDouble)
		{
			// Example: Amount 50 with isDouble gives 100. An ItemType outside the four cases pays
			// nothing, but OnClaimReward still fires.
			int amount = isDouble ? reward.Amount * 2 : reward.Amount;
			switch (reward.ItemType)
			{
				case "ingame":
					_moneyModule.AddIngame(amount);
					break;
				case "real":
					_moneyModule.AddReal(amount);
					break;
				case "chestMoney":
					_moneyModule.AddChestCoins(amount);
					break;
				case "tokens":
					_moneyModule.AddTokens(reward.ItemId, amount);
					break;
			}
			OnClaimReward.Schedule();
		}

		/// <summary>
		/// These choose by list order, not by minimum or maximum, so they give the lowest and
		/// highest weeks only when rows are sorted by WeekIndex.
		/// </summary>
		private int FirstRandomWeek => _dailyRewardDefs.FirstOrDefault(x => x.IsRandom).WeekIndex;
		private int LastRandomWeek => _dailyRewardDefs.LastOrDefault(x => x.IsRandom).WeekIndex;
		private int LastNonRandomWeek => _dailyRewardDefs.LastOrDefault(x => !x.IsRandom).WeekIndex;

		private DailyRewardsDef GetNextDay()
		{
			var day = _dailyRewardDefs.FirstOrDefault(x => x.DayOfWeek == State.CurrentDay && x.WeekIndex == State.CurrentWeek);

			// Example: day 6 of week 2 with LastNonRandomWeek 3 returns that day-6 definition,
			// moves to week 3 and resets the day to 0. When week 3 ends, the next week is drawn
			// with FirstRandomWeek and LastRandomWeek + 1 as the bounds.
			if (State.CurrentDay >= 6)
			{
				// Week ended
				var lastDay = _dailyRewardDefs.FirstOrDefault(x => x.WeekIndex == State.CurrentWeek);
				if (lastDay.WeekIndex >= LastNonRandomWeek)
				{
					// If current week is last claimable then we jump random to another week
					State.CurrentWeek = _randomModule.RandomInt(FirstRandomWeek, LastRandomWeek + 1);
					OnNextWeek.Schedule();
				}
				else
				{
					State.CurrentWeek++;
					OnNextWeek.Schedule();
				}
				State.CurrentDay = 0;
			}
			else
			{
				State.CurrentDay++;
			}

			return day;
		}

		public bool IsInCooldown(DateTime now)
		{
			// A NextRewardTime of 0 becomes DateTime.MinValue, so a fresh or reset state is never
			// in cooldown.
			var p = new DateTime(State.NextRewardTime);
			cooldown = p - now;
			return cooldown.TotalSeconds > 0;
		}

		public bool IsPageInCooldown(DateTime now)
		{
			var p = new DateTime(State.NextShowDailyRewardsTime);
			pageCooldown = p - now;
			return pageCooldown.TotalSeconds > 0;
		}

		[SharedCommand]
		internal void DebugNextDay()
		{
			if (!SharedLogicSettings.IsDebug)
			{
				return;
			}

			// Zeroing the time lets the next claim go through at once without touching the day
			// counters.
			State.NextRewardTime = 0;
			OnNextDay.Schedule();
		}

		[SharedCommand]
		internal void DebugLastDay()
		{
			if (!SharedLogicSettings.IsDebug)
			{
				return;
			}

			State.NextRewardTime = 0;
			// Day 6 makes the next claim finish the week and roll the week over.
			State.CurrentDay = 6;
		}

		public bool IsShowDailyRewardsPage(DateTime now)
		{
			// The rate-game offer takes precedence, and the page stays hidden until at least three
			// matches have been played.
			if (_rateGameModule.IsOfferToRateGame())
			{
				return false;
			}
			var totalMatchesCount = _gameStatisticsModule.GetTotalMatches();

			if (totalMatchesCount < 3)
			{
				return false;
			}

			return !IsPageInCooldown(now);
		}
		[SharedCommand]
		internal void ShowDailyRewards()
		{
			// Hides the page until the player's day ends, matching the claim lock.
			State.NextShowDailyRewardsTime = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
		}
	}
}
