using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PremiumShopModule_ClaimItem
	{
		[Key(1)]
		public string skuId { get; set; }

		/// <summary>
		/// Keys 1 and 2: a three-slot array, skuId then receipt.
		/// </summary>
		[Key(2)]
		public UnityPurchaseReceipt receipt { get; set; }
	}
}
