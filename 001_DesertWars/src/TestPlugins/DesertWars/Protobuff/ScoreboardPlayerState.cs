using System.Collections.Generic;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class ScoreboardPlayerState
	{
		[Key(1)]
		public int UnitId { get; set; }
		[Key(2)]
		public Team Team { get; set; }
		[Key(3)]
		public int Kills { get; set; }
		[Key(4)]
		public int Deaths { get; set; }
		/// <summary>View ids of the items the player has picked up.</summary>
		[Key(5)]
		public List<int> Items { get; set; }
	}
}
