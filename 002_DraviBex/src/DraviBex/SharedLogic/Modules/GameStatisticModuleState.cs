/*
 * Serialized counters of GameStatisticsModule, each field under a fixed MessagePack integer key,
 * so a key must keep its number for saved state to read back.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class GameStatisticModuleState
	{
		[Key(0)]
		public int Kills;

		[Key(1)]
		public int Deaths;

		[Key(2)]
		public long TravelledDistance;

		[Key(3)]
		public int PlayedGames;

		[Key(4)]
		public int StartedGames;

		[Key(5)]
		public int Sessions;

		[Key(6)]
		public int InAppPurchases;

		[Key(7)]
		public int WinStreak;

		[Key(8)]
		public int MatchesToday;

		/// <summary>
		/// When the day of MatchesToday ends.
		/// </summary>
		[Key(9)]
		public long MatchesTodayEndTimestamp;
	}
}
