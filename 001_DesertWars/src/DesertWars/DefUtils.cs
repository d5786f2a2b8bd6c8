using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// What an item tile shows of a car or a weapon: its icon, its rarity's colour and the level of
	/// its installed upgrade (the first upgrade's while none is installed), counted from 1.
	/// </summary>
	public static class DefUtils {
		public struct ItemViewData {
			public Sprite Sprite;
			public Color RarityColor;
			public int Level;
		}

		public static ItemViewData GetItemViewData(CarDef def) {
			var carsModule = ContainerHolder.Container.Resolve<CarsModule>();
			var upgrade = carsModule.GetUpgrade(def.Id) ?? carsModule.GetFirstUpgrade(def.Id);
			return GetItemViewData(def, upgrade.Level);
		}

		public static ItemViewData GetItemViewData(WeaponDef def) {
			var weaponsModule = ContainerHolder.Container.Resolve<WeaponsModule>();
			var upgrade = weaponsModule.GetUpgrade(def.Id) ?? weaponsModule.GetFirstUpgrade(def.Id);
			return GetItemViewData(def, upgrade.Level);
		}

		private static ItemViewData GetItemViewData(BaseItem def, int upgradeLevel) {
			return new ItemViewData {
				Sprite = ContainerHolder.Container.Resolve<SpritesDatabase>().GetSprite(def.Icon),
				RarityColor = ContainerHolder.Container.Resolve<Rarity>().GetRarity(def.Rarity).Color,
				Level = upgradeLevel + 1
			};
		}
	}
}
