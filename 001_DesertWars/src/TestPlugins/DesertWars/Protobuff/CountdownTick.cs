/*
 * Server message under key 8, carrying a Time value and a Team.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class CountdownTick
	{
		[Key(1)]
		public int Time { get; set; }
		[Key(2)]
		public Team Team { get; set; }
	}
}
