using MessagePack;

namespace DesertWars.Matchmaker {
	/// <summary>
	/// A match the matchmaker made; its id names the match's Photon room.
	/// </summary>
	[MessagePackObject]
	public class DesertWarsMatch {
		[Key(0)]
		public long Id;
	}
}
