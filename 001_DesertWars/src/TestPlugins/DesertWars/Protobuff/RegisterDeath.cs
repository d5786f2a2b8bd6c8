/*
 * Client message under key 3, carrying the killer and victim ids.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class RegisterDeath
	{
		[Key(1)]
		public int KillerId { get; set; }
		[Key(2)]
		public int VictimId { get; set; }
	}
}
