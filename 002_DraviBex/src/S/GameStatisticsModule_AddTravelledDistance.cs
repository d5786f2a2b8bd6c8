/*
 * One int, distance, at key 1; whole units only, no fractions.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class GameStatisticsModule_AddTravelledDistance
	{
		[Key(1)]
		public int distance { get; set; }
	}
}
