using MessagePack;

namespace DraviBex.MatchmakerShared {
	/// <summary>
	/// What the matchmaker tells its clients of its queue.
	/// </summary>
	[MessagePackObject]
	public class MatchingStats {
		[Key(0)]
		public int PlayersInQueue;
	}
}
