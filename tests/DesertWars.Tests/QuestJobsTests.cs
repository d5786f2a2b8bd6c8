/*
 * Each test starts a fresh Game (its own PlayerPrefs file, the "Main" scene), brings a daily
 * reward, mission, career step or achievement to where it can be claimed, then drives the host's
 * command lines through the quest screen and checks both the resolved modules' state and the
 * printed screens. Progress is made either straight on the game's resolved modules or by running
 * commands on a separate Player whose profile seeds the game. Every test ends by requiring that
 * nothing was written to the game's error log. The tests sit in the Game collection, so they share
 * the fixture's back end and scenes and run one at a time.
 */
using System.Linq;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using S;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The quest screen's jobs, each played from the start class as the host starts the
	/// game: quests and achievements are advanced through the shared logic's own modules, as battles
	/// and upgrades advance them, then claimed through the screens.
	/// </summary>
	[Collection(GameCollection.Name)]
	public class QuestJobsTests
	{
		[Fact]
		public void ANewPlayerClaimsTheDailyReward()
		{
			using (var game = new Game())
			{
				var daily = game.Resolve<DesertWarsDailyRewardModule>();
				var money = game.Resolve<MoneyModule>();
				// The first day of the first week is what a new player may claim; its RewardId
				// keys the reward definitions.
				var day = Player.Defs.DailyRewardsDefs.First(d => d.WeekIndex == 0 && d.DayOfWeek == 0);
				var reward = Player.Defs.ChestsRewardDefDict[day.RewardId];
				// The button's name is spelled as the screen spells it.
				var page = game.Do("click MainMenuScreen.OpenQuests", "click QuestScreen.ShowDailyReawards", "screens QuestScreen");
				Assert.Contains("_dayStatus: \"Claim\"", page);

				var claimed = game.Do("click DailyRewardsItem[0]._claimButton", "screens");

				// Claiming moves the day from 0 to 1 and starts the cooldown at the shared time's
				// now; the money check equals the reward alone, so it relies on a new player
				// starting with no soft money.
				Assert.Equal(1, daily.CurrentDay);
				Assert.True(daily.IsInCooldown(game.Resolve<SharedTime>().Now));
				Assert.Equal(reward.Amount, money.Ingame);
				Assert.Contains("== QuestRewardPopupScreen", claimed);
				Assert.Contains($"_amount: \"+{reward.Amount}\"", claimed);
				Assert.DoesNotContain("_dayStatus: \"Claim\"", claimed);
				// The day's status turns from Claim into a countdown to the next reward.
				Assert.Contains("_dayStatus: \"Next reward in ", claimed);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ACompletedCombatMissionGivesItsRewardOrTheDoubleAfterAnAd()
		{
			using (var game = new Game())
			{
				var quests = game.Resolve<DesertWarsQuestsModule>();
				var money = game.Resolve<MoneyModule>();
				// The first two regular quests of the new player, with their definitions looked up
				// by id.
				var missions = quests.GetRegularQuests().Take(2).Select(q => Player.Defs.QuestDefDict[q.Id]).ToList();
				var rewards = missions.Select(m => Player.Defs.ChestsRewardDefDict[m.RevenueId]).ToList();
				// Both rewards must be soft money, since the sums below are compared with
				// money.Ingame.
				Assert.All(rewards, reward => Assert.Equal("ingame", reward.ItemType));
				foreach (var mission in missions)
					quests.IncrementQuestByType(mission.QuestType, mission.Amount);

				// The page's first item is taken to be missions[0]; the checks below rely on that
				// order.
				var claimed = game.Do("click MainMenuScreen.OpenQuests", "click QuestPageItem[0]._getRevenueButton", "screens");
				// Once claimed, the reward cannot be claimed again and the quest's state marks its
				// revenue as used.
				Assert.False(quests.CanClaimQuestReward(missions[0].Id));
				Assert.True(quests.GetQuestStateCopy(missions[0].Id).RevenueUsed);
				Assert.Equal(rewards[0].Amount, money.Ingame);
				Assert.Contains("== QuestRewardPopupScreen", claimed);
				Assert.Contains($"_amount: \"+{rewards[0].Amount}\"", claimed);

				// The ad is watched to its end: the other mission's reward twice.
				var doubled = game.Do("click QuestRewardPopupScreen._okButton", "click QuestPageItem[1]._getRevenueX2Button", "wait 2", "screens");
				Assert.True(quests.GetQuestStateCopy(missions[1].Id).RevenueUsed);
				// With rewards of 50 and 30, for example, the soft money ends at 50 + 2 × 30 =
				// 110.
				Assert.Equal(rewards[0].Amount + 2 * rewards[1].Amount, money.Ingame);
				Assert.Contains("== QuestRewardPopupScreen", doubled);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ACareerStepIsClaimedAfterItsQuests()
		{
			using (var game = new Game())
			{
				var quests = game.Resolve<DesertWarsQuestsModule>();
				var money = game.Resolve<MoneyModule>();
				// The first career step and its three quests, each brought to its goal below.
				var step = Player.Defs.CareerStepDefs[0];
				var stepQuests = new[] { step.Quest1, step.Quest2, step.Quest3 }.Select(id => Player.Defs.QuestDefDict[id]).ToList();
				foreach (var quest in stepQuests)
					quests.IncrementQuestByType(quest.QuestType, quest.Amount);
				game.Do("click MainMenuScreen.OpenQuests", "click QuestScreen.ShowCareerGoals");

				// Each quest's reward, then the step's.
				for (var i = 0; i < stepQuests.Count; i++)
				{
					// The step's own reward stays unclaimable until the reward of each of its
					// quests has been claimed, so this holds before every claim.
					Assert.False(quests.CanClaimStepReward(step.Id));
					// The popup is closed after each claim so that the next quest's button is
					// reached.
					var claimed = game.Do($"click CareerStepQuestItem[{i}]._claimButton", "screens QuestRewardPopupScreen", "click QuestRewardPopupScreen._okButton");
					Assert.True(quests.GetQuestStateCopy(stepQuests[i].Id).RevenueUsed);
					Assert.Contains("== QuestRewardPopupScreen", claimed);
				}
				Assert.True(quests.CanClaimStepReward(step.Id));
				// Soft money is noted here because the quests' rewards have already added to it.
				var soft = money.Ingame;
				var stepReward = Player.Defs.ChestsRewardDefDict[step.RewardId];
				// A step gives two rewards: soft money through RewardId and parts of one item
				// through RewardId2.
				var cards = Player.Defs.ChestsRewardDefDict[step.RewardId2];

				var stepClaimed = game.Do("click CareerStepItem._claimButton", "screens QuestRewardPopupScreen", "click QuestRewardPopupScreen._okButton", "screens QuestScreen");

				Assert.True(quests.IsCareerStepClaimed(step.Id));
				// The claimed step gives way to the second step's definition.
				Assert.Equal(Player.Defs.CareerStepDefs[1].Id, quests.GetCurrentCareerStepId());
				Assert.Equal(soft + stepReward.Amount, money.Ingame);
				// Compared exactly, so the player must hold none of those parts before.
				Assert.Equal(cards.Amount, money.Tokens(cards.ItemId));
				Assert.Contains($"_amount: \"+{stepReward.Amount}\"", stepClaimed);
				// The page now names the next step.
				Assert.Contains("_stepName: \"Career step 2\"", stepClaimed);
				Assert.Equal("", game.Errors);
			}

			// A player who has claimed every step opens the career without one.
			var veteran = new Player();
			// The veteran is built by commands alone: each quest of a step is brought to its goal
			// and claimed without doubling, then the step itself.
			foreach (var step in Player.Defs.CareerStepDefs)
			{
				// The filter lets a step have Quest2 or Quest3 null.
				foreach (var questId in new[] { step.Quest1, step.Quest2, step.Quest3 }.Where(q => q != null))
				{
					veteran.Run(new DesertWarsQuestsModule_IncrementQuestById { questId = questId, delta = Player.Defs.QuestDefDict[questId].Amount });
					veteran.Run(new DesertWarsQuestsModule_ClaimQuestReward { questId = questId, doubleReward = false });
				}
				veteran.Run(new DesertWarsQuestsModule_ClaimStepReward { stepId = step.Id });
			}
			using (var game = new Game(veteran.Core.UserProfile))
			{
				var career = game.Do("click MainMenuScreen.OpenQuests", "click QuestScreen.ShowCareerGoals");
				// With no current step the career page still opens without printing an exception.
				Assert.DoesNotContain("Exception", career);
				Assert.Null(game.Resolve<DesertWarsQuestsModule>().GetCurrentCareerStepId());
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AnAchievementReachedIsClaimedAndMovesToItsNextLevel()
		{
			using (var game = new Game())
			{
				var achievements = game.Resolve<AchievementModule>();
				var money = game.Resolve<MoneyModule>();
				var collector = Player.Defs.AchievementDefs.First(d => d.Type == "collector" && d.Level == 1);
				var next = Player.Defs.AchievementDefs.First(d => d.Type == "collector" && d.Level == 2);
				var reward = Player.Defs.ChestsRewardDefDict[collector.RewardId];
				// Brought exactly to the first level's goal.
				achievements.IncrementAchievementsByAction(collector.Action, collector.Goal);
				var page = game.Do("click MainMenuScreen.OpenQuests", "click QuestScreen.ShowAchievements", "screens QuestScreen");
				Assert.Contains("ClaimButton: [button]", page);

				var claimed = game.Do("click AchievementPageItem[0]._getRevenueButton", "screens QuestRewardPopupScreen", "click QuestRewardPopupScreen._okButton", "screens QuestScreen");

				var state = achievements.Achievements[collector.Type];
				Assert.Equal(next.Level, state.CurrentLevel);
				Assert.False(state.IsRewardAvailable());
				Assert.Equal(reward.Amount, money.Ingame);
				Assert.Contains($"_amount: \"+{reward.Amount}\"", claimed);
				// Progress is kept across levels: with goals of 10 and 25, for example, the item
				// shows "10/25".
				Assert.Contains($"Progress: \"{collector.Goal}/{next.Goal}\"", claimed);
				Assert.DoesNotContain("ClaimButton: [button]", claimed);
				Assert.Equal("", game.Errors);
			}
		}
	}
}
