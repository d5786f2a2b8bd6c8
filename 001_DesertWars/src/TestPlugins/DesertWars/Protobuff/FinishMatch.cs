/*
 * Server message under key 10: the winning Team and the GiveRevenue flag.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class FinishMatch
	{
		[Key(1)]
		public Team Winner { get; set; }
		[Key(2)]
		public bool GiveRevenue { get; set; }
	}
}
