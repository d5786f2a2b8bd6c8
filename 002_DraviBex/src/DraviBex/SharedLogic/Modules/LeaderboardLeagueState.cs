/*
 * Serialized honor points of LeaderboardLeagueModule, under MessagePack key 0.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class LeaderboardLeagueState
	{
		[Key(0)]
		public int HonorPoints;
	}
}
