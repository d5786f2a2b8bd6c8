namespace DraviBex.ServerShared
{
	/// <summary>
	/// What the store's receipt validation answered for a purchase.
	/// </summary>
	public class IapValidateResult
	{
		/// <summary>
		/// The receipt is signed by the store, for the product claimed, and purchased.
		/// </summary>
		public bool IsValid;

		/// <summary>
		/// The purchase is a test purchase (a licence tester's).
		/// </summary>
		public bool IsTest;
	}
}
