/*
 * Unlike the other debug adds, carries an id string before count.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MoneyModule_DebugAddTokens
	{
		[Key(1)]
		public string id { get; set; }

		[Key(2)]
		public int count { get; set; }
	}
}
