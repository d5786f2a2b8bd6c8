using System.Collections.Generic;
using System.Linq;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The garage's jobs, each played from the start class as the host starts the game,
	/// checked on the shared logic's state and on the screens the host prints. A new player has
	/// little money: a test gives the parts and coins a job needs through the money module.
	/// </summary>
	[Collection(GameCollection.Name)]
	public class GarageJobsTests
	{
		/// <summary>
		/// The tile of that car or weapon, as the host names it: the screens make one a definition,
		/// in the definitions' order.
		/// </summary>
		private static string Tile(IEnumerable<string> ids, string id)
		{
			return $"ItemView[{ids.ToList().IndexOf(id)}]";
		}

		private static string CarTile(string carId)
		{
			return Tile(Player.Defs.CarDefs.Where(c => c.IsInGame).Select(c => c.Id), carId);
		}

		private static string WeaponTile(string weaponId)
		{
			return Tile(Player.Defs.WeaponDefs.Select(w => w.Id), weaponId);
		}

		[Fact]
		public void ACarIsBoughtForPartsAndCoinsThenEquippedAndMadeActive()
		{
			using (var game = new Game())
			{
				var cars = game.Resolve<CarsModule>();
				var money = game.Resolve<MoneyModule>();
				var loc = game.Resolve<LocalizationData>();
				var unlock = cars.GetFirstUpgrade("Golf");
				var tile = CarTile("Golf");

				// Without its parts, the car offers Buy now (the packs of parts, for real money) and
				// its unlock button says so.
				var locked = game.Do("click MainMenuScreen.OpenCars", $"click {tile}.OnClick", "screens CarSelectScreen");
				Assert.Contains("BuyNowButton: [button]", locked);
				Assert.Contains($"Label: \"{loc.Get("NotEnoughCards")}\"", locked);

				// With the parts, the screen's button unlocks the car for its coins too.
				money.AddTokens("Golf", unlock.TokenPrice);
				var refused = game.Do("click CarSelectScreen.Upgrade", "screens GenericMessageBoxScreen");
				Assert.Contains(loc.Get("not_enough_soft_money"), refused);
				Assert.False(cars.IsCarUnlocked("Golf"));
				game.Do("click GenericMessageBoxScreen._buttonA");

				money.AddIngame(unlock.IngamePrice);
				var bought = game.Do("click CarSelectScreen.Upgrade", "screens CarSelectScreen");
				Assert.True(cars.IsCarUnlocked("Golf"));
				Assert.Equal(0, money.Ingame);
				Assert.Equal(0, money.Tokens("Golf"));
				Assert.Contains("EquipButton: [button]", bought);

				// Into the squad's only slot, then that slot's car made the one to drive.
				var equipped = game.Do($"click {tile}.Equip", "click SlotItem[0]._button", "screens CarSelectScreen");
				Assert.Equal("Golf", cars.SquadSlots[0]);
				Assert.Equal("Golf", cars.ActiveCarId);
				Assert.Contains($"_carName: \"{loc.Get("Golf")}\"", equipped);
				Assert.DoesNotContain("EquipButton", equipped);
				Assert.Equal("", game.Errors);
			}
		}

		[Theory]
		[InlineData("Sedan")]
		[InlineData("Vulcan")]
		public void AnUpgradeStartsIsNotSpedUpWithoutCrystalsAndFinishesInTime(string itemId)
		{
			using (var game = new Game())
			{
				var money = game.Resolve<MoneyModule>();
				var upgrades = game.Resolve<UpgradesModule>();
				var time = game.Resolve<SharedTime>();
				var loc = game.Resolve<LocalizationData>();
				var isCar = itemId == "Sedan";
				string[] open;
				UpgradeDef upgrade;
				if (isCar)
				{
					upgrade = game.Resolve<CarsModule>().GetNextOrLastUpgrade(itemId);
					open = new[] { "click CarSelectScreen.Upgrade" };
				}
				else
				{
					// The weapon is unlocked first, with the same button.
					var weapons = game.Resolve<WeaponsModule>();
					upgrade = Player.Defs.WeaponUpgradeDefs.First(u => u.ItemId == itemId && u.Level == 1);
					money.AddTokens(itemId, weapons.GetFirstUpgrade(itemId).TokenPrice);
					money.AddIngame(weapons.GetFirstUpgrade(itemId).IngamePrice);
					game.Do("click MainMenuScreen.OpenCars", "click CarSelectScreen.GoToGarageAndSelectGun", $"click {WeaponTile(itemId)}.OnClick", "click WeaponSelectScreen.Upgrade");
					Assert.True(weapons.IsWeaponUnlocked(itemId));
					open = new[] { "click WeaponSelectScreen.Upgrade" };
				}
				money.AddTokens(itemId, upgrade.TokenPrice);
				money.AddIngame(upgrade.IngamePrice);
				var screen = isCar ? "CarSelectScreen" : "WeaponSelectScreen";

				var dialog = game.Do((isCar ? new[] { "click MainMenuScreen.OpenCars" } : new string[0]).Concat(open).Concat(new[] { "screens UpgradeScreen" }).ToArray());
				Assert.Contains($"Label: \"{loc.Get("toUpgrade")} [money_soft] {upgrade.IngamePrice}\"", dialog);
				var started = game.Do("click UpgradeScreen.StartUpgrade", "screens UpgradeScreen");
				Assert.Equal(upgrade.Id, upgrades.CurrentUpgrade.Value.Def.Id);
				Assert.Equal(0, money.Ingame);
				Assert.Equal(0, money.Tokens(itemId));
				Assert.Contains($"_upgradeCaption: \"{loc.Get("upgrade_caption")}\"", started);
				Assert.Contains($"Label: \"{loc.Get("upgrade_speed_up")} [money_hard] ", started);

				var refused = game.Do("click UpgradeScreen.SpeedUpUpgrade", "screens GenericMessageBoxScreen");
				Assert.Contains(loc.Get("not_enough_hard_money"), refused);
				Assert.False(upgrades.IsUpgradeCompleted(time.Now));

				var finished = game.Do(new[] { "click GenericMessageBoxScreen._buttonA", $"wait {upgrade.Duration}" }.Concat(open).Concat(new[] { "screens" }).ToArray());
				Assert.Null(upgrades.CurrentUpgrade);
				Assert.Equal(upgrade.Id, isCar ? game.Resolve<CarsModule>().GetCarStateCloneByCarId(itemId).UpgradeId : game.Resolve<WeaponsModule>().GetUpgrade(itemId).Id);
				Assert.Contains($"== {screen}", finished);
				Assert.Contains("CompleteButton: [button]", finished);
				if (isCar)
				{
					// The car screen's own upgrade button buys the next level too.
					var next = game.Resolve<CarsModule>().GetNextOrLastUpgrade(itemId);
					money.AddTokens(itemId, next.TokenPrice);
					money.AddIngame(next.IngamePrice);
					game.Do("click CarSelectScreen.StartUpgrade");
					Assert.Equal(next.Id, upgrades.CurrentUpgrade.Value.Def.Id);
				}
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ThePartsPacksAreOfferedForRealMoneyAndRefusedAsUnpaid()
		{
			using (var game = new Game())
			{
				var money = game.Resolve<MoneyModule>();
				var car = game.Resolve<CarsModule>().ActiveCarId;

				// A locked car without its parts: the one pack that unlocks it.
				var unlock = game.Do("click MainMenuScreen.OpenCars", $"click {CarTile("Hummer")}.OnClick", "click CarSelectScreen.Upgrade", "screens TokenPacksScreen");
				Assert.Contains("UnlockPack", unlock);
				Assert.Contains("priceText: \"2.99 USD\"", unlock);

				// The upgrade dialog of an unlocked car: its three packs.
				var packs = game.Do("click TokenPacksScreen.Close", $"click {CarTile(car)}.OnClick", "click CarSelectScreen.Upgrade", "click UpgradeScreen.ShowTokenShop", "screens TokenPacksScreen");
				Assert.Contains("priceText: \"0.99 USD\"", packs);
				Assert.Contains("priceText: \"4.99 USD\"", packs);
				Assert.Contains("priceText: \"9.99 USD\"", packs);

				game.Do("click TokenPackItem[1].button", "wait 2");
				Assert.Equal(0, money.Tokens(car));
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AWeaponIsUnlockedForItsPartsThenEquippedAndUnequipped()
		{
			using (var game = new Game())
			{
				var cars = game.Resolve<CarsModule>();
				var weapons = game.Resolve<WeaponsModule>();
				var money = game.Resolve<MoneyModule>();
				var loc = game.Resolve<LocalizationData>();
				var unlock = weapons.GetFirstUpgrade("Vulcan");
				var car = cars.ActiveCarId;
				var defaultWeapon = cars.GetMainWeaponIdbyCarId(car);

				// Without its parts, the unlock says where they come from.
				var hint = game.Do("click MainMenuScreen.OpenCars", "click CarSelectScreen.GoToGarageAndSelectGun", $"click {WeaponTile("Vulcan")}.OnClick",
					"click WeaponSelectScreen.Upgrade", "screens GenericMessageBoxScreen");
				Assert.Contains(loc.Get("weapon_tokens_hint"), hint);
				Assert.False(weapons.IsWeaponUnlocked("Vulcan"));

				money.AddTokens("Vulcan", unlock.TokenPrice);
				money.AddIngame(unlock.IngamePrice);
				var unlocked = game.Do("click GenericMessageBoxScreen._buttonA", "click WeaponSelectScreen.Upgrade", "screens WeaponSelectScreen");
				Assert.True(weapons.IsWeaponUnlocked("Vulcan"));
				Assert.Equal(0, money.Ingame);
				Assert.Contains("_equipButton: [button]", unlocked);

				var equipped = game.Do("click WeaponSelectScreen.AskEquip", "screens WeaponSelectScreen");
				Assert.Equal("Vulcan", cars.GetMainWeaponIdbyCarId(car));
				Assert.Contains(string.Format(loc.Get("weapon_installed_on"), loc.Get(car)), equipped);
				Assert.DoesNotContain("_equipButton", equipped);

				var unequipped = game.Do("click WeaponSelectScreen.Unequip", "screens WeaponSelectScreen");
				Assert.Equal(defaultWeapon, cars.GetMainWeaponIdbyCarId(car));
				Assert.Contains("_equipButton: [button]", unequipped);
				Assert.DoesNotContain(string.Format(loc.Get("weapon_installed_on"), loc.Get(car)), unequipped);
				Assert.Equal("", game.Errors);
			}
		}
	}
}
