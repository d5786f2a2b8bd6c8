/*
 * One instanceId string at key 1, as in CarsModule_ExtractChip.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ChipModule_DiscardChip
	{
		[Key(1)]
		public string instanceId { get; set; }
	}
}
