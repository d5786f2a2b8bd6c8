// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductDefinition: a product's id and kind.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; }

		public ProductType type { get; }
	}
}
