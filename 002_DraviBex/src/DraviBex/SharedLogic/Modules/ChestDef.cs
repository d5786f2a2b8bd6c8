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
		public int Level;
		public string PoolListId;
		public int ImmediatelyOpenCost;
		public int OpenTimeSeconds;
	}
}
