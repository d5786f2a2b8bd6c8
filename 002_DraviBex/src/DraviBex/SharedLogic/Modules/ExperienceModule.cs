using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The player's experience and level (with the tier of the level, from the experience defs),
	/// the matches won and lost, and the power of cars and weapons that matchmaking compares.
	/// </summary>
	public class ExperienceModule : SharedLogicModule<ExperienceModuleState>
	{
		public const int FirstLevel = 1;
		/// <summary>
		/// Players count as beginners until they have won this many matches.
		/// </summary>
		public const int NoobVictories = 3;
		/// <summary>
		/// The power of one step of rarity or of upgrade level.
		/// </summary>
		public const float PowerUnit = 10000f;

		[GooglePageRef("Experience")]
		[Dependency]
		private List<ExperienceDef> _experienceDefs;
		[Dependency]
		private Dictionary<string, CarDef> _carDefsDict;
		[Dependency]
		private CarsModule _carsModule;

		public ScheduledAction OnExperienceChanged;
		public ScheduledAction<int> OnLevelUp;

		public ExperienceModule()
		{
			OnExperienceChanged = new ScheduledAction(ScheduledActionCaller);
			OnLevelUp = new ScheduledAction<int>(ScheduledActionCaller);
		}

		public override void MakeDefaultState()
		{
			base.MakeDefaultState();
			State.Level = FirstLevel;
		}

		public int Level
		{
			get { return State.Level; }
		}

		public int Exp
		{
			get { return State.Exp; }
		}

		/// <summary>
		/// The experience the current level takes to reach the next; 0 past the last level of the
		/// defs.
		/// </summary>
		public int NextLevelExp
		{
			get
			{
				var def = GetLevelDef(State.Level);
				return def != null ? def.ExpToNextLevel : 0;
			}
		}

		public int Tier
		{
			get
			{
				var def = GetLevelDef(State.Level);
				return def != null ? def.Tier : 0;
			}
		}

		public int MatchesWon
		{
			get { return State.Victories; }
		}

		public bool IsNoob
		{
			get { return State.Victories < NoobVictories; }
		}

		public void AddExperience(int amount)
		{
			State.Exp += amount;
			while (GetLevelDef(State.Level + 1) != null && State.Exp >= NextLevelExp)
			{
				State.Exp -= NextLevelExp;
				State.Level++;
				OnLevelUp.Schedule(State.Level);
			}
			OnExperienceChanged.Schedule();
		}

		public void IncrementVictories()
		{
			State.Victories++;
		}

		public void IncrementLosses()
		{
			State.Losses++;
		}

		/// <summary>
		/// The power of a car or a weapon of this rarity at this upgrade level.
		/// </summary>
		public float CalcPower(int rarity, int level)
		{
			return (rarity + level) * PowerUnit;
		}

		/// <summary>
		/// The power of the active car with its main weapon.
		/// </summary>
		public float CalcCurrentCarPower()
		{
			var carUpgrade = _carsModule.CurrentCarUpgrade;
			var weaponUpgrade = _carsModule.CurrentWeaponUpgrade;
			return CalcPower(_carDefsDict[carUpgrade.ItemId].Rarity, carUpgrade.Level) + CalcPower(_carsModule.CurrentMainWeapon.Rarity, weaponUpgrade.Level);
		}

		/// <summary>
		/// The matchmaking rating of the active car's rarity and of its main weapon's rarity.
		/// </summary>
		public int CurrentCarRatingOffset
		{
			get
			{
				var carRarity = _carDefsDict[_carsModule.CurrentCarUpgrade.ItemId].Rarity;
				var weaponRarity = _carsModule.CurrentMainWeapon.Rarity;
				return GetRating(State.CarMMR, carRarity) + GetRating(State.WeaponMMR, weaponRarity);
			}
		}

		public float TotalCurrentCarRating
		{
			get { return CalcCurrentCarPower() + CurrentCarRatingOffset; }
		}

		/// <summary>
		/// The rarity of the active car plus the rarity of its main weapon.
		/// </summary>
		public int SumOfRarity()
		{
			return _carDefsDict[_carsModule.CurrentCarUpgrade.ItemId].Rarity + _carsModule.CurrentMainWeapon.Rarity;
		}

		private ExperienceDef GetLevelDef(int level)
		{
			return _experienceDefs.Find(d => d.Level == level);
		}

		private static int GetRating(Dictionary<int, int> ratings, int rarity)
		{
			int rating;
			return ratings.TryGetValue(rarity, out rating) ? rating : 0;
		}

		[SharedCommand]
		internal void DebugSetLevel(int level)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			State.Level = level;
			State.Exp = 0;
			OnLevelUp.Schedule(level);
			OnExperienceChanged.Schedule();
		}

		[SharedCommand]
		internal void DebugAddExp(int exp)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			AddExperience(exp);
		}

		[SharedCommand]
		internal void DebugSetWeaponMMR(int rarity, int rating)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			State.WeaponMMR[rarity] = rating;
		}

		[SharedCommand]
		internal void DebugSetCarMMR(int rarity, int rating)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			State.CarMMR[rarity] = rating;
		}
	}
}
