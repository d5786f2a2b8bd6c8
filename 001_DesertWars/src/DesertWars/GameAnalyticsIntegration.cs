using UnityEngine;
using UnityEngine.Purchasing;

namespace DesertWars {
	/// <summary>
	/// The purchases reported to the GameAnalytics service. The report is written to the log; the
	/// service is not reached from this build.
	/// </summary>
	public static class GameAnalyticsIntegration {
		public static void OnInAppPurchase(PurchaseEventArgs args, string screenName) {
			var product = args.purchasedProduct;
			Debug.Log("GameAnalytics: InAppPurchase " + product.definition.id + ", " + product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode + ", " + screenName);
		}
	}
}
