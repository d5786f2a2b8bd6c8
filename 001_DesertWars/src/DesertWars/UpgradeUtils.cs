/*
 * Looks up display data for an upgrade's item by branching on its UpgradeType, reading CarDefDict
 * or WeaponDefDict by ItemId, then resolving the icon through the sprite database or the name and
 * description through localization. The perk path formats a skill's boost into the shared
 * StringCache.builder. The unlock check announces at most one newly unlockable item per call
 * through the notifications manager.
 */
using System;
using DesertWars.Audio;
using DraviBex.Localization;
using DraviBex.QuestsShared.Modules;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicBase.Modules;
using DraviBex.UI;
using Pinwheel.UltraScroll;
using UnityEngine;

namespace DesertWars
{
	public class UpgradeUtils
	{
		public static Sprite GetItemIcon(UpgradeDef upgradeDef, SpritesDatabase spritesDatabase, Definitions definitions)
		{
			switch (upgradeDef.UpgradeType)
			{
				case UpgradeType.Car:
					var carDef = definitions.CarDefDict[upgradeDef.ItemId];
					return spritesDatabase.GetSprite(carDef.Icon);
				case UpgradeType.Weapon:
					var weaponDef = definitions.WeaponDefDict[upgradeDef.ItemId];
					return spritesDatabase.GetSprite(weaponDef.Icon);
				// Any UpgradeType other than Car or Weapon throws, as in the name and description
				// lookups.
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
		public static string GetItemName(UpgradeDef upgradeDef, LocalizationData localizationData, Definitions definitions)
		{
			switch (upgradeDef.UpgradeType)
			{
				case UpgradeType.Car:
					var carDef = definitions.CarDefDict[upgradeDef.ItemId];
					return localizationData.Get(carDef.Name);
				case UpgradeType.Weapon:
					var weaponDef = definitions.WeaponDefDict[upgradeDef.ItemId];
					return localizationData.Get(weaponDef.Name);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
		public static string GetItemDescription(UpgradeDef upgradeDef, LocalizationData localizationData, Definitions definitions)
		{
			switch (upgradeDef.UpgradeType)
			{
				case UpgradeType.Car:
					var carDef = definitions.CarDefDict[upgradeDef.ItemId];
					return localizationData.Get(carDef.Description);
				case UpgradeType.Weapon:
					var weaponDef = definitions.WeaponDefDict[upgradeDef.ItemId];
					return localizationData.Get(weaponDef.Description);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public static string GetPerkDescription(UpgradeDef upgradeDef, LocalizationData localizationData, Definitions definitions)
		{
			switch (upgradeDef.UpgradeType)
			{
				case UpgradeType.Car:
					// Car upgrades are cast to CarUpgradeDef to reach SkillId, so a Car-typed def
					// of another class throws InvalidCastException.
					var carPerickDef = definitions.SkillDefDict[((CarUpgradeDef) upgradeDef).SkillId];
					var percent = carPerickDef.Boost;
					// Multiplier boosts are scaled to a percent: a Boost of 0.25 becomes 25 and
					// prints as "25" with G3.
					if (carPerickDef.BoostType == BoostType.Multiplier)
					{
						percent *= 100;
					}
					// The formatted text goes into the shared StringCache.builder, and both
					// branches return an empty string.
					StringCache.builder.ConcatFormat(localizationData.Get("skill_desc_" + carPerickDef.SkillType), percent.ToString("G3"), carPerickDef.Time.ToString("G3"));
					return string.Empty;
				case UpgradeType.Weapon:
					StringCache.builder.Length = 0;
					return string.Empty;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public static void CheckItemsForUnlock(ISharedLogicModule module, DesertWarsNotificationsManager _notificationsManager)
		{
			// Only an exact CarsModule counts as cars, and any other module is cast to
			// WeaponsModule.
			var itemReadyForUnlock = module.GetType() == typeof(CarsModule) ? ((CarsModule) module).GetCarsReadyToUnlock() : ((WeaponsModule) module).GetWeaponReadyForUnlock();
			
			var isOneUpgradeAdded = false; 
			
			for (var i = 0; i < itemReadyForUnlock.Length; i++)
			{
				// Items already flagged as shown in PlayerPrefs are skipped.
				if (PlayerPrefsExtended.GetBool("ITEM_UNLOCK_SHOWN_" + itemReadyForUnlock[i]))
				{
					continue;
				}

				// Only the first unshown item gets a notification, and each later unshown one is
				// just flagged as shown: for ids [A, B, C] with A already flagged, B is announced
				// and C is flagged.
				if (isOneUpgradeAdded)
				{
					PlayerPrefsExtended.SetBool("ITEM_UNLOCK_SHOWN_" + itemReadyForUnlock[i], true);
				}
				else
				{
					_notificationsManager.AddNotification(NotificationType.NewItem, itemReadyForUnlock[i], 0);
					isOneUpgradeAdded = true;
				}
			}
		}
	}
}
