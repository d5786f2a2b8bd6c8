/*
 * Carries slotId and carId, serialized by position at keys 1 and 2.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_AddCarToSquad
	{
		[Key(1)]
		public int slotId { get; set; }

		[Key(2)]
		public string carId { get; set; }
	}
}
