/*
 * Saved car state: every owned car's CarState, the active car id, the Squad array, the unlocked
 * slot count and a version.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class CarsModuleState
	{
		[Key(0)]
		public List<CarState> Cars = new List<CarState>();

		[Key(1)]
		public string ActiveCarId;

		[Key(2)]
		public string[] Squad;

		[Key(3)]
		public int UnlockedSlots;

		[Key(4)]
		public int Version;
	}
}
