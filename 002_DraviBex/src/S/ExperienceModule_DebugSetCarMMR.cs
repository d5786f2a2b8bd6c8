/*
 * Two ints, rarity at key 1 and rating at key 2.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class ExperienceModule_DebugSetCarMMR
	{
		[Key(1)]
		public int rarity { get; set; }

		[Key(2)]
		public int rating { get; set; }
	}
}
