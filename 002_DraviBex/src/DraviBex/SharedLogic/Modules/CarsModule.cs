/*
 * Keeps the player's garage: every car from the definitions, whether it is owned (a non-null
 * UpgradeId means owned), its main weapon and chip slots, the active car, and a squad array of car
 * ids of which only the first UnlockedSlots entries may be filled. MakeDefaultState builds the
 * state, while CheckForNewCarsInDefs, Migrate and UpdateUserSlots bring stored state up to date.
 * Commands marked SharedCommand change that state and report to the money, experience, quest,
 * achievement, offer and tutorial modules, raising ScheduledAction events. The remaining methods
 * are read-only queries over State.Cars, State.Squad and the token balances held by MoneyModule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using MessagePack;
using DraviBex.Serialization;
using DraviBex.SharedLogicBase;
using ServerShared;
using ServerShared.Moneys;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	public class CarsModule : SharedLogicModule<CarsModuleState>
	{
		[Dependency]
		Dictionary<string, CarDef> _carDefsDict;
		[Dependency]
		Dictionary<string, CarUpgradeDef> _carUpgradeDefsDict;
		[Dependency]
		Dictionary<string, WeaponDef> _weaponDefsDict;
		[Dependency]
		Dictionary<string, WeaponUpgradeDef> _weaponUpgradeDefsDict;
		[Dependency]
		Dictionary<string, ChipDef> _chipDefsDict;

		[Dependency]
		MoneyModule _moneyModule;
		[Dependency]
		WeaponsModule _weaponsModule;
		[Dependency]
		ExperienceModule _experienceModule;
		[Dependency]
		ChipModule _chipModule;
		[Dependency]
		DesertWarsQuestsModule _questModule;
		[Dependency]
		DesertWarsOffersModule _offersModule;
		[Dependency]
		AchievementModule _achievementsModule;
		[Dependency]
		NotificationModule _notificationModule;
		[Dependency]
		TutorialModule _tutorialModule;

		[GooglePageRef("Cars"), Dependency] List<CarDef> _carDefs;
		/// <summary>
		/// Scanned by ItemId and Level to find a car's first, next and highest upgrades, while
		/// _carUpgradeDefsDict resolves an upgrade id directly.
		/// </summary>
		[GooglePageRef("CarUpgrades"), Dependency] List<CarUpgradeDef> _carUpgradeDefs;
		[GooglePageRef("BotPresets"), Dependency] List<BotPreset> _botPresets;
		[GooglePageRef("Chips"), Dependency] List<ChipDef> _chipDefs;
		[GooglePageRef("SurvBots"), Dependency] List<SurvBotDef> _survBotDefs;
		[GooglePageRef("SurvWaves"), Dependency] List<SurvWaveDef> _survWaveDefs;
		[GooglePageRef("Slots"), Dependency] List<SlotDef> _slotDefs;

		public ScheduledAction OnFailedToUnlock;
		public ScheduledAction<string> OnUnlockCompleted;
		public ScheduledAction<string> OnUnlockStarted;
		public ScheduledAction<string> OnCarChanged;
		public ScheduledAction<string> OnWeaponChanged;
		public ScheduledAction<int, string> OnSlotUnlocked;

		public CarsModule()
		{
			OnCarChanged = new ScheduledAction<string>(ScheduledActionCaller);
			OnWeaponChanged = new ScheduledAction<string>(ScheduledActionCaller);
			OnFailedToUnlock = new ScheduledAction(ScheduledActionCaller);
			OnUnlockStarted = new ScheduledAction<string>(ScheduledActionCaller);
			OnUnlockCompleted = new ScheduledAction<string>(ScheduledActionCaller);
			OnSlotUnlocked = new ScheduledAction<int, string>(ScheduledActionCaller);
		}

		/// <summary>
		/// MAX_CAR_SLOTS sizes a newly created squad array and caps slot unlocking; MIN_CAR_SLOTS
		/// is the floor UpdateUserSlots enforces.
		/// </summary>
		public const int MAX_CAR_SLOTS = 5;
		public const int MIN_CAR_SLOTS = 1;

		public int UnlockedSlots { get { return State.UnlockedSlots; } }

		/// <summary>
		/// A version 0 state gets its active car in squad slot 0 and every car reset to its default
		/// weapon. It needs UnlockedSlots of at least 1 and a non-null Squad, because AddCarToSquad
		/// range-checks the slot and writes into the array.
		/// </summary>
		internal void Migrate()
		{
			if (State.Version == 0)
			{
				AddCarToSquad(0, State.ActiveCarId);

				for (int i = 0; i < State.Cars.Count; i++)
				{
					var car = State.Cars[i];
					SetDefaultWeaponForCarState(car);
				}

				State.Version = 1;
			}
		}

		/// <summary>
		/// When the squad is entirely empty it is filled with owned cars in descending rarity, up
		/// to UnlockedSlots. For example, with 2 slots and owned rarities 1, 3 and 2, the cars of
		/// rarity 3 and 2 are taken. Ties keep their State.Cars order.
		/// </summary>
		internal void UpdateUserSlots()
		{
			if (State.UnlockedSlots < MIN_CAR_SLOTS)
				State.UnlockedSlots = MIN_CAR_SLOTS;

			if (State.Squad == null)
				State.Squad = new string[MAX_CAR_SLOTS];

			if (State.Squad.All(string.IsNullOrEmpty)) 
			{
				//in lates version we changed squad from inited value
				//so we init it with the best available cars
				//using array of nulls to make Squad property code in clients working properly
				//add cars by next order: Rarity
				var squad = GetBoughtCars().OrderByDescending(x => _carDefsDict[x].Rarity).Take(UnlockedSlots).ToArray();
				squad.CopyTo(State.Squad, 0);
				for (int i = squad.Length; i < SquadSlots.Length; i++)
				{
					SquadSlots[i] = null;
				}
			}
		}

		/// <summary>
		/// Adds an entry only for in-game definitions that have no CarState yet, built the same way
		/// as in MakeDefaultState, and leaves existing entries alone.
		/// </summary>
		public void CheckForNewCarsInDefs()
		{
			for (int i = 0; i < _carDefs.Count; i++)
			{
				var car = _carDefs[i];
				if (!car.IsInGame)
					continue;
				if (State.Cars.Any(c => c.CarId == car.Id))
					continue;

				var weaponUpgrade = _weaponUpgradeDefsDict[car.DefaultMainWeapon];
				State.Cars.Add(new CarState
				{
					CarId = car.Id,
					MainWeaponId = weaponUpgrade.ItemId,
					MainWeaponUpgradeId = weaponUpgrade.Id,
					UpgradeId = car.IsDefault ? GetFirstUpgrade(car.Id).Id : null,
					ChipInstanceIds = new string[4],
				});
			}
		}

		/// <summary>
		/// An IsDefault car gets its first upgrade, so it starts owned, and it becomes the active
		/// car; if several cars are default, the last one wins. All other cars start locked with
		/// their default weapon and four empty chip slots.
		/// </summary>
		public override void MakeDefaultState()
		{
			base.MakeDefaultState();

			// Without definitions the base state is kept and Version stays unset.
			if (_carDefs == null)
				return;

			for (int i = 0; i < _carDefs.Count; i++)
			{
				var car = _carDefs[i];
				if (!car.IsInGame)
					continue;
				var weaponUpgrade = _weaponUpgradeDefsDict[car.DefaultMainWeapon];
				State.Cars.Add(new CarState
				{
					CarId = car.Id,
					MainWeaponId = weaponUpgrade.ItemId,
					MainWeaponUpgradeId = weaponUpgrade.Id,
					UpgradeId = car.IsDefault ? GetFirstUpgrade(car.Id).Id : null,
					ChipInstanceIds = new string[4],
				});

				if (car.IsDefault)
					State.ActiveCarId = car.Id;
			}
			// Version 1 marks the state as current, so Migrate skips it.
			State.Version = 1;
		}

		public SlotDef GetSlotDef(int index)
		{
			// List.Find returns null when no slot definition has this index.
			return _slotDefs.Find(x => x.Index == index);
		}

		public CarUpgradeDef GetFirstUpgrade(string carId)
		{
			// First matching entry in list order; throws InvalidOperationException if the car has
			// no upgrades.
			return _carUpgradeDefs.First(x => x.ItemId == carId);
		}

		[SharedCommand]
		internal void SetActiveCar(string carId)
		{
			// Only owned cars (non-null UpgradeId) may become active.
			var carState = State.Cars.FirstOrDefault(x => x.CarId == carId && x.UpgradeId != null);
			if (carState == null)
				throw new Exception("Try to set un-owned/un-existed car as active");
			State.ActiveCarId = carId;
			OnCarChanged.Schedule(carId);
		}

		/// <summary>
		/// The slot must lie below UnlockedSlots. An empty carId clears the slot. A car already
		/// placed elsewhere swaps with the slot's occupant: with Squad ["A","B"], AddCarToSquad(0,
		/// "B") moves "A" to index 1, giving ["B","A"].
		/// </summary>
		[SharedCommand]
		internal void AddCarToSquad(int slotId, string carId)
		{
			if (slotId >= 0 && slotId < UnlockedSlots)
			{
				if (!string.IsNullOrEmpty(carId) && !State.Cars.Any(x => x.CarId == carId && x.UpgradeId != null))
					throw new Exception("Try to add un-owned/un-existed car to squad");

				var index = string.IsNullOrEmpty(carId) ? -1 : Array.IndexOf(State.Squad, carId);
				if (index >= 0)
					State.Squad[index] = State.Squad[slotId];

				State.Squad[slotId] = carId;

				if (carId == "Golf")
					_tutorialModule.SetGolfEquipped();
			}
			else {
				throw new ArgumentOutOfRangeException("selectedSlot", "Trying to add car to locked or not existing slot");
			}
		}

		/// <summary>
		/// Ranks cars by CalcPower of rarity and current upgrade level and returns null for no
		/// cars. Each car must be owned, since a null UpgradeId cannot be looked up.
		/// </summary>
		CarState FindMostPowerfulCar(IEnumerable<CarState> carStates)
		{
			var car = carStates.OrderByDescending(s => _experienceModule.CalcPower(_carDefsDict[s.CarId].Rarity, _carUpgradeDefsDict[s.UpgradeId].Level));
			return car.FirstOrDefault();
		}

		/// <summary>
		/// Looks only inside unlocked slots; returns -1 when they are all filled.
		/// </summary>
		int GetFirstEmptySlot()
		{
			for (int i = 0; i < UnlockedSlots; i++)
			{
				if (string.IsNullOrEmpty(State.Squad[i]))
					return i;
			}
			return -1;
		}

		[SharedCommand]
		internal void InstallChip(int slot, string instanceId)
		{
			// Index -1 means no slot and is ignored.
			if (slot == -1)
				return;
			var chipId = _chipModule.GetChipId(instanceId);
			var chipDef = _chipDefsDict[chipId];
			// Slot 0 rejects Passive chips, and slots 1 and up reject Default chips.
			if (slot == 0 && chipDef.SkillType == SkillType.Passive || slot >= 1 && chipDef.SkillType == SkillType.Default)
				throw new Exception("can't install " + chipDef.Id + " to slot " + slot);
			ActiveCar.ChipInstanceIds[slot] = instanceId;
		}

		[SharedCommand]
		internal void ExtractChip(string instanceId)
		{
			// Clears every slot of the active car that holds this instance.
			for (int i = 0; i < ActiveCar.ChipInstanceIds.Length; i++)
			{
				if (ActiveCar.ChipInstanceIds[i] == instanceId)
					ActiveCar.ChipInstanceIds[i] = null;
			}
		}

		[SharedCommand]
		internal void SetActiveWeapon(string weaponId, string carId)
		{
			// A locked weapon is ignored without raising OnWeaponChanged.
			if (!_weaponsModule.IsWeaponUnlocked(weaponId))
				return;
			var car = GetCarStateByCarId(carId);
			if (!_weaponDefsDict[weaponId].IsDefault)
			{
				// A non-default weapon sits on one car at a time, so any car already carrying it
				// falls back to its own default first.
				foreach (var c in State.Cars.Where(x => x.MainWeaponId == weaponId))
				{
					SetDefaultWeaponForCarState(c);
				}
				// The car takes the weapon's current upgrade from WeaponsModule.
				var upgrade = _weaponsModule.GetUpgrade(weaponId);
				car.MainWeaponId = weaponId;
				car.MainWeaponUpgradeId = upgrade.Id;

				if (weaponId == "Vulcan")
					_tutorialModule.SetMachineGunEquipped();
			}
			else
			{
				// Choosing a default weapon gives this car its own default from its car
				// definition, which may differ from weaponId.
				SetDefaultWeaponForCarState(car);
			}
			OnWeaponChanged.Schedule(weaponId);
		}

		[SharedCommand]
		internal void SetDefaultWeapon(string carId)
		{
			var state = GetCarStateByCarId(carId);
			SetDefaultWeaponForCarState(state);
		}

		void SetDefaultWeaponForCarState(CarState car)
		{
			// DefaultMainWeapon is a weapon upgrade id; the weapon id is read from that upgrade's
			// ItemId.
			var carDef = _carDefsDict[car.CarId];
			var weaponUpgrade = _weaponUpgradeDefsDict[carDef.DefaultMainWeapon];
			car.MainWeaponId = weaponUpgrade.ItemId;
			car.MainWeaponUpgradeId = weaponUpgrade.Id;
		}

		public CarState ActiveCarClone { get { return this.CloneMessagePackObject(ActiveCar); } }
		public string ActiveCarId { get { return State.ActiveCarId; } }
		/// <summary>
		/// ToArray builds a new array on each call.
		/// </summary>
		public string[] SquadSlots { get { return State.Squad.ToArray(); } }
		/// <summary>
		/// Squad entries with empty slots dropped, so indexes here can differ from slot numbers.
		/// </summary>
		public string[] CarsInSquad { get { return State.Squad.Where(x => !string.IsNullOrEmpty(x)).ToArray(); } }
		public bool HasEmptyCarSlot { get { return CarsInSquad.Length < UnlockedSlots; } }

		public WeaponDef CurrentMainWeapon { get { return _weaponDefsDict[ActiveCar.MainWeaponId]; } }
		public CarUpgradeDef CurrentCarUpgrade { get { return _carUpgradeDefsDict[ActiveCar.UpgradeId]; } }
		public WeaponUpgradeDef CurrentWeaponUpgrade { get { return _weaponUpgradeDefsDict[ActiveCar.MainWeaponUpgradeId]; } }

		/// <summary>
		/// Throws if no car matches ActiveCarId.
		/// </summary>
		CarState ActiveCar { get { return State.Cars.First(x => x.CarId == ActiveCarId); } }

		/// <summary>
		/// Share of filled squad slots whose car has this rarity. For example, with squad
		/// ["A","B",null,null,null], where A has rarity 2 and B has rarity 1, asking for rarity 2
		/// gives 1/2 = 0.5. With an empty squad, 0f / 0 yields NaN.
		/// </summary>
		public float GetSquadCarRarityFactor(int rarity)
		{
			float total = 0f;
			for (int i = 0; i < State.Squad.Length; i++)
			{
				var carId = State.Squad[i];
				if (string.IsNullOrEmpty(carId))
					continue;
				var carDef = _carDefsDict[carId];
				if (carDef.Rarity == rarity)
					total += 1;
			}
			int length = 0;
			for (int i = 0; i < State.Squad.Length; i++)
			{
				var carName = State.Squad[i];
				if (!string.IsNullOrEmpty(carName))
					length++;
			}
			var fac = total / length;
			return fac;
		}

		/// <summary>
		/// Same ratio as GetSquadCarRarityFactor, but using the rarity of each squad car's main
		/// weapon.
		/// </summary>
		public float GetSquadWeaponRarityFactor(int rarity)
		{
			float total = 0;
			for (int i = 0; i < State.Squad.Length; i++)
			{
				var carId = State.Squad[i];
				if (string.IsNullOrEmpty(carId))
					continue;
				var carState = GetCarStateByCarId(carId);
				var weapon = _weaponDefsDict[carState.MainWeaponId];
				if (weapon.Rarity == rarity)
					total += 1;
			}

			int length = 0;
			for (int i = 0; i < State.Squad.Length; i++)
			{
				var carName = State.Squad[i];
				if (!string.IsNullOrEmpty(carName))
					length++;
			}
			var fac = total / length;
			return fac;
		}

		[Obsolete]
		public List<CarState> GetCurrentCars()
		{
			return State.Cars;
		}

		CarState GetCarStateByCarId(string id)
		{
			// Throws InvalidOperationException for an id with no CarState.
			return State.Cars.First(c => c.CarId == id);
		}

		public CarState GetCarStateCloneByCarId(string id)
		{
			return MessagePackExtension.Clone(State.Cars.First(c => c.CarId == id));
		}

		/// <summary>
		/// Sets the upgrade without checking its price. Only upgrades with Level above 0 count
		/// toward the "UpgradeAny" quest.
		/// </summary>
		internal void TryToInstallUpgrade(string carId, string upgradeId)
		{
			var carState = State.Cars.First(x => x.CarId == carId);
			carState.UpgradeId = upgradeId;
			if (_carUpgradeDefsDict[upgradeId].Level > 0)
				_questModule.IncrementQuestByType("UpgradeAny", 1);
		}

		/// <summary>
		/// At level 0 this picks the locked car of that rarity holding the most tokens. Otherwise
		/// it takes cars at exactly that level and picks the smallest remaining token gap: next
		/// prices 100 and 80 with 30 and 40 tokens give gaps of 70 and 40, so the second car wins.
		/// Returns null if no car qualifies.
		/// </summary>
		public string GetClosestToUpgrade(int rarity, int upgradeLevel)
		{
			string result = null;
			if (upgradeLevel == 0)
			{
				var lockedCars = State.Cars.Where(c => c.UpgradeId == null && _carDefsDict[c.CarId].Rarity == rarity);
				var availableOrderByDescending = lockedCars.OrderByDescending(c => _moneyModule.Tokens(c.CarId));
				var firstOrDefault = availableOrderByDescending.FirstOrDefault();
				if (firstOrDefault != null)
					result = firstOrDefault.CarId;
			}
			else
			{
				var upgradedCars = State.Cars.Where(c => _carDefsDict[c.CarId].Rarity == rarity && c.UpgradeId != null && _carUpgradeDefsDict[c.UpgradeId].Level == upgradeLevel);
				var leastRequiredMoney = upgradedCars.OrderBy(c => GetNextOrLastUpgrade(c.CarId).TokenPrice - _moneyModule.Tokens(c.CarId));
				var firstOrDefault = leastRequiredMoney.FirstOrDefault();
				if (firstOrDefault != null)
					result = firstOrDefault.CarId;
			}

			return result;
		}

		/// <summary>
		/// Tokens held plus the token prices of every upgrade at or below the installed level. For
		/// example, levels 0 and 1 at 10 and 20 tokens with 5 held gives 35.
		/// </summary>
		public int TotalTokens(string carId)
		{
			var result = _moneyModule.Tokens(carId);
			var carState = State.Cars.First(c => c.CarId == carId);
			if (carState.UpgradeId != null)
			{
				var upgrade = _carUpgradeDefsDict[carState.UpgradeId];
				IEnumerable<CarUpgradeDef> installedUpgrades = _carUpgradeDefs.Where(u => u.Level <= upgrade.Level && u.ItemId == carId);
				foreach (var upgradeDef in installedUpgrades)
				{
					result += upgradeDef.TokenPrice;
				}
			}
			return result;
		}

		[SharedCommand]
		internal void UnlockCar(string carId)
		{
			var carState = GetCarStateByCarId(carId);
			// A car that is already owned is left unchanged.
			if (carState.UpgradeId != null)
				return;

			var firstUpgrade = GetFirstUpgrade(carId);
			// The purchase also takes the first upgrade's token price from the car's own tokens;
			// on failure nothing else happens and no event fires.
			bool paid = _moneyModule.Buy(carId, MoneyModule.PurchaseType.UNLOCK, firstUpgrade.IngamePrice, firstUpgrade.RealPrice, new KeyValuePair<string, int>(carId, firstUpgrade.TokenPrice));
			if (!paid)
				return;

			OnUnlockStarted.Schedule(carId);

			var isOfferExists = _offersModule.HasOfferForItem(carId);
			if (isOfferExists)
				_offersModule.AddOfferForItem(carId);

			TryToInstallUpgrade(carId, firstUpgrade.Id);
			_experienceModule.AddExperience(firstUpgrade.ExpGain);
			_questModule.IncrementQuestByTypeAndParam("UnlockCar", carId, 1);
			// Counted after TryToInstallUpgrade, so the total includes this car.
			_achievementsModule.SetAchievementProgressByAction("UnlockCar", GetBoughtCars().Length);

			// The new car joins the squad only if an unlocked slot is empty.
			var emptySlotIdx = GetFirstEmptySlot();
			if (emptySlotIdx >= 0)
				AddCarToSquad(emptySlotIdx, carId);

			if (carId == "Golf")
				_tutorialModule.SetGolfUnlocked();

			OnUnlockCompleted.Schedule(carId);
		}

		public CarUpgradeDef GetUpgrade(string itemId)
		{
			var carState = State.Cars.FirstOrDefault(x => x.CarId == itemId);
			// Null means the car is locked.
			return carState.UpgradeId == null ? null : _carUpgradeDefsDict[carState.UpgradeId];
		}

		/// <summary>
		/// Returns the first upgrade for a locked car, and for an owned car the level above the
		/// installed one, or the installed one at maximum level.
		/// </summary>
		public CarUpgradeDef GetNextOrLastUpgrade(string itemId)
		{
			var currentUpgrade = GetUpgrade(itemId);
			if (currentUpgrade != null)
			{
				var nextUpgrade = _carUpgradeDefs.FirstOrDefault(x => x.ItemId == currentUpgrade.ItemId && x.Level == currentUpgrade.Level + 1);
				return nextUpgrade ?? currentUpgrade;
			}

			return GetFirstUpgrade(itemId);
		}

		public bool IsLastUpgradeInstalled(string itemId)
		{
			// True when GetNextOrLastUpgrade falls back to the installed upgrade; a locked car
			// compares null with its first upgrade, so it gives false.
			return GetUpgrade(itemId) == GetNextOrLastUpgrade(itemId);
		}

		public bool IsCarUnlocked(string carId)
		{
			// The parts packs screen asks it of a weapon too.
			var car = State.Cars.FirstOrDefault(c => c.CarId == carId);
			// Ids that do not match any car are passed on to WeaponsModule.
			return car != null ? car.UpgradeId != null : _weaponsModule.IsWeaponUnlocked(carId);
		}

		public bool IsCarInSquad(string carId)
		{
			return Array.IndexOf(CarsInSquad, carId) >= 0;
		}

		public int GetSlotIndex(string carId)
		{
			// Index within CarsInSquad, not within Squad: with Squad [null,"A"] this returns 0 for
			// "A".
			return Array.IndexOf(CarsInSquad, carId);
		}

		public bool IsReadyToUnlock(string carId)
		{
			for (int i = 0; i < State.Cars.Count; i++)
			{
				if (State.Cars[i].CarId != carId)
					continue;
				// The car must be locked and hold enough tokens for the first upgrade; an unknown
				// id gives false.
				return State.Cars[i].UpgradeId == null && _moneyModule.Tokens(carId) >= GetFirstUpgrade(carId).TokenPrice;
			}
			return false;
		}

		public string GetActiveCarName()
		{
			return _carDefsDict[ActiveCarId].Name;
		}

		public string[] GetBoughtCars()
		{
			return State.Cars.Where(c => c.UpgradeId != null).Select(x => x.CarId).ToArray();
		}

		public string GetMainWeaponIdbyCarId(string carId)
		{
			if (string.IsNullOrEmpty(carId))
				throw new ArgumentNullException("CarId is null or empty");
			return State.Cars.First(c => c.CarId == carId).MainWeaponId;
		}

		public WeaponUpgradeDef GetWeaponUpgradeByCarId(string carId)
		{
			var upgId = State.Cars.First(c => c.CarId == carId).MainWeaponUpgradeId;
			return _weaponUpgradeDefsDict[upgId];
		}

		/// <summary>
		/// Brings each non-default weapon's upgrade id up to WeaponsModule's current upgrade;
		/// default weapons keep the upgrade set from the car definition.
		/// </summary>
		internal void UpdateWeaponsParams()
		{
			for (int i = 0; i < State.Cars.Count; i++)
			{
				var carState = State.Cars[i];
				if (!_weaponDefsDict[carState.MainWeaponId].IsDefault)
					carState.MainWeaponUpgradeId = _weaponsModule.GetUpgrade(carState.MainWeaponId).Id;
			}
		}

		public bool IsWeaponEquipped(string itemId)
		{
			// Only owned cars count as carrying a weapon.
			return State.Cars.Where(c => c.UpgradeId != null).Any(x => x.MainWeaponId == itemId);
		}

		public string GetCarByInstalledWeaponId(string itemId)
		{
			var carId = State.Cars.FirstOrDefault(c => c.UpgradeId != null && c.MainWeaponId == itemId);
			// Returns an empty string, not null, when no owned car carries the weapon.
			return (carId != null ? carId.CarId : string.Empty);
		}

		public string[] GetAllAvailiableCars(bool excludeCurrent)
		{
			// Affordable locked cars come first, then owned cars.
			return GetCarsReadyToUnlock().Concat(GetBoughtCars()).Where(x => !(excludeCurrent && x == ActiveCarId)).ToArray();
		}

		public string[] GetCarsReadyToUnlock()
		{
			var cars = State.Cars.Where(c => c.UpgradeId == null);
			return cars.Where(c => _moneyModule.Tokens(c.CarId) >= GetFirstUpgrade(c.CarId).TokenPrice).Select(x => x.CarId).ToArray();
		}

		public bool HasCarReadyForUnlock()
		{
			var cars = State.Cars.Where(c => c.UpgradeId == null);
			return cars.Any(c => _moneyModule.Tokens(c.CarId) >= GetFirstUpgrade(c.CarId).TokenPrice);
		}

		public bool HasCarReadyForUpgrade()
		{
			// Locked cars count too, since their next upgrade is the first one.
			return State.Cars.Any(c => _moneyModule.Tokens(c.CarId) >= GetNextOrLastUpgrade(c.CarId).TokenPrice && !IsLastUpgradeInstalled(c.CarId));
		}

		/// <summary>
		/// Highest installed level plus one, or 0 when no car is owned. For example, installed
		/// levels 0 and 2 give 3.
		/// </summary>
		public int GetMaxUpgradeLevel()
		{
			int max = -1;
			foreach (var carState in State.Cars)
			{
				if (carState.UpgradeId == null)
					continue;
				var upgradeLevel = _carUpgradeDefsDict[carState.UpgradeId].Level;
				if (upgradeLevel > max)
					max = upgradeLevel;
			}

			return max + 1;
		}

		public bool IsAnyCarHasMaxUpgradeLevel()
		{
			foreach (var carState in State.Cars)
			{
				if (IsLastUpgradeInstalled(carState.CarId))
					return true;
			}
			return false;
		}

		public int GetMaxPossibleCarUpgrade(string itemId)
		{
			// Max throws if the car has no upgrade definitions.
			return _carUpgradeDefs.Where(x => x.ItemId == itemId).Max(x => x.Level);
		}

		/// <summary>
		/// Walks State.Cars from the end, remembering the frontmost buyable car of the locked,
		/// unaffordable run at the tail. For cars [A owned, B short, C short] it returns B. If the
		/// last car is owned or affordable, it instead returns the last locked, buyable,
		/// unaffordable car anywhere, or null.
		/// </summary>
		public string GetNextCarAvailableToBuy()
		{
			string result = null;

			for (int i = State.Cars.Count - 1; i >= 0; i--)
			{
				var car = State.Cars[i];
				bool isLocked = car.UpgradeId == null;
				bool isMoneyEnough = _moneyModule.Tokens(car.CarId) >= GetFirstUpgrade(car.CarId).TokenPrice;
				//first locked car from the last
				if (isLocked && !isMoneyEnough)
				{
					var carDef = _carDefsDict[car.CarId];
					if (carDef.CanBeBought)
						result = carDef.Id;
				}
				//if last car is bought => all cars are bought
				//or none of the cars are ready to unlock, then let's return from the top
				else
				{
					if (i == State.Cars.Count - 1)
					{
						var carState = State.Cars.LastOrDefault(x => x.UpgradeId == null && _carDefsDict[x.CarId].CanBeBought
							&& _moneyModule.Tokens(x.CarId) < GetFirstUpgrade(x.CarId).TokenPrice);
						return carState != null ? carState.CarId : null;
					}
					break;
				}
			}

			return result;
		}

		[SharedCommand]
		internal bool TryBuySlot(int slotId)
		{
			// slotId only chooses the definition and the purchase label; UnlockSlot always opens
			// the next slot.
			if (State.UnlockedSlots >= MAX_CAR_SLOTS)
				return false;

			var slot = GetSlotDef(slotId);
			if (_moneyModule.Buy("Slot " + slotId, MoneyModule.PurchaseType.UNLOCK, 0, slot.Price))
			{
				UnlockSlot();
				return true;
			}
			return false;
		}

		[SharedCommand]
		internal bool TryUnlockSlot(int slotId)
		{
			// Only the next slot can be unlocked, and only once the player's level reaches that
			// slot's Level.
			bool canUnlock = slotId == UnlockedSlots;
			if (State.UnlockedSlots < MAX_CAR_SLOTS && canUnlock && _experienceModule.Level >= GetSlotDef(slotId).Level)
			{
				if (slotId == 1)
					_tutorialModule.SetSecondSlotUnlocked();

				UnlockSlot();
				return true;
			}
			return false;
		}

		void UnlockSlot()
		{
			// The count rises before placement so the new slot passes AddCarToSquad's range check.
			State.UnlockedSlots++;
			var carsReadyForUnlock = State.Cars.Where(x => x.UpgradeId != null && !IsCarInSquad(x.CarId));
			var mostPowerfulCar = FindMostPowerfulCar(carsReadyForUnlock);

			var selectedSlot = UnlockedSlots - 1;
			string carId = null;

			if (mostPowerfulCar != null)
			{
				carId = mostPowerfulCar.CarId;
				AddCarToSquad(selectedSlot, carId);
			}
			// carId stays null when every owned car is already in the squad.
			OnSlotUnlocked.Schedule(selectedSlot, carId);
		}
	}
}
