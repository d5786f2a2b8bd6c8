// Stand-in for Unity IAP's UnityEngine.Purchasing.StoreID: a product's id in one store.
namespace UnityEngine.Purchasing
{
	public class StoreID
	{
		public StoreID(string store, string id)
		{
			this.store = store;
			this.id = id;
		}

		public string store { get; }

		public string id { get; }
	}
}
