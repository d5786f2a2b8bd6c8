using MessagePack;

namespace DesertWars.Matchmaker {
	/// <summary>
	/// What the matchmaker matches a player by: the player and the player's tier.
	/// </summary>
	[MessagePackObject]
	public class DesertWarsMatchmakerRequest {
		[Key(0)]
		public long PlayerId;

		[Key(1)]
		public int Tier;
	}
}
