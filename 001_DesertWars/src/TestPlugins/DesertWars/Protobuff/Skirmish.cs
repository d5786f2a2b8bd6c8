/*
 * Server message under key 3, carrying the WarmupDuration integer.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class Skirmish
	{
		[Key(1)]
		public int WarmupDuration { get; set; }
	}
}
