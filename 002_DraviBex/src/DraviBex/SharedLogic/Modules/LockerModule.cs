using DraviBex.ConcreteSharedLogic.Modules.LockerModule;
using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The lockers the player has unlocked.
	/// </summary>
	public class LockerModule : SharedLogicModule<LockerModuleState>
	{
		[SharedCommand]
		internal void Unlock(string lockerId)
		{
			if (!State.UnlockedLockers.Contains(lockerId))
				State.UnlockedLockers.Add(lockerId);
		}
	}
}
