/*
 * Holds one int count under MessagePack integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class GameStatisticsModule_SetSessionsCount
	{
		[Key(1)]
		public int count { get; set; }
	}
}
