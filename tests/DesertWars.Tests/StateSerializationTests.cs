/*
 * Checks that shared-logic state survives the game's own serializer: first a whole player profile
 * built up through real module calls and restored into a new player, then single module states
 * filled field by field. Sameness is judged by Newtonsoft JSON of the original and the restored
 * object, so a field the game's formatters drop or change shows up as a text difference.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UniversalSerializer;
using Newtonsoft.Json;
using Xunit;

namespace DesertWars.Tests
{
	public class StateSerializationTests
	{
		private static void AssertRoundTrip<T>(T state)
		{
			// JSON text is compared rather than the objects themselves, so the state types need no
			// equality of their own.
			var restored = Serializer.Deserialize<T>(Serializer.Serialize(state));
			Assert.Equal(JsonConvert.SerializeObject(state), JsonConvert.SerializeObject(restored));
		}

		[Fact]
		public void APlayersProfileIsSavedAndRestoredWithEveryModule()
		{
			var player = new Player();
			var money = player.Module<MoneyModule>();
			money.AddIngame(700);
			money.AddTokens("Golf", 12);
			player.Run(new S.CarsModule_UnlockCar { carId = "Golf" });
			// Claiming the daily reward starts its cooldown, which the restored profile must still
			// report.
			player.Run(new S.DesertWarsDailyRewardModule_ClaimRewards { withBonus = false });

			// Only the serialized profile is carried over, so the new Player rests on saved data
			// alone.
			var saved = Serializer.Deserialize<S.UserProfile>(Serializer.Serialize(player.Core.UserProfile));
			var restored = new Player(saved);

			// Compared with the live module, not 700, so the check holds whatever the reward claim
			// added.
			Assert.Equal(money.Ingame, restored.Module<MoneyModule>().Ingame);
			// Of the 12 tokens added, unlocking Golf leaves 2.
			Assert.Equal(2, restored.Module<MoneyModule>().Tokens("Golf"));
			Assert.Equal("Golf_0", restored.Module<CarsModule>().GetCarStateCloneByCarId("Golf").UpgradeId);
			Assert.True(restored.Module<DesertWarsDailyRewardModule>().IsInCooldown(player.Now));
			// Matching module keys show no module's state was lost or added on reload.
			Assert.Equal(player.Core.UserProfile.ModuleStates.Keys, restored.Core.UserProfile.ModuleStates.Keys);
		}

		[Fact]
		public void ModuleStatesKeepEveryFieldThroughTheGameFormatters()
		{
			AssertRoundTrip(new BattleResultsModuleState
			{
				BattleResult = new S.BattleResult { Destroyed = 3, Victory = true, GameMode = "TeamDeathmatch" },
				FirstBattlesBonusTimestamp = 11, FirstBattlesBonusCounter = 2, PremiumChestStars = 4,
				LastTenMatchesResults = new List<bool> { true, false }, HonorPoints = 5, League = 6, GotChest = true,
				ResetRealCapTimeStamp = 637000000000000000, TotalDailyAmountReal = 7, ShowDailyCurrencyLimitDialog = true
			});
			AssertRoundTrip(new CarsModuleState
			{
				Cars = new List<CarState> { new CarState { CarId = "car", MainWeaponId = "gun", MainWeaponUpgradeId = "gun_1", UpgradeId = "car_1", ChipInstanceIds = new[] { "chip", null } } },
				ActiveCarId = "car", Squad = new[] { "car", null }, UnlockedSlots = 2, Version = 1
			});
			AssertRoundTrip(new ChestsSlotsState
			{
				CurrentChestOrderIndex = 1, CurrentLapInChestMap = 2, LatTimeAdWatched = 3, LastTimeAdsChestRecieved = 4,
				SpeedUps = 5, ChestsToday = 6, NextResetTimestamp = 7,
				ChestsSlotsInfo = new[] { new ChestSlotInfo { HasChest = true, IsOpening = true, ChestTag = "chest_common", OpenEndTimeStamp = 8 }, new ChestSlotInfo() }
			});
			AssertRoundTrip(new TutorialState { StepId = 3, Version = 2, ShotgunUnlocked = true, SecondBattleFinished = true });
			AssertRoundTrip(new AchievementModuleState
			{
				SavedAchievements = new List<AchievementState> { new AchievementState { Id = "kills", CurrentProgress = 4, CurrentLevel = 1, Type = "Kill", Action = "kill", HiddenInList = true } },
				OverallProgress = 1, FirstLoginTime = 2, DaysFromFirstLogin = 3, AchievementsUnlocked = 4
			});
		}
	}
}
