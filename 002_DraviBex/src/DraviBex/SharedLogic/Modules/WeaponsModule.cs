/*
 * Tracks each weapon's unlock and upgrade progress in a list of weapon states. A null UpgradeId
 * means the weapon is locked; otherwise it names the installed upgrade definition. Unlocking
 * charges through the money module, installs the weapon's first upgrade, grants experience, and
 * notifies the quest, tutorial, offer and cars modules. Queries compare token balances with
 * upgrade token prices, and upgrade order comes from the Level of definitions that share an
 * ItemId. The S.WeaponsModule_UnlockWeapon class holds a weaponId under MessagePack key 1,
 * matching UnlockWeapon's parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using MessagePack;
using UnityDI;
using UnityEngine;
using DraviBex.SharedLogicBase;
using DraviBex.Serialization;

namespace DraviBex.SharedLogic.Modules
{
	public class WeaponsModule : SharedLogicModule<WeaponsModuleState>
	{
		[GooglePageRef("Weapons")] [Dependency] List<WeaponDef> _weaponDefs;
		[GooglePageRef("WeaponUpgrades")] [Dependency] List<WeaponUpgradeDef> _weaponUpgradeDefs;
		[Dependency] Dictionary<string, WeaponUpgradeDef> _weaponUpgradeDefsDict;
		[Dependency] Dictionary<string, WeaponDef> _weaponDefsDict;
		[Dependency] Dictionary<string, CarDef> _carDefs;
		[Dependency] CarsModule _carsModule;
		[Dependency] MoneyModule _moneyModule;
		[Dependency] ExperienceModule _experienceModule;
		[Dependency] DesertWarsQuestsModule _questModule;
		[Dependency] TutorialModule _tutorialModule;
		[Dependency] DesertWarsOffersModule _offersModule;

		public ScheduledAction OnWeaponsChanged;
		public ScheduledAction OnFailedToUnlock;
		public ScheduledAction<string> OnUnlockStarted;
		public ScheduledAction<string> OnUnlockCompleted;

		public WeaponsModule()
		{
			OnWeaponsChanged = new ScheduledAction(ScheduledActionCaller);
			OnUnlockStarted = new ScheduledAction<string>(ScheduledActionCaller);
			OnUnlockCompleted = new ScheduledAction<string>(ScheduledActionCaller);
			OnFailedToUnlock = new ScheduledAction(ScheduledActionCaller);
		}

		/// <summary>
		/// Gives every non-default weapon a locked entry; default weapons get no entry, so
		/// First-based lookups on them throw.
		/// </summary>
		public override void MakeDefaultState()
		{
			State = new WeaponsModuleState
			{
				WeaponStates = new List<WeaponState>()
			};

			if (_weaponDefs == null)
				return;

			foreach (var weapon in _weaponDefs)
			{
				if (!weapon.IsDefault)
					State.WeaponStates.Add(new WeaponState
					{
						UpgradeId = null,
						WeaponId = weapon.Id
					});
			}
		}

		public override int MakeDefaultStatePriority
		{
			get { return 2; }
		}

		/// <summary>
		/// An unknown weaponId leaves state untouched but still fires events, while an unknown
		/// upgradeId throws KeyNotFoundException. Only upgrades with Level above 0 count toward the
		/// "UpgradeAny" quest.
		/// </summary>
		internal void TryToInstallUpgrade(string weaponId, string upgradeId)
		{
			WeaponState state = State.WeaponStates.SingleOrDefault(x => x.WeaponId == weaponId);
			if (state != null)
				state.UpgradeId = upgradeId;
			if (_weaponUpgradeDefsDict[upgradeId].Level > 0)
				_questModule.IncrementQuestByType("UpgradeAny", 1);
			OnWeaponsChanged.Schedule();
			// Runs after the state change so the cars module reads the new upgrade.
			_carsModule.UpdateWeaponsParams();
		}

		/// <summary>
		/// Returns null when nothing matches.
		/// </summary>
		public string GetClosestToUpgrade(int rarity, int upgradeLevel)
		{
			string result = null;
			// Level 0 means locked weapons of that rarity, taking the one with the most tokens.
			if (upgradeLevel == 0)
			{
				var weaponsToUnlock =
					State.WeaponStates.Where(c => c.UpgradeId == null && _weaponDefsDict[c.WeaponId].Rarity == rarity)
						.OrderByDescending(c => _moneyModule.Tokens(c.WeaponId));
				var weapon = weaponsToUnlock.FirstOrDefault();
				if (weapon != null)
					result = weapon.WeaponId;
			}
			else
			{
				// Ranks by tokens still missing for the next upgrade: price 100 with 80 held (20
				// short) beats price 50 with 10 held (40 short).
				var weaponsToUnlock =
					State.WeaponStates.Where(
						c => _weaponDefsDict[c.WeaponId].Rarity == rarity && c.UpgradeId != null && _weaponUpgradeDefsDict[c.UpgradeId].Level == upgradeLevel)
						.OrderBy(c => GetNextOrLastUpgrade(c.WeaponId).TokenPrice - _moneyModule.Tokens(c.WeaponId));
				var weapon = weaponsToUnlock.FirstOrDefault();
				if (weapon != null)
					result = weapon.WeaponId;
			}
			return result;
		}

		/// <summary>
		/// Adds held tokens to the token prices of every upgrade of this weapon up to the installed
		/// level. For example, 30 held with level 1 installed, where levels 0 and 1 cost 10 and 40,
		/// gives 80. Throws if the weapon has no state entry.
		/// </summary>
		public int TotalTokens(string weaponId)
		{
			int ret = _moneyModule.Tokens(weaponId);
			WeaponState state = State.WeaponStates.First(w => w.WeaponId == weaponId);
			if (state.UpgradeId != null)
			{
				WeaponUpgradeDef upgrade = _weaponUpgradeDefsDict[state.UpgradeId];
				var weaponUpgradesDef =
					_weaponUpgradeDefs.Where(u => u.Level <= upgrade.Level && u.ItemId == weaponId);
				foreach (WeaponUpgradeDef weaponsUpgrade in weaponUpgradesDef)
				{
					ret += weaponsUpgrade.TokenPrice;
				}
			}
			return ret;
		}

		public WeaponUpgradeDef GetUpgrade(string weaponId)
		{
			WeaponState state = State.WeaponStates.FirstOrDefault(x => x.WeaponId == weaponId);
			if (state != null
				&& state.UpgradeId != null)
				return _weaponUpgradeDefsDict[state.UpgradeId];
			return null;
		}

		/// <summary>
		/// Returns the upgrade one level above the installed one. At the top level it returns the
		/// installed one, and for a locked weapon it returns the first upgrade.
		/// </summary>
		public WeaponUpgradeDef GetNextOrLastUpgrade(string weaponId)
		{
			WeaponUpgradeDef currentUpgrade = GetUpgrade(weaponId);
			if (currentUpgrade != null)
			{
				WeaponUpgradeDef next = _weaponUpgradeDefs.FirstOrDefault(x => x.ItemId == currentUpgrade.ItemId && x.Level == currentUpgrade.Level + 1);
				return next ?? currentUpgrade;
			}
			return GetFirstUpgrade(weaponId);
		}

		public bool IsLastUpgradeInstalled(string weaponId)
		{
			// Reference equality holds only when no next level was found. Locked weapons compare
			// null with the first upgrade, so they give false.
			return GetUpgrade(weaponId) == GetNextOrLastUpgrade(weaponId);
		}

		public List<WeaponState> GetCurrentWeapons()
		{
			// Returns the live list, so callers' changes alter module state.
			return State.WeaponStates;
		}

		[SharedCommand]
		internal void UnlockWeapon(string weaponId)
		{
			var state = GetWeaponStateByWeaponId(weaponId);
			if (state.UpgradeId != null)
				return;

			WeaponUpgradeDef firstUpgrade = GetFirstUpgrade(weaponId);
			// Nothing changes unless Buy succeeds; the pair passes the first upgrade's token cost.
			bool ok = _moneyModule.Buy(weaponId, MoneyModule.PurchaseType.UNLOCK,
				firstUpgrade.IngamePrice, firstUpgrade.RealPrice, new KeyValuePair<string, int>(weaponId, firstUpgrade.TokenPrice));

			if (!ok)
				return;

			if (_offersModule.HasOfferForItem(weaponId))
				_offersModule.AddOfferForItem(weaponId);

			// Fires the started event before installing and the completed event after it.
			OnUnlockStarted.Schedule(weaponId);
			_experienceModule.AddExperience(firstUpgrade.ExpGain);
			TryToInstallUpgrade(weaponId, firstUpgrade.Id);
			OnUnlockCompleted.Schedule(weaponId);
			if (weaponId == "Vulcan")
				_tutorialModule.SetMachineGunUnlocked();
			_questModule.IncrementQuestByTypeAndParam("UnlockGun", weaponId, 1);
		}

		/// <summary>
		/// Takes the first matching definition in list order, not the lowest Level.
		/// </summary>
		public WeaponUpgradeDef GetFirstUpgrade(string weaponId)
		{
			WeaponUpgradeDef firstUpgrade = _weaponUpgradeDefs.FirstOrDefault(x => x.ItemId == weaponId);

			if (firstUpgrade == null)
				throw new Exception(String.Format("Weapon with id {0} has no any upgrades", weaponId));

			return firstUpgrade;
		}


		public bool IsWeaponUnlocked(string weaponId)
		{
			// Default weapons count as unlocked without a state entry; any other weapon without
			// one throws.
			return _weaponDefsDict[weaponId].IsDefault || (State.WeaponStates.First(c => c.WeaponId == weaponId).UpgradeId != null);
		}

		/// <summary>
		/// Returns false for a weapon with no state entry.
		/// </summary>
		public bool IsReadyToUnlock(string weaponId)
		{
			for (var i = 0; i < State.WeaponStates.Count; i++)
			{
				if (State.WeaponStates[i].WeaponId == weaponId)
					return State.WeaponStates[i].UpgradeId == null && !(_moneyModule.Tokens(weaponId) < GetFirstUpgrade(weaponId).TokenPrice);
			}
			return false;
		}

		public bool IsWeaponInstalledOnSquadCars(string weaponId)
		{
			return _carsModule.CarsInSquad.Any(x => _carsModule.GetMainWeaponIdbyCarId(x) == weaponId);
		}

		WeaponState GetWeaponStateByWeaponId(string weaponId)
		{
			return State.WeaponStates.First(c => c.WeaponId == weaponId);
		}

		public WeaponDef GetDefById(string weaponId)
		{
			return _weaponDefsDict[weaponId];
		}

		public string[] GetAllAvailiableWeapons(bool excludeCurrent)
		{
			// Lists weapons ready to unlock, then bought ones, optionally dropping the cars
			// module's current main weapon.
			return GetWeaponReadyForUnlock().Concat(GetBoughtWeapons()).Where(x => !(excludeCurrent && x == _carsModule.CurrentMainWeapon.Id)).ToArray();
		}

		public string[] GetBoughtWeapons()
		{
			return State.WeaponStates.Where(c => (c.UpgradeId != null)).Select(x => x.WeaponId).ToArray();
		}

		public bool HasWeaponReadyForUnlock()
		{
			return State.WeaponStates.Where(c => c.UpgradeId == null).Any(c => _moneyModule.Tokens(c.WeaponId) >= GetFirstUpgrade(c.WeaponId).TokenPrice);
		}

		public string[] GetWeaponReadyForUnlock()
		{
			return State.WeaponStates.Where(c => c.UpgradeId == null).Where(c => _moneyModule.Tokens(c.WeaponId) >= GetFirstUpgrade(c.WeaponId).TokenPrice).Select(x => x.WeaponId).ToArray();
		}

		public bool HasWeaponReadyForUpgrade()
		{
			// For locked weapons the price checked is the first upgrade's.
			return State.WeaponStates.Any(w => _moneyModule.Tokens(w.WeaponId) >= GetNextOrLastUpgrade(w.WeaponId).TokenPrice && !IsLastUpgradeInstalled(w.WeaponId));
		}

		/// <summary>
		/// Returns the highest installed Level plus one. For example, installed levels 0 and 2 give
		/// 3, and none installed gives 0.
		/// </summary>
		public int GetMaxUpgradeLevel()
		{
			int ret = -1;
			foreach (WeaponState state in State.WeaponStates)
			{
				if (state.UpgradeId == null) continue;
				int level = _weaponUpgradeDefsDict[state.UpgradeId].Level;
				if (level > ret) ret = level;
			}
			return ret + 1;
		}

		public bool IsAnyWeaponHasMaxUpgradeLevel()
		{
			foreach (WeaponState state in State.WeaponStates)
			{
				// Locked weapons never match here.
				if (IsLastUpgradeInstalled(state.WeaponId)) return true;
			}
			return false;
		}

		public int GetMaxPossibleWeaponUpgrade(string itemId)
		{
			// Max throws InvalidOperationException when the item has no upgrades.
			return _weaponUpgradeDefs.Where(x => x.ItemId == itemId).Max(x => x.Level);
		}
	}
}

namespace S
{
	[MessagePackObject(keyAsPropertyName : false)]
	public class WeaponsModule_UnlockWeapon
	{
		public WeaponsModule_UnlockWeapon() {}

		[Key(1)]
		public string weaponId { get; set; }

	}

}
