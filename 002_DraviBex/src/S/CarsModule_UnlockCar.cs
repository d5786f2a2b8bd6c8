/*
 * Holds the carId string at MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_UnlockCar
	{
		[Key(1)]
		public string carId { get; set; }
	}
}
