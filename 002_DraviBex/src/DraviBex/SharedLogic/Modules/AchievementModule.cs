using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The player's achievements: one AchievementState for each achievement Type, counting its
	/// Action. Its Id and CurrentLevel are those of the level whose reward comes next; the reward
	/// can be claimed once the progress reaches that level's goal (FinalGoalReached), which moves
	/// the state on to the next level, or, after the last one, marks all rewards collected.
	/// </summary>
	public class AchievementModule : SharedLogicModule<AchievementModuleState>
	{
		[GooglePageRef("Achievements")] [Dependency] private List<AchievementDef> _achievementDefs;
		[Dependency] private Dictionary<string, ChestsRewardDef> _chestsRewardDefsDict;
		[Dependency] private DesertWarsChestModule _chestModule;
		[Dependency] private MoneyModule _moneyModule;

		public ScheduledAction<string, int> OnProgressUpdated;

		public AchievementModule()
		{
			OnProgressUpdated = new ScheduledAction<string, int>(ScheduledActionCaller);
		}

		/// <summary>
		/// Every achievement of the defs, at its first level.
		/// </summary>
		public override void MakeDefaultState()
		{
			base.MakeDefaultState();

			if (_achievementDefs == null)
				return;

			foreach (var levels in _achievementDefs.GroupBy(d => d.Type))
			{
				var first = levels.OrderBy(d => d.Level).First();
				State.SavedAchievements.Add(new AchievementState
				{
					Id = first.Id,
					Type = first.Type,
					Action = first.Action,
					CurrentLevel = first.Level
				});
			}
		}

		/// <summary>
		/// The achievements by Type.
		/// </summary>
		public Dictionary<string, AchievementState> Achievements
		{
			get { return State.SavedAchievements.ToDictionary(a => a.Type); }
		}

		public bool AnyRewardAvailable
		{
			get { return State.SavedAchievements.Any(a => a.IsRewardAvailable()); }
		}

		public int DaysFromFirstLogin
		{
			get { return State.DaysFromFirstLogin; }
		}

		public void IncrementAchievementsByAction(string action, int delta)
		{
			UpdateDaysFromFirstLogin();
			foreach (var achievement in State.SavedAchievements.Where(a => a.Action == action && !a.AllRewardsCollected))
				SetProgress(achievement, achievement.CurrentProgress + delta);
		}

		public void SetAchievementProgressByAction(string action, int value)
		{
			UpdateDaysFromFirstLogin();
			foreach (var achievement in State.SavedAchievements.Where(a => a.Action == action && !a.AllRewardsCollected))
				SetProgress(achievement, value);
		}

		[SharedCommand]
		internal List<ChestsRewardDef> ClaimReward(string type)
		{
			UpdateDaysFromFirstLogin();
			var achievement = State.SavedAchievements.FirstOrDefault(a => a.Type == type);
			if (achievement == null || !achievement.IsRewardAvailable())
				return null;

			var def = CurrentLevelDef(achievement);
			var rewards = new List<ChestsRewardDef> { GiveReward(_chestsRewardDefsDict[def.RewardId]) };
			State.OverallProgress += def.ProgressPoints;
			State.AchievementsUnlocked++;

			var next = _achievementDefs
				.Where(d => d.Type == def.Type && d.Level > def.Level)
				.OrderBy(d => d.Level)
				.FirstOrDefault();
			if (next == null)
			{
				achievement.AllRewardsCollected = true;
			}
			else
			{
				achievement.Id = next.Id;
				achievement.CurrentLevel = next.Level;
				achievement.FinalGoalReached = achievement.CurrentProgress >= next.Goal;
			}
			return rewards;
		}

		[SharedCommand]
		internal void DebugSetAchievementProgressByType(string type, int amount)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			var achievement = State.SavedAchievements.FirstOrDefault(a => a.Type == type);
			if (achievement != null && !achievement.AllRewardsCollected)
				SetProgress(achievement, amount);
		}

		private void SetProgress(AchievementState achievement, int progress)
		{
			achievement.CurrentProgress = progress;
			achievement.FinalGoalReached = progress >= CurrentLevelDef(achievement).Goal;
			OnProgressUpdated.Schedule(achievement.Type, progress);
		}

		private AchievementDef CurrentLevelDef(AchievementState achievement)
		{
			return _achievementDefs.First(d => d.Id == achievement.Id);
		}

		/// <summary>
		/// Chest coins go to the money module, every other reward through the chest module.
		/// </summary>
		private ChestsRewardDef GiveReward(ChestsRewardDef reward)
		{
			if (reward.ItemType == "chestMoney")
			{
				_moneyModule.AddChestCoins(reward.Amount);
				return reward.Copy();
			}
			return _chestModule.GiveRewardToPlayer(reward);
		}

		/// <summary>
		/// The first command that reaches the achievements marks the first login.
		/// </summary>
		private void UpdateDaysFromFirstLogin()
		{
			if (State.FirstLoginTime == 0)
				State.FirstLoginTime = CommandTimestamp.Ticks;
			State.DaysFromFirstLogin = (int)new TimeSpan(CommandTimestamp.Ticks - State.FirstLoginTime).TotalDays;
		}
	}
}
