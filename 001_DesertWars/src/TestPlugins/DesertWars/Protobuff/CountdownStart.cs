/*
 * Server message under key 6, carrying one Team at MessagePack key 1.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class CountdownStart
	{
		[Key(1)]
		public Team Team { get; set; }
	}
}
