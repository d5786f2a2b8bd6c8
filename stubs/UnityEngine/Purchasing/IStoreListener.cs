// Stand-in for Unity IAP's UnityEngine.Purchasing.IStoreListener: what the game hears from the store.
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}
}
