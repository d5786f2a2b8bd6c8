/*
 * Holds SetActiveCar's argument, with carId serialized under MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_SetActiveCar
	{
		[Key(1)]
		public string carId { get; set; }
	}
}
