using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Per reward pool, how much each reward's weight has grown since it was last given.
	/// </summary>
	[MessagePackObject]
	public class ChestModuleState
	{
		[Key(0)]
		public Dictionary<string, Dictionary<string, int>> PoolWeightMods;
	}
}
