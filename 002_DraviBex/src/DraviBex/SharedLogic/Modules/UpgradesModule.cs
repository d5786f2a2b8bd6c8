/*
 * Runs a single timed upgrade slot for cars and weapons. BuyUpgrade charges through MoneyModule
 * and stores the def id and start ticks in UpgradesModuleState; while the slot is filled, further
 * purchases only raise OnUpgradeConflict. SpeedUpUpgrade charges by remaining time and zeroes the
 * start ticks. UseReadyUpgrade, once the end time passes, installs the upgrade, clears the slot,
 * then awards experience, quests and achievements.
 */
using System;
using System.Collections.Generic;

using UnityDI;

using DraviBex.SharedLogicBase;

using S;

namespace DraviBex.SharedLogic.Modules
{
	public class UpgradesModule : SharedLogicModule<UpgradesModuleState>
	{
		#region Dependencies

		/// <summary>
		/// The UnityDI container fills these through the Dependency attribute; this class never
		/// assigns them.
		/// </summary>
		[Dependency] private CarsModule _carsModule;
		[Dependency] private WeaponsModule _weaponsModule;
		[Dependency] private MoneyModule _moneyModule;
		
		[Dependency] private Dictionary<string, CarDef> _carDefsDict;
		[Dependency] private Dictionary<string, WeaponDef> _weaponDefsDict;
		[Dependency] private Dictionary<string, CarUpgradeDef> _carUpgradeDefs;
		[Dependency] private Dictionary<string, WeaponUpgradeDef> _weaponUpgradeDefs;	
		[Dependency] private DesertWarsQuestsModule _questModule;
		[Dependency] private AchievementModule _achievementModule;
		[Dependency] private ExperienceModule _experienceModule;
		[Dependency] private TutorialModule _tutorialModule;
		
		#endregion

		#region Notifications
		
		public ScheduledAction<UpgradeInfo> OnUpgradeConflict;
		public ScheduledAction<UpgradeInfo> OnUpgradeStarted;
		public ScheduledAction<UpgradeInfo> OnUpgradeFinished;
		
		public UpgradesModule()
		{
			OnUpgradeConflict = new ScheduledAction<UpgradeInfo>(ScheduledActionCaller);
			OnUpgradeStarted = new ScheduledAction<UpgradeInfo>(ScheduledActionCaller);
			OnUpgradeFinished = new ScheduledAction<UpgradeInfo>(ScheduledActionCaller);
		}
		
		#endregion
		
		#region Commands
		
		[SharedCommand]
		internal void BuyUpgrade(string upgradeInfo)
		{
			// Throws for an unknown id before the slot is checked, so a bad id reaches neither the
			// conflict nor the payment path.
			UpgradeDef def = GetUpgradeDefById(upgradeInfo);
			if (ModuleState.CurrentUpgrade != null)
			{
				// Describes the requested upgrade, not the pending one; a type other than Car or
				// Weapon leaves Def null.
				UpgradeInfo info = new UpgradeInfo();
				switch (def.UpgradeType)
				{
					case UpgradeType.Car:
						info = new UpgradeInfo((CarUpgradeDef)def);
						break;
					case UpgradeType.Weapon:
						info = new UpgradeInfo((WeaponUpgradeDef)def);
						break;
				}

				OnUpgradeConflict.Schedule(info);
				return;
			}
			
			var itemIdTokenPricePair = new KeyValuePair<string, int>(def.ItemId, def.TokenPrice);

			// A false result leaves state untouched, so no upgrade starts without a successful
			// charge.
			if (!_moneyModule.Buy(upgradeInfo, "Upgrade", def.IngamePrice, def.RealPrice, itemIdTokenPricePair))
				return;

			ModuleState.CurrentUpgrade = def.Id;
			// Stored as raw ticks so the state serializes as a long; UpgradeBeginTimestamp
			// rebuilds the DateTime.
			ModuleState.UpgradeBeginTimestamp = CommandTimestamp.Ticks;
			OnUpgradeStarted.Schedule(CurrentUpgrade.Value);
		}

		
		[SharedCommand]
		internal void SpeedUpUpgrade()
		{
			if (!CurrentUpgrade.HasValue)
				return;
			
			int price = GetPriceForReducingByMoney(CommandTimestamp);
			
			if (!_moneyModule.Buy(CurrentUpgrade.Value.Def.Id, MoneyModule.PurchaseType.UPGRADE_SPEED_UP, 0, price))
				return;
			
			// Ticks 0 make the begin time DateTime.MinValue, so the end time is long past and
			// UseReadyUpgrade accepts the upgrade at once; the id stays, so that call is still
			// needed to install it.
			ModuleState.UpgradeBeginTimestamp = 0;
		}

