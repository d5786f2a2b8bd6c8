/*
 * Holds one chipId string under MessagePack integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ChipModule_AddChip
	{
		[Key(1)]
		public string chipId { get; set; }
	}
}
