/*
 * Carries no fields; MessagePack serializes it with no members.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class GameStatisticsModule_AddStartedGames
	{
	}
}
