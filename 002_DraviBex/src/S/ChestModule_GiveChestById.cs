/*
 * A single chestId string, serialized by position at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ChestModule_GiveChestById
	{
		[Key(1)]
		public string chestId { get; set; }
	}
}
