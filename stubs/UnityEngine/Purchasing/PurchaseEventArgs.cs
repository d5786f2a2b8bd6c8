// Stand-in for Unity IAP's UnityEngine.Purchasing.PurchaseEventArgs: a purchase the store completed.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; }
	}
}
