/*
 * Server message under key 16: the match length and a separate frag limit for each team, Alpha and
 * Beta.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class TeamDeathmatchInitialize
	{
		/// <summary>Milliseconds.</summary>
		[Key(1)]
		public long MatchDuration { get; set; }
		[Key(2)]
		public int MatchFragLimitAlpha { get; set; }
		[Key(3)]
		public int MatchFragLimitBeta { get; set; }
	}
}
