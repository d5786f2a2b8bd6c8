using System.Collections.Generic;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>
	/// A car's owner and lives, kept in the room property "PLAYER_STATE_" + view id.
	/// </summary>
	[MessagePackObject(false)]
	public class PlayerState
	{
		[Key(1)]
		public int Owner { get; set; }
		[Key(2)]
		public Dictionary<string, bool> CarsAlive { get; set; }
		[Key(3)]
		public int Lives { get; set; }
	}
}
