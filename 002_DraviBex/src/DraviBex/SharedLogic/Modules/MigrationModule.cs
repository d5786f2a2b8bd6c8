using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Brings a saved game up to date with the game's definitions and data versions when the
	/// player logs in.
	/// </summary>
	public class MigrationModule : SharedLogicModule<MigrationModuleState>
	{
		[Dependency]
		private CarsModule _carsModule;

		[SharedCommand]
		internal void OnUserLogin()
		{
			// Cars added to the defs since the last login get their state; the squad slots must
			// exist before the old-version migration puts the active car into slot 0.
			_carsModule.CheckForNewCarsInDefs();
			_carsModule.UpdateUserSlots();
			_carsModule.Migrate();
			State.LastLoginTimestamp = CommandTimestamp.Ticks;
		}
	}
}
