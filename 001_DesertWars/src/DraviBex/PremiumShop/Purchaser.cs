using System;
using System.Collections.Generic;
using System.Globalization;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DraviBex.PremiumShop {
	/// <summary>
	/// Sells the game's products through Unity IAP. A purchase the store completes is handed with its
	/// receipt to the shared logic (PremiumShopModule.ClaimItem), which gives the item only for a
	/// receipt signed with the app's licence key. A game's purchaser names its products and its key.
	/// </summary>
	public abstract class Purchaser : MonoBehaviour, IStoreListener {
		/// <summary>
		/// The prefab (a Resources path) shown over the game while a purchase waits for the store.
		/// </summary>
		protected string ProcessingPaymentPrefab;

		/// <summary>
		/// The subscriptions the store holds receipts for, read at start and on RestorePurchases.
		/// </summary>
		protected readonly List<SubscriptionInfo> subscriptions = new List<SubscriptionInfo>();

		/// <summary>
		/// Raised once the store has answered with the products and their prices.
		/// </summary>
		public event Action OnProductsLoaded;

		private IStoreController _storeController;
		private GameObject _processingPayment;
		private readonly Dictionary<string, string> _developerPayloads = new Dictionary<string, string>();

		private void Start() {
			if (IsInitialized()) {
				return;
			}

			PremiumShopModule.GooglePublicKey = GooglePublicLicenseKey();
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			AddAllProductsFromGameDefinitions(builder);
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Adds every product the game sells to the store's configuration.
		/// </summary>
		protected abstract void AddAllProductsFromGameDefinitions(ConfigurationBuilder builder);

		/// <summary>
		/// The app's licence key from the Google Play Console, which receipts are verified against.
		/// </summary>
		protected abstract string GooglePublicLicenseKey();

		public bool IsInitialized() {
			return _storeController != null;
		}

		public bool BuyProductID(string productId) {
			return BuyProductID(productId, string.Empty);
		}

		/// <summary>
		/// Asks the store to buy the product; the answer comes later, to ProcessPurchase or
		/// OnPurchaseFailed. The developer payload goes with the purchase to the shared logic.
		/// </summary>
		public virtual bool BuyProductID(string productId, string developerPayload) {
			if (!IsInitialized()) {
				Debug.LogWarning("Purchase of " + productId + " refused: the store is not initialized");
				return false;
			}

			var product = _storeController.products.WithID(productId);
			if (product == null || !product.availableToPurchase) {
				Debug.LogWarning("Purchase of " + productId + " refused: the store does not sell it");
				return false;
			}

			_developerPayloads[productId] = developerPayload;
			ShowProcessingPayment();
			_storeController.InitiatePurchase(product, developerPayload);
			return true;
		}

		/// <summary>
		/// The store's price of the product times the multiplier, as "price currency" (e.g.
		/// "4.99 USD"); empty while the store does not know the product.
		/// </summary>
		public virtual string GetPriceString(string productId, decimal multiplier = 1) {
			if (!IsInitialized()) {
				return string.Empty;
			}

			var product = _storeController.products.WithID(productId);
			if (product == null) {
				return string.Empty;
			}

			return (product.metadata.localizedPrice * multiplier).ToString("0.00", CultureInfo.InvariantCulture) + " " + product.metadata.isoCurrencyCode;
		}

		/// <summary>
		/// Reads again the subscriptions the store holds receipts for.
		/// </summary>
		public void RestorePurchases() {
			subscriptions.Clear();
			if (!IsInitialized()) {
				return;
			}

			foreach (var product in _storeController.products.all) {
				if (product.definition.type != ProductType.Subscription || !product.hasReceipt) {
					continue;
				}

				subscriptions.Add(new SubscriptionManager(product, null).getSubscriptionInfo());
			}
		}

		/// <summary>
		/// Gives the item bought: the shared logic checks the receipt and gives what the product is.
		/// </summary>
		protected virtual void AddPurchasedItemById(string skuId, PurchaseEventArgs args) {
			string developerPayload;
			if (_developerPayloads.TryGetValue(skuId, out developerPayload) && !string.IsNullOrEmpty(developerPayload)) {
				SharedLogicCommand.PremiumShopModule.SetDeveloperPayload(developerPayload);
			}
			_developerPayloads.Remove(skuId);

			SharedLogicCommand.PremiumShopModule.ClaimItem(skuId, ReadReceipt(args.purchasedProduct.receipt));
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
			_storeController = controller;
			RestorePurchases();
			if (OnProductsLoaded != null) {
				OnProductsLoaded();
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error) {
			Debug.LogWarning("The store could not be initialized: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
			HideProcessingPayment();
			AddPurchasedItemById(e.purchasedProduct.definition.id, e);
			RestorePurchases();
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
			HideProcessingPayment();
			if (i != null) {
				_developerPayloads.Remove(i.definition.id);
			}
			Debug.LogWarning("Purchase of " + (i != null ? i.definition.id : "an unknown product") + " failed: " + p);
		}

		/// <summary>
		/// Unity IAP's receipt: {"Store": ..., "TransactionID": ..., "Payload": ...}.
		/// </summary>
		private static S.UnityPurchaseReceipt ReadReceipt(string receipt) {
			if (string.IsNullOrEmpty(receipt)) {
				return null;
			}

			var json = JObject.Parse(receipt);
			return new S.UnityPurchaseReceipt {
				Store = (string)json["Store"],
				TransactionID = (string)json["TransactionID"],
				Payload = (string)json["Payload"]
			};
		}

		private void ShowProcessingPayment() {
			if (_processingPayment != null || string.IsNullOrEmpty(ProcessingPaymentPrefab)) {
				return;
			}

			var prefab = Resources.Load<GameObject>(ProcessingPaymentPrefab);
			if (prefab != null) {
				_processingPayment = Instantiate(prefab);
			}
		}

		private void HideProcessingPayment() {
			if (_processingPayment != null) {
				Destroy(_processingPayment);
				_processingPayment = null;
			}
		}
	}
}
