/*
 * Client message sent as OnPickupItem (key 4) or OnDropItem (key 5), naming the player's view id,
 * the item, its spawnpoint and its PickableType.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class PickupItemEvent
	{
		[Key(1)]
		public int PlayerPhotonViewId { get; set; }
		[Key(2)]
		public int ItemId { get; set; }
		[Key(3)]
		public int PickupSpawnpointId { get; set; }
		[Key(4)]
		public PickableType PickableType { get; set; }
	}
}
