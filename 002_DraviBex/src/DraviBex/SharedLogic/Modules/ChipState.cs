/*
 * One owned chip; ChipModule.AddChip builds a unique InstanceId from ChipId and command ticks.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class ChipState
	{
		[Key(1)]
		public string ChipId;

		[Key(2)]
		public string UpgradeId;

		[Key(3)]
		public string InstanceId;

		[Key(4)]
		public string CarId;
	}
}
