using System.Linq;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The shop's jobs, each played from the start class as the host starts the game,
	/// checked on the shared logic's state and on the screens the host prints. The billing stand-in
	/// answers unpaid and the ad stand-in plays every ad to its end.
	/// </summary>
	[Collection(GameCollection.Name)]
	public class ShopJobsTests
	{
		/// <summary>
		/// The shop open on the tab of that handler, its cards built.
		/// </summary>
		private static string OpenShop(Game game, string tab)
		{
			return game.Do("click MainMenuScreen.OpenPremium", "click PremiumShopScreen." + tab, "screens PremiumShopScreen");
		}

		[Fact]
		public void AChestIsBoughtInTheShopForCrystalsOnlyWhenThePlayerHasThem()
		{
			using (var game = new Game())
			{
				var chest = game.Resolve<DesertWarsChestModule>().GetChestByTag("chest_golden");
				var name = game.Resolve<LocalizationData>().Get(chest.Name);
				var money = game.Resolve<MoneyModule>();
				// The second crate card: the first is the free one.
				var shop = OpenShop(game, "ShowChestsScreen");
				Assert.Contains($"Name: \"{name}\"", shop);
				Assert.Contains($"Price: \"{chest.ImmediatelyOpenCost} [money_hard]\"", shop);

				var refused = game.Do("click LootboxShopItem[1].OnClickBuy", "click GenericMessageBoxScreen._buttonB", "screens");
				Assert.Contains("You don't have enough crystals.", refused);
				Assert.DoesNotContain("== RewardsPopupScreen", refused);
				Assert.Equal(0, money.Ingame);
				game.Do("click GenericMessageBoxScreen._buttonA");

				money.AddReal(chest.ImmediatelyOpenCost);
				var bought = game.Do("click LootboxShopItem[1].OnClickBuy", "click GenericMessageBoxScreen._buttonB", "screens");

				// Paid for, and its rewards given: the golden crate always holds coins.
				Assert.True(money.Real < chest.ImmediatelyOpenCost);
				Assert.True(money.Ingame > 0);
				Assert.Contains("== RewardsPopupScreen", bought);
				Assert.Contains($"lootBoxName: \"{name}\"", bought);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ACratesInfoListsItsRewardsWithTheirChances()
		{
			using (var game = new Game())
			{
				OpenShop(game, "ShowChestsScreen");
				var info = game.Do("click LootboxShopItem[1].OnClickInfo", "screens GenericMessageBoxScreen");

				// The golden crate's table: each reward, its amount and its chance.
				Assert.Contains("_caption: \"Golden crate\"", info);
				Assert.Contains("Golf x10: 39%", info);
				Assert.Contains("Coins x100: 9.66%", info);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ASoftPackIsBoughtForCrystalsOnlyWhenThePlayerHasThem()
		{
			using (var game = new Game())
			{
				var pack = game.Resolve<Definitions>().SoftMoneyShopItemDefs.First(p => !p.IsFree);
				var money = game.Resolve<MoneyModule>();
				var shop = OpenShop(game, "ShowSoftScreen");
				Assert.Contains($"Name: \"[money_soft] {pack.Amount}\"", shop);
				Assert.Contains($"Price: \"{pack.PriceCost} [money_hard]\"", shop);

				var refused = game.Do("click SoftMoneyShopItem[0]._btn", "click GenericMessageBoxScreen._buttonB", "screens");
				Assert.Contains("You don't have enough crystals.", refused);
				Assert.Equal(0, money.Ingame);
				game.Do("click GenericMessageBoxScreen._buttonA");

				money.AddReal(pack.PriceCost);
				var bought = game.Do("click SoftMoneyShopItem[0]._btn", "click GenericMessageBoxScreen._buttonB", "screens PlayerStatsOverlay");

				Assert.Equal(0, money.Real);
				Assert.Equal(pack.Amount + pack.FreeAmount, money.Ingame);
				Assert.Contains($"[money_soft][add_small] {money.Ingame}   [money_hard][add_small] 0", bought);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ADailyDealIsBoughtForCoinsOnlyWhenThePlayerHasThem()
		{
			using (var game = new Game())
			{
				var deals = game.Resolve<TokenShopModule>();
				var defs = game.Resolve<Definitions>().TokenShopItemDefDict;
				// Three different deals of five, two of them for crystals: one at least is for coins.
				var slot = Enumerable.Range(0, 3).First(i => defs[deals.GetItemInSlot(i).ItemDefId].Currency == MoneyType.Soft);
				var deal = defs[deals.GetItemInSlot(slot).ItemDefId];
				var money = game.Resolve<MoneyModule>();
				var shop = OpenShop(game, "ShowTokenShopScreen");
				Assert.Contains($"_price: \"{deal.Price} [money_soft]\"", shop);

				var refused = game.Do($"click TokenShopItem[{slot}].Buy", "click GenericMessageBoxScreen._buttonB", "screens");
				Assert.Contains("You don't have enough coins.", refused);
				Assert.Equal(0, money.Tokens(deal.ItemId));
				Assert.False(deals.GetItemInSlot(slot).IsBought);
				game.Do("click GenericMessageBoxScreen._buttonA");

				money.AddIngame(deal.Price);
				var bought = game.Do($"click TokenShopItem[{slot}].Buy", "click GenericMessageBoxScreen._buttonB", "screens PremiumShopScreen");
				Assert.Equal(0, money.Ingame);
				Assert.Equal(deal.Amount, money.Tokens(deal.ItemId));
				Assert.True(deals.GetItemInSlot(slot).IsBought);
				Assert.DoesNotContain($"_price: \"{deal.Price} [money_soft]\"", bought);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ARealMoneyPackIsRefusedAsUnpaidAndGivesNothing()
		{
			using (var game = new Game())
			{
				var pack = game.Resolve<Definitions>().BankCardsDefs.Where(p => p.MoneyType == MoneyType.HardMoney && !p.Id.EndsWith("_free")).OrderBy(p => p.Amount).First();
				var money = game.Resolve<MoneyModule>();
				// The first crystals card is the free one.
				var shop = OpenShop(game, "ShowCrystalsScreen");
				Assert.Contains($"Name: \"[money_hard] {pack.Amount}\"", shop);
				Assert.Contains("Price: \"0.99 USD\"", shop);

				var unpaid = game.Do("click MoneyShopItem[1]._btn", "wait 2", "screens PlayerStatsOverlay");
				Assert.Equal(0, money.Real);
				Assert.Contains("[money_hard][add_small] 0\"", unpaid);

				// Even a store that says paid gives nothing: the receipt is not one the shared logic
				// can validate.
				StandInStore.PurchasesSucceed = true;
				try
				{
					game.Do("click MoneyShopItem[1]._btn", "wait 2");
				}
				finally
				{
					StandInStore.PurchasesSucceed = false;
				}
				Assert.Equal(0, money.Real);
				Assert.Contains("[money_hard][add_small] 0\"", game.Do("screens PlayerStatsOverlay"));
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void TheShopsFreeStuffComesAgainAfterAnAdWatchedToItsEnd()
		{
			using (var game = new Game())
			{
				var free = game.Resolve<Definitions>().BankCardsDefs.First(p => p.Id.EndsWith("_free"));
				var money = game.Resolve<MoneyModule>();
				var freeStuff = game.Resolve<FreeStuffModule>();
				var shop = OpenShop(game, "ShowCrystalsScreen");
				Assert.Contains($"Name: \"[money_hard] {free.Amount}\"", shop);
				Assert.Contains("Price: \"Free\"", shop);

				// The day's free crystals come without an ad; the next ones only after one.
				var daily = game.Do("click MoneyShopItem[0]._btn", "screens");
				Assert.Equal(free.Amount, money.Real);
				Assert.Contains("== QuestRewardPopupScreen", daily);
				Assert.Contains("Price: \"Watch ad [TV-Icon]\"", daily);
				game.Do("click QuestRewardPopupScreen._okButton");

				// A skipped ad gives nothing.
				StandInAdNetwork.AdsSkipped = true;
				try
				{
					Assert.DoesNotContain("== QuestRewardPopupScreen", game.Do("click MoneyShopItem[0]._btn", "wait 2", "screens"));
				}
				finally
				{
					StandInAdNetwork.AdsSkipped = false;
				}
				Assert.Equal(free.Amount, money.Real);

				var ad = game.Do("click MoneyShopItem[0]._btn", "wait 2", "screens");
				Assert.Equal(2 * free.Amount, money.Real);
				Assert.Contains("== QuestRewardPopupScreen", ad);
				Assert.True(freeStuff.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Hard, System.DateTime.UtcNow));

				// The free crate alike: the day's one, then one after an ad.
				game.Do("click QuestRewardPopupScreen._okButton", "click PremiumShopScreen.ShowChestsScreen", "click LootboxShopItem[0].OnClickFree", "wait 2",
					"click RewardsPopupScreen.showAllButton", "wait 3", "click RewardsPopupScreen.okButton");
				Assert.True(freeStuff.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, System.DateTime.UtcNow));
				var coins = money.Ingame;
				var crate = game.Do("click LootboxShopItem[0].OnClickFree", "wait 2", "click RewardsPopupScreen.showAllButton", "wait 3", "click RewardsPopupScreen.okButton", "screens");
				Assert.True(freeStuff.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, System.DateTime.UtcNow));
				Assert.True(money.Ingame > coins);
				Assert.DoesNotContain("== RewardsPopupScreen", crate);
				Assert.Equal("", game.Errors);
			}
		}
	}
}
