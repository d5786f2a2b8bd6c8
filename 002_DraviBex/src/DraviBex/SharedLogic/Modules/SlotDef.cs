using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A car slot of the squad: the level that unlocks it, or its price in hard money.
	/// </summary>
	[Serializable]
	public class SlotDef
	{
		public int Index;
		public int Level;
		public int Price;
	}
}
