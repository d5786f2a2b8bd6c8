/*
 * Pairs a weaponId with a carId, at keys 1 and 2 in that order.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_SetActiveWeapon
	{
		[Key(1)]
		public string weaponId { get; set; }

		[Key(2)]
		public string carId { get; set; }
	}
}
