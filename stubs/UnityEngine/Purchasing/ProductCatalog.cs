// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCatalog: the product list of the text asset "IAPProductCatalog".
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	// Read with Resources.Load; empty when there is none. Its JSON:
	// { "products": [ { "id": "...", "type": 0 | "Consumable" ..., "storeIDs": [ { "store": "...", "id": "..." } ],
	//   "title": "...", "description": "...", "price": 0.99, "currency": "USD" } ] }; all but "id" may be left out.
	public class ProductCatalog
	{
		private readonly List<ProductCatalogItem> _products = new List<ProductCatalogItem>();

		private ProductCatalog()
		{
		}

		public ICollection<ProductCatalogItem> allProducts
		{
			get { return _products; }
		}

		public static ProductCatalog LoadDefaultCatalog()
		{
			ProductCatalog catalog = new ProductCatalog();
			TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
			if (asset == null)
			{
				return catalog;
			}
			using (JsonDocument document = JsonDocument.Parse(asset.text))
			{
				JsonElement products;
				if (!document.RootElement.TryGetProperty("products", out products))
				{
					return catalog;
				}
				foreach (JsonElement product in products.EnumerateArray())
				{
					List<StoreID> storeIDs = new List<StoreID>();
					JsonElement ids;
					if (product.TryGetProperty("storeIDs", out ids))
					{
						foreach (JsonElement storeId in ids.EnumerateArray())
						{
							storeIDs.Add(new StoreID(Text(storeId, "store", string.Empty), Text(storeId, "id", string.Empty)));
						}
					}
					JsonElement price;
					catalog._products.Add(new ProductCatalogItem(
						product.GetProperty("id").GetString(),
						TypeOf(product),
						storeIDs,
						Text(product, "title", string.Empty),
						Text(product, "description", string.Empty),
						product.TryGetProperty("price", out price) ? price.GetDecimal() : 0m,
						Text(product, "currency", "USD")));
				}
			}
			return catalog;
		}

		private static ProductType TypeOf(JsonElement product)
		{
			JsonElement type;
			if (!product.TryGetProperty("type", out type))
			{
				return ProductType.Consumable;
			}
			return type.ValueKind == JsonValueKind.Number
				? (ProductType)type.GetInt32()
				: (ProductType)Enum.Parse(typeof(ProductType), type.GetString(), true);
		}

		private static string Text(JsonElement element, string name, string fallback)
		{
			JsonElement value;
			return element.TryGetProperty(name, out value) ? value.GetString() : fallback;
		}
	}
}
