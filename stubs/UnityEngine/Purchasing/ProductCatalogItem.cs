// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCatalogItem: one product of the catalog, with its price.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCatalogItem
	{
		internal ProductCatalogItem(string id, ProductType type, List<StoreID> storeIDs, string title, string description, decimal price, string currency)
		{
			this.id = id;
			this.type = type;
			allStoreIDs = storeIDs;
			this.title = title;
			this.description = description;
			this.price = price;
			this.currency = currency;
		}

		/// <summary>
		/// Get-only here; Unity's id and type are assignable public fields.
		/// </summary>
		public string id { get; }

		public ProductType type { get; }

		public ICollection<StoreID> allStoreIDs { get; }

		internal string title { get; }

		internal string description { get; }

		internal decimal price { get; }

		internal string currency { get; }
	}
}
