/*
 * Server message under key 13: which PickableType spawns, its Amount, and the pickup spawnpoint.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class SpawnPickable
	{
		[Key(1)]
		public PickableType Type { get; set; }
		[Key(2)]
		public int Amount { get; set; }
		[Key(3)]
		public int PickupSpawnpointId { get; set; }
	}
}
