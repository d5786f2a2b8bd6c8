using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class TokenShopModule_BuyCardInSlot
	{
		/// <summary>
		/// slotId is an int at array index 1, after a nil slot 0.
		/// </summary>
		[Key(1)]
		public int slotId { get; set; }
	}
}
