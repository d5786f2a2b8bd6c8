using MessagePack;

namespace S
{
	/// <summary>
	/// A store receipt as the Unity purchasing gives it: the store's name, the purchase's
	/// transaction id and the store's own payload (for Google Play, a JSON object holding the
	/// purchase data "json" and its "signature").
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class UnityPurchaseReceipt
	{
		[Key(0)]
		public string Store;

		[Key(1)]
		public string TransactionID;

		[Key(2)]
		public string Payload;
	}
}
