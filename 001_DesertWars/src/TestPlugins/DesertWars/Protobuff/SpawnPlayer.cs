/*
 * Server message under key 2: the spawn point index, the Team and the player id.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class SpawnPlayer
	{
		[Key(1)]
		public int SpawnPointIndex { get; set; }
		[Key(2)]
		public Team Team { get; set; }
		[Key(3)]
		public int PlayerId { get; set; }
	}
}
