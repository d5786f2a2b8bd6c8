/*
 * Saved locker state: the unlocked lockers as strings, an empty list by default.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.ConcreteSharedLogic.Modules.LockerModule
{
	[MessagePackObject]
	public class LockerModuleState
	{
		[Key(0)]
		public List<string> UnlockedLockers = new List<string>();
	}
}
