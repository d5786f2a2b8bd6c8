// Part of the Unity IAP stand-in (no Unity counterpart): the billing store, which answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	// It sells what the product catalog lists, at the catalog's price. Every purchase fails with PaymentDeclined unless a
	// test's own call sets PurchasesSucceed. Answers come on the next frame, as a real store's do.
	public sealed class StandInStore : IStoreController, IExtensionProvider
	{
		private readonly IStoreListener _listener;
		private readonly ProductCollection _products;
		private readonly HashSet<Product> _pending = new HashSet<Product>();
		private static int _transactions;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			_listener = listener;
			Dictionary<string, ProductCatalogItem> sold = new Dictionary<string, ProductCatalogItem>();
			foreach (ProductCatalogItem item in ProductCatalog.LoadDefaultCatalog().allProducts)
			{
				sold[item.id] = item;
			}
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in definitions)
			{
				ProductCatalogItem item;
				bool available = sold.TryGetValue(definition.id, out item);
				ProductMetadata metadata = available
					? new ProductMetadata(item.title, item.description, item.price, item.currency)
					: new ProductMetadata(string.Empty, string.Empty, 0m, string.Empty);
				products.Add(new Product(definition, metadata, available));
			}
			_products = new ProductCollection(products.ToArray());
		}

		// Only a test sets this; the store stays unpaid otherwise.
		public static bool PurchasesSucceed { get; set; }

		public ProductCollection products
		{
			get { return _products; }
		}

		public void InitiatePurchase(string productId)
		{
			InitiatePurchase(_products.WithID(productId), string.Empty);
		}

		public void InitiatePurchase(Product product, string payload)
		{
			HeadlessPlayer.Post(() => Purchase(product, payload));
		}

		public void ConfirmPendingPurchase(Product product)
		{
			_pending.Remove(product);
		}

		internal void Initialize()
		{
			if (Array.Exists(_products.all, product => product.availableToPurchase))
			{
				_listener.OnInitialized(this, this);
			}
			else
			{
				_listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			}
		}

		private void Purchase(Product product, string payload)
		{
			if (product == null || !product.availableToPurchase)
			{
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (_pending.Contains(product))
			{
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
				return;
			}
			if (!PurchasesSucceed)
			{
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = "standin." + (++_transactions);
			product.purchaseDate = DateTime.UtcNow;
			product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + payload + "\"}";
			if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
			{
				_pending.Add(product);
			}
		}
	}
}
