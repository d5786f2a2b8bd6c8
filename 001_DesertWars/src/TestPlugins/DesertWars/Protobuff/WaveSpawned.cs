/*
 * Server message under key 18, carrying the WaveCount integer.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class WaveSpawned
	{
		[Key(1)]
		public int WaveCount { get; set; }
	}
}
