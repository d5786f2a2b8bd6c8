// Stand-in for Unity IAP's UnityEngine.Purchasing.SubscriptionManager: reads a subscription from a product's receipt.
using System;

namespace UnityEngine.Purchasing
{
	// A StandInStore subscription runs for 30 days from its purchase.
	public class SubscriptionManager
	{
		private readonly Product _product;

		public SubscriptionManager(Product product, string intro_json)
		{
			_product = product;
		}

		// Null when the product is not a subscription or has not been bought.
		public SubscriptionInfo getSubscriptionInfo()
		{
			if (_product == null || !_product.hasReceipt || _product.definition.type != ProductType.Subscription)
			{
				return null;
			}
			return new SubscriptionInfo(_product.definition.id, _product.purchaseDate.AddDays(30));
		}
	}
}
