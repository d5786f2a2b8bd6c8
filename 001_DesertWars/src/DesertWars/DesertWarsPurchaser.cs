using UnityEngine;
using System.Collections;
#if UNITY_PURCHASING // New Unity IAP
using UnityEngine.Purchasing;
#endif
using IapValidator;
using DraviBex.Serialized;
using DraviBex.ServerShared;
using DraviBex.UI;
using DraviBex.Utils;
using DraviBex.SharedLogic.Modules;
using DraviBex.MatchMaking;
using UnityDI;

namespace DesertWars
{
    public class DesertWarsPurchaser : DraviBex.PremiumShop.Purchaser
    {
        [Dependency]
        private PlayerIdentity _playerIdentity;

        [Dependency]
        private PremiumModule _premiumModule;

        [Dependency]
        private DesertWarsPremiumShopModule _premiumShopModule;

        [Dependency]
        private MoneyModule _moneyModule;

        [Dependency]
        private BattleResultsModule _battleResultsModule;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private GameStatisticsModule _gameStatisticsModule;

        [Dependency]
        private DesertWarsConfig _config;

        [Dependency]
        private StatisticsTracker _statisticsTracker;

        private float _lastSubscriptionUpdateTimestamp;
        private const float MinSubscriptionUpdatePeriod = 3; // seconds

        private void Awake()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            ProcessingPaymentPrefab = "ProcessingPaymentScreen";
            validator = new IapValidatorClient(_config.IapValidatorUrl);
        }

        private IapValidatorClient validator;

        private string MakeGroupBProductId(string productId)
        {
            string[] parts = productId.Split('.');
            return "com.lorralio.metalmadness.group_b_" + parts[parts.Length - 1];
        }

#if UNITY_PURCHASING // New Unity IAP
        protected override void AddAllProductsFromGameDefinitions(ConfigurationBuilder builder)
        {
            var catalog = ProductCatalog.LoadDefaultCatalog();
            foreach (var item in catalog.allProducts)
            {
                var ids = new IDs();
                foreach (var storeId in item.allStoreIDs)
                {
                    ids.Add(storeId.id, storeId.store);
                }
                builder.AddProduct(item.id, item.type, ids);
                //group B products adding
                builder.AddProduct(MakeGroupBProductId(item.id), item.type, ids);
            }
        }
#endif
        public override bool BuyProductID(string productId, string developerPayload)
        {
            if (_playerIdentity.ExperimentGroup == 1 && !productId.Contains("premium_subscription"))
                productId = MakeGroupBProductId(productId);
            return base.BuyProductID(productId, developerPayload);
        }

        public bool IsAnySubscriptionActive()
        {
            return GetActiveSubscriptionInfo() != null && _premiumModule.SubscriptionCheck();
        }

        public SubscriptionInfo GetActiveSubscriptionInfo()
        {
            if (!IsInitialized())
            {
                return null;
            }

            SubscriptionInfo newSub = GetActiveSub();

            if (newSub != null)
            {
                return newSub;
            }

            if (subscriptions.Count > 0 && Time.realtimeSinceStartup - _lastSubscriptionUpdateTimestamp > MinSubscriptionUpdatePeriod)
            {
                _lastSubscriptionUpdateTimestamp = Time.realtimeSinceStartup;

                RestorePurchases();

                newSub = GetActiveSub();
            }

            return newSub;
        }

        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                if (checkSubscriptionsRoutine != null) { StopCoroutine(checkSubscriptionsRoutine); }
                checkSubscriptionsRoutine = StartCoroutine(DelayedCheckSubscriptionChanges());
            }
        }
        Coroutine checkSubscriptionsRoutine;
        private IEnumerator DelayedCheckSubscriptionChanges()
        {
            yield return new WaitForSeconds(5f);
            RestorePurchases();
            checkSubscriptionsRoutine = null;
        }

        private SubscriptionInfo GetActiveSub()
        {
            if (!IsInitialized())
            {
                return null;
            }

            foreach (SubscriptionInfo item in subscriptions)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.getExpireDate() > System.DateTime.UtcNow)
                {
                    return item;
                }
            }

            return null;
        }

        protected override string GooglePublicLicenseKey()
        {
            return _config.GooglePublicKey;
        }

        public override string GetPriceString(string productId, decimal multiplier = 1)
        {
            if (_playerIdentity.ExperimentGroup == 1 && !productId.Contains("premium_subscription"))
                productId = MakeGroupBProductId(productId);

            return base.GetPriceString(productId, multiplier);
        }

        public static string GetProductFamilyFromProductId(string productId)
        {
            if (productId.Contains("crystal")) return "Crystals";
            if (productId.Contains("pack")) return "Tokens";
            if (productId.Contains("premium")) return "Premium";
            return "Unknown";
        }

        protected override void AddPurchasedItemById(string skuId, PurchaseEventArgs args)
        {
            base.AddPurchasedItemById(skuId, args);

            string screenName = string.Empty;
            if (_gui.TopScreen != null)
                screenName = _gui.TopScreen.name;

            if (_gui.TopDialog != null)
                screenName = _gui.TopDialog.name;

            validator.ValidateReceipt(args.purchasedProduct, (product, result) =>
            {
                if (result == null || !result.IsValid || result.IsTest)
                    return;

                bool isFirstPurchaseLocal = PlayerPrefs.GetInt("FirstPurchse") == 0;

                if (isFirstPurchaseLocal && _gameStatisticsModule.GetTotalPurchases() == 0)
                {
                    GameStatistics.OnFirstPurchase(
                        skuId,
                        product.metadata.localizedPrice,
                        product.metadata.isoCurrencyCode,
                        GetProductFamilyFromProductId(skuId),
                        screenName,
                        _moneyModule.Ingame,
                        _moneyModule.Real,
                        _battleResultsModule.RecentWinRate,
                        _gameStatisticsModule.GetTotalSessions());
                }
                else
                {
                    GameStatistics.OnInAppPurchase(skuId, GetProductFamilyFromProductId(skuId), screenName,
                        _gameStatisticsModule.GetTotalSessions(),
                        _gameStatisticsModule.GetTotalPurchases(),
                        _statisticsTracker.TotalPlayedTime);
                }

                GameAnalyticsIntegration.OnInAppPurchase(args, screenName);
            });
        }
    }
}
