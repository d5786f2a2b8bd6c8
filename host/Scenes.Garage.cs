// The host's part of the garage screens: cars, weapons, upgrades, squad.
using DesertWars;
using DraviBex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The four stats the upgrade dialog compares (durability, speed, ram, mobility for a car;
		/// damage, distance, fire rate and a special one for a weapon).
		/// </summary>
		private const int UpgradeParamCount = 4;

		private static void RegisterGarage()
		{
			Resources.RegisterPrefab(typeof(CarSelectScreen).Name, BuildCarSelectScreen);
			Resources.RegisterPrefab(typeof(WeaponSelectScreen).Name, BuildWeaponSelectScreen);
			Resources.RegisterPrefab(typeof(UpgradeScreen).Name, BuildUpgradeScreen);
			// Only the garage's screens open the packs of a car's parts.
			Resources.RegisterPrefab(typeof(TokenPacksScreen).Name, BuildTokenPacksScreen);
		}

		/// <summary>
		/// The cars: a tile of each in a scrolling row, the selected car's stats and buttons, the
		/// squad's five slots.
		/// </summary>
		private static GameObject BuildCarSelectScreen()
		{
			var screen = new GameObject(typeof(CarSelectScreen).Name);
			var cars = screen.AddComponent<CarSelectScreen>();
			// The weapon button, with its notification mark, shows only for an unlocked car.
			var weaponBlock = Child(screen, "WeaponBlock");
			var weaponButton = Child<Button>(weaponBlock, "WeaponButton");
			weaponButton.gameObject.AddComponent<SimpleButton>();
			Set(cars, "_weaponButton", weaponButton);
			Set(cars, "_weaponBlock", weaponBlock);
			Set(cars, "_weaponName", Child<TextMeshProUGUI>(weaponBlock, "WeaponName"));
			Set(cars, "_weaponAbilities", Child<TextMeshProUGUI>(weaponBlock, "WeaponAbilities"));
			Set(cars, "_rarityImages", new Image[0]);
			Set(cars, "_rarityTexts", new TextMeshProUGUI[0]);
			BuildItemGrid(cars, "Cars");
			Set(cars, "_squad", BuildSquadPage(screen));
			return screen;
		}

		/// <summary>
		/// What the cars' and the weapons' screens share: the upgrade button with its label, the
		/// scrolling grid of tiles (named after what they show) with the tile to clone, the offer
		/// banner.
		/// </summary>
		private static void BuildItemGrid(Component owner, string items)
		{
			var screen = owner.gameObject;
			var upgradeButton = Child<Button>(screen, "UpgradeButton");
			Set(owner, "_upgradeButton", upgradeButton);
			Set(owner, "_upgradeButtonText", Child<TextMeshProUGUI>(upgradeButton.gameObject, "Label"));
			var scroll = Child<RectTransform>(screen, "Scroll");
			scroll.gameObject.AddComponent<ScrollRect>();
			Set(owner, "_scrollRectTransform", scroll);
			var container = Child<RectTransform>(scroll.gameObject, items);
			Set(owner, "_container", container);
			Set(owner, "_grid", container.gameObject.AddComponent<GridLayoutGroup>());
			Set(owner, "_itemViewPrefab", BuildItemView());
			Set(owner, "_offerBanner", BuildOfferBanner(screen, "OfferBanner"));
		}

		/// <summary>
		/// The squad's slots, cloned from the slot template the page holds (and hides).
		/// </summary>
		private static SquadPage BuildSquadPage(GameObject screen)
		{
			var squad = Child<SquadPage>(screen, "Squad");
			var slots = Child(squad.gameObject, "Slots");
			Set(squad, "_slotsGroup", slots.transform);
			var slot = Child<SlotItem>(slots, typeof(SlotItem).Name);
			// The level that unlocks a slot shows on its lock.
			var locked = Child(slot.gameObject, "Locked");
			Set(slot, "_locked", locked);
			Set(slot, "_unlockLevel", Child<TextMeshProUGUI>(locked, "UnlockLevel"));
			Set(squad, "_prefab", slot);
			return squad;
		}

		/// <summary>
		/// A car's or weapon's tile: its equip and buy-now buttons each sit in a holder that the
		/// tile shows and hides; the "in squad" text is on the mark it goes with.
		/// </summary>
		private static ItemView BuildItemView()
		{
			var tile = new GameObject(typeof(ItemView).Name);
			var item = tile.AddComponent<ItemView>();
			Set(item, "_rarityImages", new Image[0]);
			var equipped = Child<Image>(tile, "Equipped");
			Set(item, "_equipped", equipped);
			Set(item, "_equippedText", Child<TextMeshProUGUI>(equipped.gameObject, "EquippedText"));
			Set(item, "_equipButton", Child<Button>(Child(tile, "Equip"), "EquipButton"));
			Set(item, "_buyNowButton", Child<Button>(Child(tile, "BuyNow"), "BuyNowButton"));
			return item;
		}

		/// <summary>
		/// The weapons: a tile of each, the selected weapon's stats, and its upgrade, equip and
		/// unequip buttons.
		/// </summary>
		private static GameObject BuildWeaponSelectScreen()
		{
			var screen = new GameObject(typeof(WeaponSelectScreen).Name);
			var weapons = screen.AddComponent<WeaponSelectScreen>();
			Set(weapons, "_rarityImages", new Image[0]);
			Set(weapons, "_rarityTexts", new TextMeshProUGUI[0]);
			Set(weapons, "_tooltips", new Tooltip[0]);
			BuildItemGrid(weapons, "Weapons");
			return screen;
		}

		/// <summary>
		/// The upgrade dialog: the item's four stats, each icon and text in a row of its own with
		/// its hint; the buttons of each step (upgrade, speed up, completed, buy parts), each with
		/// its label.
		/// </summary>
		private static GameObject BuildUpgradeScreen()
		{
			var screen = new GameObject(typeof(UpgradeScreen).Name);
			var upgrade = screen.AddComponent<UpgradeScreen>();
			var icons = new Image[UpgradeParamCount];
			var texts = new TextMeshProUGUI[UpgradeParamCount];
			var tooltips = new Tooltip[UpgradeParamCount];
			for (var i = 0; i < UpgradeParamCount; i++)
			{
				var row = Child(screen, "Param" + i);
				row.AddComponent<Button>();
				tooltips[i] = row.AddComponent<Tooltip>();
				icons[i] = Child<Image>(row, "Icon");
				texts[i] = Child<TextMeshProUGUI>(row, "Text");
			}
			Set(upgrade, "_paramsIcons", icons);
			Set(upgrade, "_paramsTxts", texts);
			Set(upgrade, "_tooltips", tooltips);
			Set(upgrade, "_rarityImages", new Image[0]);
			Set(upgrade, "_rarityTexts", new TextMeshProUGUI[0]);

			var sliderAnim = Child<Image>(screen, "UpgradeSliderAnim");
			sliderAnim.gameObject.AddComponent<RectTransform>();
			Set(upgrade, "_upgradeSliderAnim", sliderAnim);

			var upgradeButton = Child<Button>(screen, "UpgradeButton").gameObject;
			Set(upgrade, "_upgradeButton", upgradeButton);
			Set(upgrade, "_upgradeButtonTxt", Child<TextMeshProUGUI>(upgradeButton, "Label"));
			var speedUpButton = Child<Button>(screen, "SpeedUpButton").gameObject;
			Set(upgrade, "_speedUpButton", speedUpButton);
			Set(upgrade, "_speedUpPrice", Child<TextMeshProUGUI>(speedUpButton, "Label"));
			var completeButton = Child<Button>(screen, "CompleteButton").gameObject;
			Set(upgrade, "_completeButton", completeButton);
			Set(upgrade, "_buyTokensButton", Child<Button>(screen, "BuyTokensButton").gameObject);
			return upgrade.gameObject;
		}

		/// <summary>
		/// The packs of a car's parts: the template of the three packs sits in the row it is
		/// cloned into, shown only for an unlocked car; a locked car gets the one pack that
		/// unlocks it.
		/// </summary>
		private static GameObject BuildTokenPacksScreen()
		{
			var screen = new GameObject(typeof(TokenPacksScreen).Name);
			var packs = screen.AddComponent<TokenPacksScreen>();
			Set(packs, "prefab", Child<TokenPackItem>(Child(screen, "Packs"), typeof(TokenPackItem).Name));
			Set(packs, "unlockPrefab", Child<TokenPackItem>(screen, "UnlockPack"));
			return screen;
		}
	}
}
