/*
 * A MessagePack message pairing an Id with a Level at keys 1 and 2.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class SetPlayerLevel
	{
		[Key(1)]
		public int Id { get; set; }
		[Key(2)]
		public int Level { get; set; }
	}
}
