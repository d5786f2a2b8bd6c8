/*
 * Holds one chip instanceId string at MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_ExtractChip
	{
		[Key(1)]
		public string instanceId { get; set; }
	}
}
