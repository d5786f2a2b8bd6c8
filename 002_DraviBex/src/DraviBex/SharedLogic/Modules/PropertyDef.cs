using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Something the player can own, and its price.
	/// </summary>
	[Serializable]
	public class PropertyDef
	{
		public string Id;
		public int IngamePrice;
		public int RealPrice;
	}
}
