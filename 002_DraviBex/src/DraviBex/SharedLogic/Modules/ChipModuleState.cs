/*
 * The player's saved chips, one ChipState per owned instance.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class ChipModuleState
	{
		[Key(0)]
		public List<ChipState> ChipStates = new List<ChipState>();
	}
}
