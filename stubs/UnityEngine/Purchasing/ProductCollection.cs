// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCollection: the products the store was asked about.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		private readonly Product[] _products;

		internal ProductCollection(Product[] products)
		{
			_products = products;
		}

		public Product[] all
		{
			get { return (Product[])_products.Clone(); }
		}

		public Product WithID(string id)
		{
			return System.Array.Find(_products, product => product.definition.id == id);
		}
	}
}