		[SharedCommand]
		internal void UseReadyUpgrade()
		{
			if (!CurrentUpgrade.HasValue)
				return;

			if (!IsUpgradeCompleted(CommandTimestamp))
				return;

			// Captured before the slot is cleared, because CurrentUpgrade rebuilds from
			// ModuleState.CurrentUpgrade and would return null afterwards.
			UpgradeInfo info = CurrentUpgrade.Value;

			InstallUpgradeNow(info);
			ModuleState.CurrentUpgrade = null;
            
            _experienceModule.AddExperience(info.Def.ExpGain);
			if (info.Def.UpgradeType == UpgradeType.Car)
			{
				_questModule.IncrementQuestByType("UpgradeCar", 1);
				_questModule.SetQuestCompletedCounterByType("UpgradeAnyCarToLevel", _carsModule.GetMaxUpgradeLevel());
				// The level quest is reset, then incremented for this item with Level + 1 as the
				// last argument.
				_questModule.ResetQuestByType("UpgradeCarToLevel");
				_questModule.IncrementQuestByTypeAndParam("UpgradeCarToLevel", info.Def.ItemId, info.Def.Level + 1);
                // The achievement counts only when the installed def's Level equals the item's
                // maximum possible upgrade reported by CarsModule.
                if (info.Def.Level == _carsModule.GetMaxPossibleCarUpgrade(info.Def.ItemId))
				    _achievementModule.IncrementAchievementsByAction("UpgradeAnyCarToMaxLevel", 1);
			}
			
			if (info.Def.UpgradeType == UpgradeType.Weapon)
			{
				_questModule.IncrementQuestByType("UpgradeGun", 1);
				_questModule.SetQuestCompletedCounterByType("UpgradeAnyWeaponToLevel", _weaponsModule.GetMaxUpgradeLevel());
				_questModule.ResetQuestByType("UpgradeWeaponToLevel");
				_questModule.IncrementQuestByTypeAndParam("UpgradeWeaponToLevel", info.Def.ItemId, info.Def.Level + 1);
                if (info.Def.Level == _weaponsModule.GetMaxPossibleWeaponUpgrade(info.Def.ItemId))
                    _achievementModule.IncrementAchievementsByAction("UpgradeAnyWeaponToMaxLevel", 1);
			}
				
			OnFinishUpdate(info);
		}

		#endregion
		
		#region Implementation
		
		private void InstallUpgradeNow(UpgradeInfo info)
		{
			UpgradeDef def = info.Def;
			if (def != null)
				switch (def.UpgradeType)
			{
			case UpgradeType.Car:
				_carsModule.TryToInstallUpgrade(def.ItemId, def.Id);
				break;
			case UpgradeType.Weapon:
				_weaponsModule.TryToInstallUpgrade(def.ItemId, def.Id);
				break;
			default: throw new NotImplementedException("Upgrade not implemented for "+def.UpgradeType);
			}
		}
		
		private void OnFinishUpdate(UpgradeInfo info)
		{
			OnUpgradeFinished.Schedule(info);
		}
		
		#endregion
		
		#region Helpers
		
		/// <summary>
		/// Rebuilt from the stored id on every read, so it throws if that id is missing from both
		/// dictionaries.
		/// </summary>
		public UpgradeInfo? CurrentUpgrade {
			get { if (ModuleState.CurrentUpgrade == null) return null;
				
				UpgradeDef def = GetUpgradeDefById(ModuleState.CurrentUpgrade);
				
				switch (def.UpgradeType)
				{
				case UpgradeType.Car:
					return new UpgradeInfo((CarUpgradeDef)def);
				case UpgradeType.Weapon:
					return new UpgradeInfo((WeaponUpgradeDef)def);
				default: throw new NotImplementedException();
				}
			}
		}
		
		/// <summary>
		/// The comparison is strict: with begin T and Duration 60, the result is false at exactly T
		/// + 60 s and true afterwards.
		/// </summary>
		public bool IsUpgradeCompleted (DateTime time) {
			return UpgradeEndTimestamp < time;
		}

		/// <summary>
		/// Reads CurrentUpgrade.Value, so callers must check CurrentUpgrade first, because Value on
		/// an empty nullable throws InvalidOperationException.
		/// </summary>
		public DateTime UpgradeEndTimestamp {
			get {
				return UpgradeBeginTimestamp + TimeSpan.FromSeconds(this.CurrentUpgrade.Value.Def.Duration);}
		}

		public DateTime UpgradeBeginTimestamp {
			get { return new DateTime (ModuleState.UpgradeBeginTimestamp); }
		}
		
		public TimeSpan RemainUpgradeTime(DateTime time)
		{
			return UpgradeEndTimestamp - time;
		}

		public TimeSpan UpgradeDuration { 
			get {
				return TimeSpan.FromSeconds (CurrentUpgrade.Value.Def.Duration); }
		}

		public TimeSpan GetTimeSinceUpgradeBegin(DateTime time) {
			return (time - UpgradeBeginTimestamp); }

		/// <summary>
		/// The result is not clamped: 30 s into a 120 s upgrade gives 0.25, and it passes 1 after
		/// the end.
		/// </summary>
		public float GetNormalizedUpgradeTime(DateTime time) {
			return (float) GetTimeSinceUpgradeBegin(time).TotalSeconds / (float) UpgradeDuration.TotalSeconds; }

		private UpgradesModuleState ModuleState { get { return State; } }
		
		private UpgradeDef GetUpgradeDefById(string id)
		{
			// Car defs are checked first, so an id present in both dictionaries resolves as a car
			// upgrade.
			if (_carUpgradeDefs.ContainsKey (id))
				return _carUpgradeDefs[id];
			if (_weaponUpgradeDefs.ContainsKey (id))
				return _weaponUpgradeDefs[id];
			throw new Exception("Upgrade '"+id+"' not found");
		}

		/// <summary>
		/// Scales SpeedUpRealPrice by the remaining fraction of Duration. With Duration 600, 150 s
		/// left and SpeedUpRealPrice 40, percent is 0.25 and the price is 10. After the end the
		/// fraction clamps to 0, and the floor of 1 still applies. The method returns -1 when there
		/// is no current upgrade.
		/// </summary>
		public int GetPriceForReducingByMoney(DateTime now) {
			
			if (!CurrentUpgrade.HasValue) return -1;
			
			var curUpgradeDef = CurrentUpgrade.Value.Def;
			float percent = (float) (RemainUpgradeTime(now).TotalSeconds / curUpgradeDef.Duration);
			int basePrice = LordaraMathf.RoundToInt (curUpgradeDef.SpeedUpRealPrice * LordaraMathf.Clamp01(percent));
			
			return LordaraMathf.Max(basePrice, 1);
		}
		#endregion
	}
}
