/*
 * A MessagePack message carrying one UnitId at integer key 1.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class RespawnUnit
	{
		[Key(1)]
		public int UnitId { get; set; }
	}
}
