using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class ExperienceModuleState
	{
		[Key(0)]
		public int Level;

		/// <summary>
		/// Experience gathered toward the next level.
		/// </summary>
		[Key(1)]
		public int Exp;

		[Key(2)]
		public int Victories;

		[Key(3)]
		public int Losses;

		/// <summary>
		/// Matchmaking rating added to the power of a car, by the car's rarity.
		/// </summary>
		[Key(4)]
		public Dictionary<int, int> CarMMR = new Dictionary<int, int>();

		/// <summary>
		/// Matchmaking rating added to the power of a weapon, by the weapon's rarity.
		/// </summary>
		[Key(5)]
		public Dictionary<int, int> WeaponMMR = new Dictionary<int, int>();
	}
}
