/*
 * One car's loadout: the car id, main weapon and its upgrade, the car upgrade, and installed chip
 * instance ids.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class CarState
	{
		[Key(1)]
		public string CarId;

		[Key(2)]
		public string MainWeaponId;

		[Key(3)]
		public string MainWeaponUpgradeId;

		[Key(4)]
		public string UpgradeId;

		[Key(5)]
		public string[] ChipInstanceIds;
	}
}
