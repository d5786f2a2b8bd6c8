/*
 * Four values at keys 1 to 4: itemId and purchaseType strings, then ingamePrice and realPrice
 * ints.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MoneyModule_TryToSpend
	{
		[Key(1)]
		public string itemId { get; set; }

		[Key(2)]
		public string purchaseType { get; set; }

		[Key(3)]
		public int ingamePrice { get; set; }

		[Key(4)]
		public int realPrice { get; set; }
	}
}
