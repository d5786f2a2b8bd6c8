// Stand-in for Unity IAP's UnityEngine.Purchasing.ConfigurationBuilder: the products to ask the store about.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		// A product added twice is kept once.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			if (products.Find(product => product.id == id) == null)
			{
				products.Add(new ProductDefinition(id, type));
			}
			return this;
		}
	}
}
