/*
 * Turns validated store purchases into game rewards. Both ClaimItemReward overloads disable ads,
 * strip the group_b_ marker from the SKU and classify it with GetPurchaseType. They then dispatch
 * to the money, premium or offers module, count the purchase and schedule OnPurchase. The file
 * also declares a shop item definition that adds a price, a price currency and a free flag to bank
 * card rows.
 */
using DesertWars;
using DraviBex.ServerShared;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class SoftMoneyShopItemDef:BankCardsDef
	{
		public int PriceCost;
		public MoneyType PriceType;
		public bool IsFree;
	}
}

namespace DesertWars
{
	public class DesertWarsPremiumShopModule : PremiumShopModule
	{
		enum PurchaseType
		{
			Unknown,
			Pack,
			Premium,
			PackageOffer
		}

		[GooglePageRef("BankCardsDefs")]
		[Dependency]
		private List<BankCardsDef> _bankCards;
		[GooglePageRef("Premium")]
		[Dependency]
		private List<PremiumPackDef> _premiumPacks;
		[Dependency]
		private List<OfferDef> _offers;

		[Dependency]
		private MoneyModule _moneyModule;
		[Dependency]
		private PremiumModule _premiumModule;
		[Dependency]
		private DesertWarsOffersModule _offersModule;
		[Dependency]
		private PlayerIdentity _playerIdentity;
		[Dependency]
		private GameStatisticsModule _gameStatisticsModule;

		public ScheduledAction OnPurchase;

		public DesertWarsPremiumShopModule()
		{
			OnPurchase = new ScheduledAction(ScheduledActionCaller);
		}
	
		/// <summary>
		/// Checks bank cards, then premium packs, then offers by BankId. The first list containing
		/// the id decides, so an id present in several lists is handled as a pack.
		/// </summary>
		private PurchaseType GetPurchaseType(string id)
		{
			if (_bankCards.Any(x => x.Id == id))
			{
				return PurchaseType.Pack;
			}
			if (_premiumPacks.Any(x => x.Id == id))
			{
				return PurchaseType.Premium;
			}
			if (_offers.Any(x => x.BankId == id))
			{
				return PurchaseType.PackageOffer;
			}
			return PurchaseType.Unknown;
		}

		protected override void ClaimItemReward(string skuId, IapValidateResult validatorResult)
		{
			_playerIdentity.DisableAds();
			// Replace removes every occurrence, not only a leading one; the cleaned id is what
			// gets matched against the definition lists.
			if (skuId.Contains("group_b_"))
			{
				skuId = skuId.Replace("group_b_", string.Empty);
			}
			switch (GetPurchaseType(skuId))
			{
				case PurchaseType.Pack:
					_moneyModule.ProceedPack(skuId);
					break;
				case PurchaseType.Premium:
					_premiumModule.OnBuyPremiumPackage(skuId);
					break;
				case PurchaseType.PackageOffer:
					_offersModule.ClaimOfferBuyBankId(skuId);
					break;
				// Ads are already disabled when an unknown SKU throws, and the purchase is not
				// counted.
				default:
					throw new NotImplementedException(GetPurchaseType(skuId).ToString());
			}

			_gameStatisticsModule.IncrementInAppPurchases();
			OnPurchase.Schedule();
		}

		protected override void ClaimItemReward(string skuId, IapValidateResult validatorResult, string developerPayload)
		{
			_playerIdentity.DisableAds();
			if (skuId.Contains("group_b_"))
			{
				skuId = skuId.Replace("group_b_", string.Empty);
			}
			switch (GetPurchaseType(skuId))
			{
				case PurchaseType.Pack:
					_moneyModule.ProceedPack(skuId);
					break;
				case PurchaseType.Premium:
					_premiumModule.OnBuyPremiumPackage(skuId);
					break;
				case PurchaseType.PackageOffer:
					// Unlike the other overload, the offer is chosen by the developer payload id
					// rather than by the SKU's bank id.
					_offersModule.ClaimOfferById(developerPayload);
					break;
				default:
					throw new NotImplementedException(GetPurchaseType(skuId).ToString());
			}

			_gameStatisticsModule.IncrementInAppPurchases();
			OnPurchase.Schedule();
		}
	}
}
