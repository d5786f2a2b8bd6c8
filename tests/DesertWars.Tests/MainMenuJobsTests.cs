using System;
using System.Linq;
using System.Text.RegularExpressions;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using S;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The main menu's jobs, each played from the start class as the host starts the game,
	/// checked on the shared logic's state and on the screens the host prints.
	/// </summary>
	[Collection(GameCollection.Name)]
	public class MainMenuJobsTests
	{
		private static int Count(string text, string part)
		{
			return Regex.Matches(text, Regex.Escape(part)).Count;
		}

		/// <summary>
		/// The name the rewards popup gives the chest of that tag.
		/// </summary>
		private static string ChestName(Game game, string tag)
		{
			return game.Resolve<LocalizationData>().Get(game.Resolve<DesertWarsChestModule>().GetChestByTag(tag).Name);
		}

		[Fact]
		public void TheMenuShowsTheNewPlayersMoneyLevelAndChestSlots()
		{
			using (var game = new Game())
			{
				var screens = game.Screens();
				var money = game.Resolve<MoneyModule>();

				Assert.Contains("== MainMenuScreen", screens);
				Assert.Contains("== PlayerStatsOverlay", screens);
				Assert.Contains($"_allMoney: \"[money_chest] {money.ChestCoins}   [money_soft][add_small] {money.Ingame}   [money_hard][add_small] {money.Real}\"", screens);
				Assert.Contains($"_levelText: \"{game.Resolve<ExperienceModule>().Level}\"", screens);
				Assert.Equal(game.Resolve<ChestSlotsModule>().GetChestSlotsInfo().Count, Count(screens, "SlotButton: [button]"));
				// The garage's camera has slid away behind the menu's.
				Assert.False(UnityEngine.Object.FindObjectOfType<GarageCameraController>().GetComponent<UnityEngine.Camera>().enabled);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AChatMessageSentShowsInTheChat()
		{
			var named = new Player();
			named.Run(new PlayerIdentity_SetPlayerName { name = "Roadster" });
			using (var game = new Game(named.Core.UserProfile))
			{
				var chat = game.Do("click PlayerStatsOverlay._chatButton", "type ChatScreen._input hello", "click ChatScreen.Send", "screens ChatScreen");

				Assert.Contains("_messages: \"Roadster: hello\"", chat);
				Assert.Contains("_input: input \"\"", chat);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void TheBattleCrateRollsOnlyWithEnoughChestCoins()
		{
			using (var game = new Game())
			{
				var crates = game.Resolve<ChestSlotsModule>();
				var price = crates.GetCurrentChestPrice();
				var popup = game.Do("click MainMenuScreen._spinBattleChestButton", "screens");
				Assert.Contains("== BattleCratePopup", popup);
				Assert.Contains($"costs {price} points", popup);
				game.Do("click BattleCratePopup._closeButton");

				var money = game.Resolve<MoneyModule>();
				money.AddChestCoins(price);
				var crate = ChestName(game, crates.GetCurrentChestTag());
				var rolled = game.Do("click MainMenuScreen._spinBattleChestButton", "wait 5", "screens");

				Assert.Equal(0, money.ChestCoins);
				Assert.Contains("== RewardsPopupScreen", rolled);
				Assert.Contains($"lootBoxName: \"{crate}\"", rolled);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ACarSlotIsBoughtForHardMoneyOnlyWhenThePlayerHasIt()
		{
			using (var game = new Game())
			{
				var cars = game.Resolve<CarsModule>();
				var slot = game.Resolve<DraviBex.SharedLogic.Definitions>().SlotDefs[cars.UnlockedSlots];
				// The menu lists the buttons of the locked places from the last one to the next one.
				var button = $"UnlockSlotButton[{MenuCarSlot.slots.Length - 1 - slot.Index}].buyButton";

				var refused = game.Do("click " + button, "click GenericMessageBoxScreen._buttonB", "screens");
				Assert.Contains("You don't have enough crystals.", refused);
				Assert.Equal(1, cars.UnlockedSlots);
				game.Do("click GenericMessageBoxScreen._buttonA");

				var money = game.Resolve<MoneyModule>();
				money.AddReal(slot.Price);
				var bought = game.Do("click " + button, "click GenericMessageBoxScreen._buttonB", "screens");

				Assert.Equal(2, cars.UnlockedSlots);
				Assert.Equal(0, money.Real);
				Assert.Contains("== SlotUnlockedScreen", bought);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void TheKingChestShowsItsStarsWhileItCannotOpen()
		{
			using (var game = new Game())
			{
				var kingChest = game.Resolve<KingChestModule>();
				Assert.False(kingChest.CanOpen());

				var popup = game.Do("click MainMenuScreen._kingChestButton", "screens");

				Assert.Contains("== SuperChestPopupScreen", popup);
				Assert.Contains($"_progressText: \"{kingChest.Stars}/25\"", popup);
				Assert.DoesNotContain("== RewardsPopupScreen", popup);
				Assert.False(kingChest.CanOpen());
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AReadyChestSlotOpensWithItsRewards()
		{
			// A saved player whose chest in the first slot finished opening an hour ago; the day's
			// crate price was reset already (a minute on, so that the next reset is still to come
			// when the game starts), and so the menu keeps the chest.
			var saved = new Player { Now = DateTime.UtcNow.AddMinutes(1) };
			saved.Run(new ChestSlotsModule_ResetPrice());
			saved.Module<ChestSlotsModule>().AddChest();
			var openSeconds = Player.Defs.ChestDefs.First(c => c.Tag == saved.Module<ChestSlotsModule>().GetSlotInfo(0).ChestTag).OpenTimeSeconds;
			saved.Now = DateTime.UtcNow.AddSeconds(-openSeconds).AddHours(-1);
			saved.Run(new ChestSlotsModule_StartOpeningChest { slotIndex = 0 });

			using (var game = new Game(saved.Core.UserProfile))
			{
				var slots = game.Resolve<ChestSlotsModule>();
				Assert.False(slots.SlotIsEmpty(0));
				var chest = ChestName(game, slots.GetSlotInfo(0).ChestTag);

				var opened = game.Do("click ChestSlot[0].SlotButton", "screens");

				Assert.True(slots.SlotIsEmpty(0));
				Assert.Contains("== RewardsPopupScreen", opened);
				Assert.Contains($"lootBoxName: \"{chest}\"", opened);
				Assert.Equal("", game.Errors);
			}
		}
	}
}
