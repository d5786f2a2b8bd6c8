// The host's part of the quest screen and its pages: daily rewards, combat missions, career goals, achievements.
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// As many combat missions as the shared logic's quests module gives at a time.
		/// </summary>
		private const int CombatMissionCount = 3;

		/// <summary>
		/// The quest rows of a career step: Quest1 to Quest3.
		/// </summary>
		private const int CareerStepQuestCount = 3;

		private static void RegisterQuests()
		{
			Resources.RegisterPrefab(typeof(QuestScreen).Name, BuildQuestScreen);
		}

		/// <summary>
		/// The quest screen: a page a tab, in the order of its tab buttons.
		/// </summary>
		private static GameObject BuildQuestScreen()
		{
			var screen = new GameObject(typeof(QuestScreen).Name);
			var quests = screen.AddComponent<QuestScreen>();
			quests.tabs = new List<GameObject>
			{
				BuildDailyRewardsPage(screen, quests),
				BuildCombatMissionsPage(screen),
				BuildCareerPage(screen),
				BuildAchievementsPage(screen, quests)
			};
			return screen;
		}

		/// <summary>
		/// The week's cards in a row, one a day.
		/// </summary>
		private static GameObject BuildDailyRewardsPage(GameObject screen, QuestScreen quests)
		{
			var page = Child<DailyRewardsPage>(screen, "DailyRewards");
			var row = Child<HorizontalLayoutGroup>(page.gameObject, "Days");
			var days = new DailyRewardsItem[DesertWarsDailyRewardModule.DayStreakLength];
			for (var i = 0; i < days.Length; i++)
			{
				days[i] = Child<DailyRewardsItem>(row.gameObject, "Day" + i);
				// The reward shows until the day is claimed.
				var rewards = Child<CanvasGroup>(days[i].gameObject, "Rewards");
				Set(days[i], "_rewardsContainer", rewards);
				Set(days[i], "_rewardItem", Child<RewardItem>(rewards.gameObject, "Reward"));
				Set(days[i], "_particles", new ParticleSystem[0]);
			}
			Set(page, "_questScreen", quests);
			Set(page, "_layout", row);
			Set(page, "_days", days);
			return page.gameObject;
		}

		private static GameObject BuildCombatMissionsPage(GameObject screen)
		{
			var page = Child<QuestPage>(screen, "CombatMissions");
			var items = new QuestPageItem[CombatMissionCount];
			for (var i = 0; i < items.Length; i++)
			{
				items[i] = Child<QuestPageItem>(page.gameObject, "Mission" + i);
				// The time to the next quest shows while the mission is in its cooldown.
				var locker = Child(items[i].gameObject, "Cooldown");
				Set(items[i], "_cooldownLocker", locker);
				Set(items[i], "_cooldownText", Child<TextMeshProUGUI>(locker, "Timer"));
			}
			Set(page, "_questItems", items);
			return page.gameObject;
		}

		/// <summary>
		/// The current career step, with a row for each of its quests.
		/// </summary>
		private static GameObject BuildCareerPage(GameObject screen)
		{
			var page = Child<CareerPage>(screen, "CareerGoals");
			var step = Child<CareerStepItem>(page.gameObject, "Step");
			var rows = new List<CareerStepQuestItem>();
			for (var i = 0; i < CareerStepQuestCount; i++)
			{
				var row = Child<CareerStepQuestItem>(step.gameObject, "Quest" + i);
				// The reward shows until the quest's reward is claimed.
				var reward = Child<CanvasGroup>(row.gameObject, "Reward");
				Set(row, "_cardReward", reward);
				Set(row, "_rewardItem", Child<RewardItem>(reward.gameObject, "RewardItem"));
				rows.Add(row);
			}
			Set(step, "_questItems", rows);
			Set(step, "_particles", new ParticleSystem[0]);
			Set(step, "emissionsRates", new int[0]);
			Set(page, "_stepPrefab", step);
			return page.gameObject;
		}

		/// <summary>
		/// A row for each achievement of the game's definitions.
		/// </summary>
		private static GameObject BuildAchievementsPage(GameObject screen, QuestScreen quests)
		{
			var page = Child(screen, "Achievements");
			var defs = Definitions.FromJson(Resources.Load<TextAsset>("defs").text);
			var rows = new List<AchievementPageItem>();
			foreach (var type in defs.AchievementDefs.Select(d => d.Type).Distinct())
			{
				var row = Child<AchievementPageItem>(page, "Achievement_" + type);
				// Once every level is claimed, the label replaces the progress, the reward and the
				// claim button, whose caption it holds.
				var completed = Child(row.gameObject, "Completed");
				Set(row, "_completedContainer", completed);
				Set(row, "_completedLabel", Child<TextMeshProUGUI>(completed, "Label"));
				var inProgress = Child(row.gameObject, "InProgress");
				Set(row, "_inProgressContainer", inProgress);
				Set(row, "_progress", Child<TextMeshProUGUI>(inProgress, "Progress"));
				Set(row, "_rewardItem", Child<RewardItem>(inProgress, "Reward"));
				var claim = Child<Button>(inProgress, "ClaimButton");
				Set(row, "_getRevenueButton", claim);
				Set(row, "_revenueButtonText", Child<TextMeshProUGUI>(claim.gameObject, "Caption"));
				rows.Add(row);
			}
			Set(quests, "_achievementItems", rows);
			return page;
		}
	}
}
