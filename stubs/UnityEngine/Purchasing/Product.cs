// Stand-in for Unity IAP's UnityEngine.Purchasing.Product: a product as the store knows it, with its receipt once bought.
using System;

namespace UnityEngine.Purchasing
{
	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.availableToPurchase = availableToPurchase;
		}

		public ProductDefinition definition { get; }

		public ProductMetadata metadata { get; }

		public bool availableToPurchase { get; }

		public bool hasReceipt
		{
			get { return receipt != null; }
		}

		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }

		internal DateTime purchaseDate;
	}
}
