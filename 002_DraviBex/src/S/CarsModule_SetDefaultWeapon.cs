/*
 * Only a carId at key 1; no weapon id travels with it.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_SetDefaultWeapon
	{
		[Key(1)]
		public string carId { get; set; }
	}
}
