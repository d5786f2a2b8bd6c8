/*
 * Holds the softPackDefId string at MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MoneyModule_BuySoftPack
	{
		[Key(1)]
		public string softPackDefId { get; set; }
	}
}
