/*
 * Server message under key 14: one ScoreboardPlayerState per player, plus the Alpha and Beta team
 * scores.
 */
using System.Collections.Generic;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class ScoreboardState
	{
		[Key(1)]
		public List<ScoreboardPlayerState> Players { get; set; }
		[Key(2)]
		public int AlphaScore { get; set; }
		[Key(3)]
		public int BetaScore { get; set; }
	}
}
