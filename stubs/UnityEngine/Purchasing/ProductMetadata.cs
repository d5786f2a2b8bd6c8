// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductMetadata: the price and texts the store gives for a product.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		internal ProductMetadata(string title, string description, decimal price, string currency)
		{
			localizedTitle = title;
			localizedDescription = description;
			localizedPrice = price;
			isoCurrencyCode = currency;
			localizedPriceString = price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + currency;
		}

		public string localizedPriceString { get; }

		public string localizedTitle { get; }

		public string localizedDescription { get; }

		public string isoCurrencyCode { get; }

		public decimal localizedPrice { get; }
	}
}
