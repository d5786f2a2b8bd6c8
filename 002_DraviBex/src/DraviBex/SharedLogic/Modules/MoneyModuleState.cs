using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class MoneyModuleState
	{
		[Key(0)]
		public int Ingame;

		[Key(1)]
		public int Real;

		[Key(2)]
		public int ChestCoins;

		/// <summary>
		/// Tokens of each car and weapon, by the item's id.
		/// </summary>
		[Key(3)]
		public Dictionary<string, int> Tokens = new Dictionary<string, int>();
	}
}
