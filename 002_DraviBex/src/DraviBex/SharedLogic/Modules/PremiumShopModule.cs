using System;
using System.Security.Cryptography;
using System.Text;
using DraviBex.ServerShared;
using DraviBex.SharedLogicBase;
using Newtonsoft.Json.Linq;
using S;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Purchases made with real money in the store: a purchase is given only for a receipt that
	/// the store's validation accepts.
	/// </summary>
	public class PremiumShopModule : SharedLogicModule<PremiumShopModuleState>
	{
		private const string GooglePlayStore = "GooglePlay";

		/// <summary>
		/// The app's licence key from the Google Play Console (base64 of the RSA public key),
		/// against which the signatures of Google Play receipts are verified. It is not part of
		/// the game: whoever runs the shared logic sets it from its own configuration. While it
		/// is not set, every receipt is refused.
		/// </summary>
		public static string GooglePublicKey { get; set; }

		[SharedCommand]
		internal void SetDeveloperPayload(string developerPayload)
		{
			State.DeveloperPayload = developerPayload;
		}

		[SharedCommand]
		internal void ClaimItem(string skuId, UnityPurchaseReceipt receipt)
		{
			var validatorResult = ValidateReceipt(skuId, receipt);
			if (!validatorResult.IsValid)
			{
				return;
			}

			var developerPayload = State.DeveloperPayload;
			State.DeveloperPayload = null;
			if (string.IsNullOrEmpty(developerPayload))
			{
				ClaimItemReward(skuId, validatorResult);
			}
			else
			{
				ClaimItemReward(skuId, validatorResult, developerPayload);
			}
		}

		/// <summary>
		/// Gives the item bought. The base knows no item; a game's module gives its own.
		/// </summary>
		protected virtual void ClaimItemReward(string skuId, IapValidateResult validatorResult)
		{
		}

		/// <summary>
		/// Gives the item bought with the developer payload set for the purchase.
		/// </summary>
		protected virtual void ClaimItemReward(string skuId, IapValidateResult validatorResult, string developerPayload)
		{
			ClaimItemReward(skuId, validatorResult);
		}

		/// <summary>
		/// The store's validation of a receipt: valid when it is a Google Play receipt whose
		/// purchase data is signed with the app's key, for the product skuId, and purchased.
		/// </summary>
		private static IapValidateResult ValidateReceipt(string skuId, UnityPurchaseReceipt receipt)
		{
			var result = new IapValidateResult();
			if (receipt == null || receipt.Store != GooglePlayStore || string.IsNullOrEmpty(GooglePublicKey))
			{
				return result;
			}

			try
			{
				var payload = JObject.Parse(receipt.Payload);
				var purchaseData = (string)payload["json"];
				var signature = (string)payload["signature"];
				if (purchaseData == null || signature == null)
				{
					return result;
				}

				using (var rsa = RSA.Create())
				{
					rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(GooglePublicKey), out _);
					if (!rsa.VerifyData(Encoding.UTF8.GetBytes(purchaseData), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
					{
						return result;
					}
				}

				var purchase = JObject.Parse(purchaseData);
				if ((string)purchase["productId"] != skuId || (int?)purchase["purchaseState"] != 0)
				{
					return result;
				}

				result.IsValid = true;
				// Purchases of the Play Console's licence testers carry purchaseType 0.
				result.IsTest = (int?)purchase["purchaseType"] == 0;
			}
			catch (Exception)
			{
				// A receipt or a key that cannot be read is refused.
				result.IsValid = false;
			}

			return result;
		}
	}
}
