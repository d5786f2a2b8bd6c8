using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The chips the player owns, each under an instance id of its own; CarsModule installs them
	/// on cars by that id.
	/// </summary>
	public class ChipModule : SharedLogicModule<ChipModuleState>
	{
		[GooglePageRef("Chips")] [Dependency] private List<ChipDef> _chipDefs;
		[Dependency] private RandomModule _randomModule;
		[Dependency] private CarsModule _carsModule;

		public string GetChipId(string instanceId)
		{
			return State.ChipStates.First(c => c.InstanceId == instanceId).ChipId;
		}

		/// <summary>
		/// The bought car the chip is installed on, or null.
		/// </summary>
		public string GetInstalledChipCarId(string instanceId)
		{
			return _carsModule.GetBoughtCars()
				.FirstOrDefault(carId => _carsModule.GetCarStateCloneByCarId(carId).ChipInstanceIds.Contains(instanceId));
		}

		/// <summary>
		/// The instance id is made from the command's time, the same on the client and the back end.
		/// </summary>
		[SharedCommand]
		internal void AddChip(string chipId)
		{
			var instanceId = chipId + "_" + CommandTimestamp.Ticks;
			for (var i = 1; State.ChipStates.Any(c => c.InstanceId == instanceId); i++)
				instanceId = chipId + "_" + CommandTimestamp.Ticks + "_" + i;

			State.ChipStates.Add(new ChipState
			{
				ChipId = chipId,
				InstanceId = instanceId
			});
		}

		[SharedCommand]
		internal void DiscardChip(string instanceId)
		{
			State.ChipStates.RemoveAll(c => c.InstanceId == instanceId);
		}

		[SharedCommand]
		internal void DebugGiveRandomChip()
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			AddChip(_chipDefs[_randomModule.RandomInt(0, _chipDefs.Count)].Id);
		}
	}
}
