/*
 * Same layout as CarsModule_TryBuySlot: one int slotId at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_TryUnlockSlot
	{
		[Key(1)]
		public int slotId { get; set; }
	}
}
