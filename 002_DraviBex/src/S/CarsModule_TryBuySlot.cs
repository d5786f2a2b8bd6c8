/*
 * One int slotId under integer key 1, written by position, not name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_TryBuySlot
	{
		[Key(1)]
		public int slotId { get; set; }
	}
}
