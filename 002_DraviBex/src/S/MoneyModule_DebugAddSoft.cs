/*
 * Holds one int count under integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MoneyModule_DebugAddSoft
	{
		[Key(1)]
		public int count { get; set; }
	}
}
