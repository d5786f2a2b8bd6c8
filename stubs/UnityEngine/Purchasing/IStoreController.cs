// Stand-in for Unity IAP's UnityEngine.Purchasing.IStoreController: the products and the buy calls of an initialized store.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product, string payload);

		void InitiatePurchase(string productId);

		void ConfirmPendingPurchase(Product product);
	}
}
