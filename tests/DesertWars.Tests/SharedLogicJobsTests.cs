/*
 * Tests the shared game logic through a Player object that seeds state, runs jobs and moves the
 * clock. Each test first puts coins, tokens or progress straight into a module, then runs job
 * objects with Run or Run<T> and checks the module state or the returned value. Time moves only by
 * setting Player.Now, so cooldowns and timers are tested without waiting. Depending on the job, a
 * refused job either returns null or false, leaves state unchanged, or throws. The static
 * Player.Defs definitions supply prices, chests and quests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogic.Modules;
using S;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The player's jobs, each run through SharedLogicCore as the game sends them.
	/// </summary>
	public class SharedLogicJobsTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each Fact, so every test starts with a fresh
		/// Player and zeroed money.
		/// </summary>
		private readonly Player _player = new Player();

		/// <summary>
		/// Looked up again on each use, so every access reads the player's current module.
		/// </summary>
		private MoneyModule Money => _player.Module<MoneyModule>();

		[Fact]
		public void BuyingACarSpendsItsPriceOnlyWhenThePlayerHasIt()
		{
			// Tokens alone are not enough: with 10 tokens and no coins, the unlock is refused
			// without throwing and UpgradeId stays null.
			Money.AddTokens("Golf", 10);
			_player.Run(new CarsModule_UnlockCar { carId = "Golf" });
			Assert.Null(_player.Module<CarsModule>().GetCarStateCloneByCarId("Golf").UpgradeId);

			Money.AddIngame(600);
			_player.Run(new CarsModule_UnlockCar { carId = "Golf" });

			Assert.Equal("Golf_0", _player.Module<CarsModule>().GetCarStateCloneByCarId("Golf").UpgradeId);
			// 600 coins minus the price leaves 100, so the Golf unlock costs 500 coins plus all 10
			// tokens.
			Assert.Equal(100, Money.Ingame);
			Assert.Equal(0, Money.Tokens("Golf"));
		}

		[Fact]
		public void AnOwnedCarIsEquippedIntoTheSquadAndMadeActive()
		{
			// Exactly the 500 coins and 10 tokens the Golf unlock costs in the test above.
			Money.AddIngame(500);
			Money.AddTokens("Golf", 10);
			_player.Run(new CarsModule_UnlockCar { carId = "Golf" });

			_player.Run(new CarsModule_AddCarToSquad { slotId = 0, carId = "Golf" });
			_player.Run(new CarsModule_SetActiveCar { carId = "Golf" });

			var cars = _player.Module<CarsModule>();
			Assert.Equal("Golf", cars.SquadSlots[0]);
			Assert.Equal("Golf", cars.ActiveCarId);
			// Hummer was never unlocked, and making it active throws instead of being ignored.
			Assert.ThrowsAny<Exception>(() => _player.Run(new CarsModule_SetActiveCar { carId = "Hummer" }));
		}

		[Fact]
		public void AnUpgradeIsInstalledOnlyOnceItIsReady()
		{
			Money.AddIngame(200);
			Money.AddTokens("Sedan", 10);
			_player.Run(new UpgradesModule_BuyUpgrade { upgradeInfo = "Sedan_1" });

			// After 30 seconds the upgrade is not ready yet, and UseReadyUpgrade does nothing
			// rather than failing.
			_player.Now = _player.Now.AddSeconds(30);
			_player.Run(new UpgradesModule_UseReadyUpgrade());
			Assert.Equal(0, _player.Module<CarsModule>().CurrentCarUpgrade.Level);

			// At 61 seconds in total the upgrade is ready and installs as level 1, and the 200
			// coins are fully spent.
			_player.Now = _player.Now.AddSeconds(31);
			_player.Run(new UpgradesModule_UseReadyUpgrade());
			Assert.Equal(1, _player.Module<CarsModule>().CurrentCarUpgrade.Level);
			Assert.Equal(0, Money.Ingame);
		}

		[Fact]
		public void UnlockingAWeaponMakesItAvailable()
		{
			Money.AddIngame(300);
			Money.AddTokens("Vulcan", 10);
			_player.Run(new WeaponsModule_UnlockWeapon { weaponId = "Vulcan" });

			Assert.True(_player.Module<WeaponsModule>().IsWeaponUnlocked("Vulcan"));
			// Unlocking this weapon also sets a tutorial flag.
			Assert.True(_player.Module<TutorialModule>().MachineGunUnlocked);
		}

		[Fact]
		public void RollingForAChestSpendsChestCoinsAndNeedsEnough()
		{
			// With no chest coins the roll returns null instead of throwing.
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new ChestSlotsModule_RollForChest()));

			Money.AddChestCoins(150);
			var rewards = _player.Run<List<ChestsRewardDef>>(new ChestSlotsModule_RollForChest());

			Assert.NotEmpty(rewards);
			// All 150 coins are gone after one roll.
			Assert.Equal(0, Money.ChestCoins);

			// After the first crate, a one-time one, the order's other crates come round and round.
			var slots = _player.Module<ChestSlotsModule>();
			Assert.True(Player.Defs.ChestOrderDefs[0].IsOneTime);
			var rest = Player.Defs.ChestOrderDefs.Skip(1).Select(o => o.ChestTag).ToList();
			var tags = new List<string>();
			Money.AddChestCoins(10000);
			// Two full laps of the remaining order show that it wraps back to its second crate and
			// never to the one-time first crate; the 10000 coins pay for every roll.
			for (var i = 0; i < 2 * rest.Count; i++)
			{
				// Read before each roll, so each tag is the crate that roll is about to give.
				tags.Add(slots.GetCurrentChestTag());
				_player.Run<List<ChestsRewardDef>>(new ChestSlotsModule_RollForChest());
			}
			Assert.Equal(rest.Concat(rest), tags);

			// The day's price is reset once its time has come; before, the slots keep their chests.
			_player.Run(new ChestSlotsModule_ResetPrice());
			slots.AddChest();
			var coins = Money.ChestCoins;
			_player.Run(new ChestSlotsModule_ResetPrice());
			Assert.False(slots.SlotIsEmpty(0));
			// The reset that is not due leaves the filled slot and the chest coins untouched.
			Assert.Equal(coins, Money.ChestCoins);
		}

		[Fact]
		public void TheDaysFreeCrystalsAndCoinsAreGivenOnlyForTheFreeCards()
		{
			var coins = Money.Ingame;
			// Cards that are not free throw, and neither crystals nor coins change.
			Assert.ThrowsAny<Exception>(() => _player.Run(new FreeStuffModule_GiveDailyHardToPlayer { id = "gems_big" }));
			Assert.ThrowsAny<Exception>(() => _player.Run(new FreeStuffModule_GiveDailySoftToPlayer { id = "coins_big" }));
			Assert.Equal(0, Money.Real);
			Assert.Equal(coins, Money.Ingame);

			_player.Run(new FreeStuffModule_GiveDailyHardToPlayer { id = "gems_free" });
			// The free card gives exactly the Amount in its definition.
			Assert.Equal(Player.Defs.BankCardsDefs.Single(c => c.Id == "gems_free").Amount, Money.Real);
		}

		[Fact]
		public void AChestSlotOpensOnlyWhenItsTimeIsUp()
		{
			var slots = _player.Module<ChestSlotsModule>();
			slots.AddChest();
			// Reads the open time of whichever chest AddChest put into slot 0.
			var openSeconds = Player.Defs.ChestDefs.First(c => c.Tag == slots.GetSlotInfo(0).ChestTag).OpenTimeSeconds;

			Assert.True(_player.Run<bool>(new ChestSlotsModule_StartOpeningChest { slotIndex = 0 }));
			// Once opening has started, an early open returns null and the chest stays in its
			// slot.
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new ChestSlotsModule_TryOpenChest { slotIndex = 0 }));

			// Moving the clock by exactly the open time is enough, so the limit itself counts as
			// time up.
			_player.Now = _player.Now.AddSeconds(openSeconds);
			Assert.NotEmpty(_player.Run<List<ChestsRewardDef>>(new ChestSlotsModule_TryOpenChest { slotIndex = 0 }));
			Assert.True(slots.SlotIsEmpty(0));
		}

		[Fact]
		public void BuyingAChestCostsItsHardMoneyPrice()
		{
			// With no crystals the purchase returns null.
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new DesertWarsChestModule_BuyChestByTag { chestTag = "chest_rare" }));

			Money.AddReal(60);
			Assert.NotEmpty(_player.Run<List<ChestsRewardDef>>(new DesertWarsChestModule_BuyChestByTag { chestTag = "chest_rare" }));
			// 60 crystals cover the rare chest, and some of them are spent.
			Assert.True(Money.Real < 60);
		}

		[Fact]
		public void DailyRewardsAreClaimedOncePerDay()
		{
			var reward = _player.Run<ChestsRewardDef>(new DesertWarsDailyRewardModule_ClaimRewards { withBonus = false });
			// Coins start at zero, so the reward's Amount equals the coin total afterwards.
			Assert.Equal(reward.Amount, Money.Ingame);

			// A second claim on the same day returns null.
			Assert.Null(_player.Run<ChestsRewardDef>(new DesertWarsDailyRewardModule_ClaimRewards { withBonus = false }));

			_player.Now = _player.Now.AddDays(1);
			Assert.NotNull(_player.Run<ChestsRewardDef>(new DesertWarsDailyRewardModule_ClaimRewards { withBonus = false }));
		}

		[Fact]
		public void AQuestPaysOnceCompletedAndThenCoolsDown()
		{
			var quests = _player.Module<DesertWarsQuestsModule>();
			var quest = quests.GetRegularQuests().First();
			var def = Player.Defs.QuestDefDict[quest.Id];
			// Claiming before any progress returns null.
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new DesertWarsQuestsModule_ClaimQuestReward { questId = quest.Id, doubleReward = false }));

			// Raising the progress by the definition's Amount reaches the quest's goal.
			_player.Run(new DesertWarsQuestsModule_IncrementQuestById { questId = quest.Id, delta = def.Amount });
			Assert.NotEmpty(_player.Run<List<ChestsRewardDef>>(new DesertWarsQuestsModule_ClaimQuestReward { questId = quest.Id, doubleReward = false }));

			Assert.True(quests.IsQuestInCooldown(_player.Now, quest.Id));
			// After a claim the quest goes into cooldown, and claiming again returns null.
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new DesertWarsQuestsModule_ClaimQuestReward { questId = quest.Id, doubleReward = false }));
		}

		[Fact]
		public void ACareerStepPaysOnceAllItsQuestsAreClaimed()
		{
			var quests = _player.Module<DesertWarsQuestsModule>();
			var step = Player.Defs.CareerStepDefDict[quests.GetCurrentCareerStepId()];
			// A step lists up to three quests; empty ones are skipped.
			var stepQuests = new[] { step.Quest1, step.Quest2, step.Quest3 }.Where(q => q != null).ToList();
			foreach (var questId in stepQuests)
				_player.Run(new DesertWarsQuestsModule_IncrementQuestById { questId = questId, delta = Player.Defs.QuestDefDict[questId].Amount });
			// Completing the step's quests is not enough; each quest must also be claimed.
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new DesertWarsQuestsModule_ClaimStepReward { stepId = step.Id }));

			foreach (var questId in stepQuests)
				_player.Run(new DesertWarsQuestsModule_ClaimQuestReward { questId = questId, doubleReward = false });
			Assert.NotEmpty(_player.Run<List<ChestsRewardDef>>(new DesertWarsQuestsModule_ClaimStepReward { stepId = step.Id }));

			Assert.True(quests.IsCareerStepClaimed(step.Id));
			// Claiming the step moves the current step on.
			Assert.NotEqual(step.Id, quests.GetCurrentCareerStepId());
		}

		[Fact]
		public void AnAchievementPaysWhenItsGoalIsReached()
		{
			var achievements = _player.Module<AchievementModule>();
			// Called on the module directly, not as a job: one car unlock is short of the
			// collector goal, two reach it, and the reward pays only once.
			achievements.IncrementAchievementsByAction("UnlockCar", 1);
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new AchievementModule_ClaimReward { type = "collector" }));

			achievements.IncrementAchievementsByAction("UnlockCar", 1);
			Assert.NotEmpty(_player.Run<List<ChestsRewardDef>>(new AchievementModule_ClaimReward { type = "collector" }));
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new AchievementModule_ClaimReward { type = "collector" }));
		}

		[Fact]
		public void TheKingChestOpensWithAllStarsThenWaitsForTheNextDay()
		{
			var king = _player.Module<KingChestModule>();
			Assert.Null(_player.Run<List<ChestsRewardDef>>(new KingChestModule_TryOpenChest()));

			// Stops as soon as the chest can open, so the test does not depend on how many stars a
			// battle gives; MaxStars caps the loop.
			for (var battle = 0; battle < KingChestModule.MaxStars && !king.CanOpen(); battle++)
				_player.Run(new BattleResultsModule_RegisterResult { battleResult = GreatVictory(), isPremium = false });
			Assert.NotEmpty(_player.Run<List<ChestsRewardDef>>(new KingChestModule_TryOpenChest()));

			// While the chest is in cooldown, a further great victory adds no stars.
			_player.Run(new BattleResultsModule_RegisterResult { battleResult = GreatVictory(), isPremium = false });
			Assert.Equal(0, king.Stars);
			Assert.True(king.IsInCooldown(_player.Now));
		}

		private static BattleResult GreatVictory()
		{
			// Every flag that can earn extra stars or rewards is set; each call returns a new
			// object.
			return new BattleResult { Victory = true, Destroyed = 3, MVP = true, MostKills = true, BattleFinished = true, GameMode = "TeamDeathmatch", ResultsOnCar = new Dictionary<string, BattleResult.CarStats>() };
		}

		[Fact]
		public void ARespawnIsPaidOnlyWithEnoughMoney()
		{
			// The same job is run twice: with 0 coins it fails, and with 15 coins it leaves 15 −
			// 10 = 5.
			var respawn = new MoneyModule_TryToSpend { itemId = "Sedan", purchaseType = MoneyModule.PurchaseType.RESPAWN, ingamePrice = 10, realPrice = 0 };
			Assert.False(_player.Run<bool>(respawn));

			Money.AddIngame(15);
			Assert.True(_player.Run<bool>(respawn));
			Assert.Equal(5, Money.Ingame);
		}

		[Fact]
		public void ASoftPackIsBoughtWithHardMoney()
		{
			var pack = Player.Defs.SoftMoneyShopItemDefs.First(p => !p.IsFree);
			// Without crystals the pack is refused without throwing, and no coins are added.
			_player.Run(new MoneyModule_BuySoftPack { softPackDefId = pack.Id });
			Assert.Equal(0, Money.Ingame);

			// Exactly the price, so crystals end at 0 and coins equal Amount plus FreeAmount.
			Money.AddReal(pack.PriceCost);
			_player.Run(new MoneyModule_BuySoftPack { softPackDefId = pack.Id });
			Assert.Equal(pack.Amount + pack.FreeAmount, Money.Ingame);
			Assert.Equal(0, Money.Real);
		}

		[Fact]
		public void ABattleResultPaysRewardsAndExperience()
		{
			var rewards = _player.Run<BattleRewards>(new BattleResultsModule_RegisterResult { battleResult = GreatVictory(), isPremium = false });

			Assert.True(rewards.InGame > 0);
			// Money starts at zero, so the returned rewards must equal the new coin and chest coin
			// totals.
			Assert.Equal(rewards.InGame, Money.Ingame);
			Assert.Equal(rewards.ChestMoney, Money.ChestCoins);
			// Either check is enough, since experience may reset to zero when the level goes up.
			Assert.True(_player.Module<ExperienceModule>().Exp > 0 || _player.Module<ExperienceModule>().Level > 1);
			Assert.Equal(rewards.CollectedStars, _player.Module<KingChestModule>().Stars);
		}

		[Fact]
		public void ACarSlotUnlocksByLevelOrForHardMoney()
		{
			var cars = _player.Module<CarsModule>();
			// Slot 1 is locked at the start; 100 experience makes it unlockable by level.
			Assert.False(_player.Run<bool>(new CarsModule_TryUnlockSlot { slotId = 1 }));

			_player.Module<ExperienceModule>().AddExperience(100);
			Assert.True(_player.Run<bool>(new CarsModule_TryUnlockSlot { slotId = 1 }));

			Assert.False(_player.Run<bool>(new CarsModule_TryBuySlot { slotId = 2 }));
			Money.AddReal(cars.GetSlotDef(2).Price);
			Assert.True(_player.Run<bool>(new CarsModule_TryBuySlot { slotId = 2 }));
			// Slots 0, 1 and 2 give three unlocked slots.
			Assert.Equal(3, cars.UnlockedSlots);
		}

		[Fact]
		public void AStorePurchaseIsNotGrantedWithoutAValidReceipt()
		{
			// A store receipt with a made-up payload; the claim must not throw and must grant no
			// crystals.
			var receipt = new UnityPurchaseReceipt { Store = "GooglePlay", TransactionID = "t1", Payload = "{\"json\":\"{}\",\"signature\":\"c2ln\"}" };
			_player.Run(new PremiumShopModule_ClaimItem { skuId = Player.Defs.BankCardsDefs[0].Id, receipt = receipt });

			Assert.Equal(0, Money.Real);
		}
	}
}
