using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The cars of one player, as a car spawns with them.
	/// </summary>
	[MessagePackObject]
	public class CarStateList
	{
		[Key(0)]
		public List<CarState> CarStates;
	}
}
