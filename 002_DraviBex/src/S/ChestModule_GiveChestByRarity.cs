/*
 * Rarity travels as a plain int, chestRarity, at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ChestModule_GiveChestByRarity
	{
		[Key(1)]
		public int chestRarity { get; set; }
	}
}
