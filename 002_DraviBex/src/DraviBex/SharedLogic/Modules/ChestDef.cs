using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A chest of one tag for players from Level on: the reward pools it draws from and what opening it takes.
	/// </summary>
	[Serializable]
	public class ChestDef
	{
		public string Tag;
		public string Id;
		/// <summary>
		/// The localization key of the chest's name.
		/// </summary>
		public string Name;
		/// <summary>
		/// The chest's rarity, as the ChestType it opens as (2 Common to 5 Legendary).
		/// </summary>
		public int ChestRarity;
		public int Level;
		public string PoolListId;
		public int ImmediatelyOpenCost;
		public int OpenTimeSeconds;
	}
}
