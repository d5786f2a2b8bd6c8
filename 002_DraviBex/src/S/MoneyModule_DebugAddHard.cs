/*
 * Same layout as the other MoneyModule debug adds: int count at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MoneyModule_DebugAddHard
	{
		[Key(1)]
		public int count { get; set; }
	}
}
