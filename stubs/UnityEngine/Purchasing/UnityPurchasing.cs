// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing: initializes the StandInStore for the listener.
namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		// Answers on the next frame: OnInitialized, or OnInitializeFailed when the store sells none of the products.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder.products);
			HeadlessPlayer.Post(store.Initialize);
		}
	}
}
