/*
 * Drives the tabbed shop screen: daily token deals, chests, soft money, hard money and premium
 * subscriptions. Awake injects services, hides the template prefabs, raises a blocker and maps tab
 * keys to the Show*Screen handlers. All cards are built once, on the first Update after the
 * purchaser reports it is initialized; _isInitialized then stays true. UpdateFreeStuff runs on
 * enable, on ad claims, on each tab switch and right after the build, and toggles the free-item
 * badges and particles for the current tab. Every Update also recolours the title, rewrites the
 * deal timer and asks for a token-shop refresh when one is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.SharedLogicClient.Ui;
using DraviBex.UI;
using DraviBex.Localization;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DesertWars
{
    using Random = UnityEngine.Random;

    public class PremiumShopScreen : TabPanel
    {
        [Dependency] private Definitions _definitions;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private Gui _gui;
        [Dependency] private LevelInitializer _levelInitializer;
        [Dependency] private AudioMixerSettingsLoader _audioMixer;
        [Dependency] private DesertWarsPurchaser _purchaser;
        [Dependency] private FreeStuffModule _freeStuffModule;
        [Dependency] private TokenShopModule _tokenShopModule;
        [Dependency] private DialogUtils _dialogUtils;
        [Dependency] private PlayerIdentity _playerIdentity;
        [Dependency] private GameStatisticsModule _gameStatisticsModule;
        [Dependency] private DesertWarsQuestsModule _questModule;

        [Header("TokenShop")] [SerializeField] private RectTransform _tokenShopContainer;
        [SerializeField] private TokenShopItem _tokenShopItemPrefab;
        [SerializeField] private TextMeshProUGUI _tokenShopTimer;

        [Header("Premium")] [SerializeField] private RectTransform _premiumContainer;
        [SerializeField] private PremiumShopItem _premiumItemPrefab;
        [SerializeField] private TextMeshProUGUI _shopTitle;

        [SerializeField] private TextMeshProUGUI _premiumTimeLeft;
        [SerializeField] private GameObject _premiumTimer;
        [SerializeField] private Image _premiumSlider;

        [Header("Soft money")]
        [SerializeField] private RectTransform _softMoneyContainer;
        [SerializeField] private SoftMoneyShopItem _softMoneyItemPrefab;
        [SerializeField] private GameObject _freeSoftMoney;
        
        [Header("Hard money")]
        [SerializeField] private RectTransform _hardMoneyContainer;
        [SerializeField] private MoneyShopItem _hardMoneyItemPrefab;
        [SerializeField] private GameObject _freeMoney;
        [SerializeField] private GameObject _freeMoneyBLink;
        [SerializeField] private ScrollRect _hardMoneyScrollRect;
        [SerializeField] private HorizontalOrVerticalLayoutGroup _hardMoneyLauoutGroup;
        [SerializeField] private ContentSizeFitter _hardMoneySizeFitter;
        
        [Header("Lootboxs")]
        [SerializeField] private RectTransform _lootboxContainer;
        [SerializeField] private LootboxShopItem _lootboxItemPrefab;
        [SerializeField] private LootboxShopItem _freeLootboxItemPrefab;
        [SerializeField] private GameObject _freeCrate;
        [SerializeField] private GameObject _freeCrateBLink;
        [SerializeField] private GameObject _blocker;
        [SerializeField] private GameObject[] _noAdsTxt;
        [SerializeField] private RectTransform _perksBackground;
        
        /// <summary>
        /// Set once the cards are built; UpdateFreeStuff does nothing before then.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Index of the visible tab: 0 token shop, 1 chests, 2 soft money, 3 hard money, 4 premium,
        /// as set by the Show*Screen methods.
        /// </summary>
        private int _currentTab;
        /// <summary>
        /// Title colour used while no subscription is active; white is used otherwise.
        /// </summary>
        private Color _noPremColor = new Color(0.9882353f, 0.7921569f, 0.2901961f, 1);

        /// <summary>
        /// The three token-shop cards, searched by RetryItemPurchase.
        /// </summary>
        private List<TokenShopItem> _tokenShopItems = new List<TokenShopItem>();

        private StringBuilder _stringBuilder = new StringBuilder();

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            // Templates are deactivated so that every clone starts inactive and its Awake runs at
            // SetActive(true), after parenting.
            _tokenShopItemPrefab.gameObject.SetActive(false);
            _premiumItemPrefab.gameObject.SetActive(false);
            _lootboxItemPrefab.gameObject.SetActive(false);
            _freeLootboxItemPrefab.gameObject.SetActive(false);
            _hardMoneyItemPrefab.gameObject.SetActive(false);
            _softMoneyItemPrefab.gameObject.SetActive(false);
            // Covers the shop until Update sees the purchaser initialized.
            _blocker.SetActiveFast(true);
            // Keys map to the handlers that switch tabs and set _currentTab.
            _actions = new Dictionary<string, UnityAction>() {
                { "CardsShop_DailyDeals", ShowTokenShopScreen },
                { "Lootboxs", ShowChestsScreen },
                { "bank_inapp", ShowSoftScreen },
                { "bank_real", ShowCrystalsScreen },
                { "premium_caption", ShowPremiumScreen }
            };
            CreateControls();

            for (var i = 0; i < _noAdsTxt.Length; i++)
            {
                _noAdsTxt[i].SetActive(true);
            }
            // Fixes the perks panel height at 450 and keeps its current width.
            _perksBackground.sizeDelta = new Vector3(_perksBackground.rect.width, 450f, 0);
        }

        private void OnEnable()
        {
            // An OfferScreen left on top is closed whenever the shop opens.
            if (_gui.TopDialog != null && _gui.TopDialog.GetType() == typeof(OfferScreen))
            {
                _gui.Close(_gui.TopDialog.gameObject);
            }

            // Both subscriptions are paired with the removals in OnDisable, so handlers only fire
            // while the screen is active.
            _moneyModule.OnOutOfMoney.Subscribe(OnOutOfMoney);
            _freeStuffModule.OnAdsStuffClaimed.Subscribe(UpdateFreeStuff);

            // Refreshes the daily deals on open if they are due.
            if (_tokenShopModule.CanRefresh(_sharedTime.Now))
            {
                SharedLogicCommand.TokenShopModule.RefreshShop();
            }
            
            // The argument is not read; UpdateFreeStuff always recomputes all three categories.
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Chest);
        }

        /// <summary>
        /// Order matters: index 0 gets the free chest prefab, and each tag must match a ChestDef,
        /// because First throws if none does.
        /// </summary>
        private static string[] premiumChests =
        {
            "chest_free",
            "chest_golden",
            "chest_mega",
            "chest_supreme",
        };

        private void UpdateFreeStuff(FreeStuffModule.CooldownTypes cooldownTypes)
        {
            // Returns early until Update has built the cards; Update calls this again right after
            // it sets the flag.
            if (!_isInitialized) return;
            // A category counts as free when either its daily cooldown or its ad cooldown is not
            // running; for example, an unused daily chest shows the badge even while the ad
            // cooldown runs.
            var gaveFreeSoftChestsToday = !_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)
                                          || !_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now);
            var gaveFreeSoftMoneyToday = !_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Soft, _sharedTime.Now)
                                          || !_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Soft, _sharedTime.Now);
            var gaveFreeHardMoneyToday = !_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Hard, _sharedTime.Now)
                                         || !_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Hard, _sharedTime.Now);
            _freeCrate.SetActiveFast(gaveFreeSoftChestsToday);
            _freeSoftMoney.SetActiveFast(gaveFreeSoftMoneyToday);
            _freeMoney.SetActiveFast(gaveFreeHardMoneyToday);
            // Buttons 1 and 3 get free badges for chests and hard money, and button 0 gets a
            // notification while the refreshed deals are unseen; soft money's button gets no badge
            // here.
            _buttons[1].ShowFreeIndicator(gaveFreeSoftChestsToday);
            _buttons[3].ShowFreeIndicator(gaveFreeHardMoneyToday);
            _buttons[0].ShowNotification(!_tokenShopModule.IsSeenAfterRefresh());
            // Only free cards on the visible tab play particles, and every other card hides them,
            // so a tab switch stops the previous tab's effects.
            foreach (Transform itemTransform in _lootboxContainer.transform)
            {
                var item = itemTransform.GetComponent<LootboxShopItem>();
                if (_currentTab == 1 && gaveFreeSoftChestsToday && item.IsFree)
                {
                    item.ShowParticles();
                }
                else
                {
                    item.HideParticles();
                }
            }
            foreach (Transform itemTransform in _softMoneyContainer.transform)
            {
                var item = itemTransform.GetComponent<SoftMoneyShopItem>();
                if (_currentTab == 2 && gaveFreeSoftMoneyToday && item.IsFree)
                {
                    item.ShowParticles();
                } 
                else
                {
                    item.HideParticles();
                }
            }
            foreach (Transform itemTransform in _hardMoneyContainer.transform)
            {
                var item = itemTransform.GetComponent<MoneyShopItem>();
                if (_currentTab == 3 && gaveFreeHardMoneyToday && item.IsFree)
                {
                    item.ShowParticles();
                }
                else
                {
                    item.HideParticles();
                }
            }
        }

        private void Update()
        {
            var isPurchaserInitialized = _purchaser.IsInitialized();
            // Runs the whole build on exactly one frame, because _isInitialized becomes true at
            // the end.
            if (!_isInitialized && _purchaser.IsInitialized())
            {
                _blocker.SetActiveFast(false);
                // Cards made under a hidden tab would not wake; ShowTab below hides the others again.
                tabs.ForEach(tab => tab.SetActive(true));
                            Debug.Log("Hide blocker");
                            // Creates three token-shop slots with slotId 0 to 2.
                            for(var i = 0; i < 3;i++)
                            {
                                var tokenShopItem = Instantiate(_tokenShopItemPrefab, _tokenShopContainer, false);
                                tokenShopItem.slotId = i;
                                tokenShopItem.gameObject.SetActive(true);
                                _tokenShopItems.Add(tokenShopItem);
                            }
                            Debug.Log("Tokens");
                            for (var i = 0; i < _definitions.PremiumPackDefs.Count; i++)
                            {
                                // Pack ids containing "test" are skipped, but i still counts them,
                                // so the best-offer badge follows the second def in the list.
                                if (_definitions.PremiumPackDefs[i].Id.Contains("test")) continue;
                                var item = Instantiate(_premiumItemPrefab, _premiumContainer, false);
                                item.gameObject.SetActive(true);
                                item.Def = _definitions.PremiumPackDefs[i];
                                if(i == 1) item.SetAsBestOffer();
                            }
                            Debug.Log("SoftMoney");
                            for (var i = 0; i < _definitions.SoftMoneyShopItemDefs.Count; i++)
                            {
                                // Free soft-money defs are skipped, while the badges use the raw
                                // indexes 4 and 2 in the unfiltered list.
                                if(_definitions.SoftMoneyShopItemDefs[i].IsFree) continue;
                                var item = Instantiate(_softMoneyItemPrefab, _softMoneyContainer, false);
                                item.gameObject.SetActive(true);
                                item.Def = _definitions.SoftMoneyShopItemDefs[i];
                                if(i == 4) item.SetAsBestOffer();
                                if(i == 2) item.SetAsPopular();
                            }
                            Debug.Log("HardMoney");
                            // Hard-money defs are sorted by ascending Amount before the cards are
                            // created.
                            var chestDefs = _definitions.BankCardsDefs.Where(d => d.MoneyType == MoneyType.HardMoney)
                                .OrderBy(def => def.Amount).ToList();
                            // Experiment group 1 also sees the AB-tested packs; other groups see
                            // only the untested ones.
                            var isExperimentGroup = _playerIdentity.ExperimentGroup == 1;
                            var normalItemsCount = isExperimentGroup ? chestDefs.Count : chestDefs.Count(d => !d.IsABTested);
                            
                            // Outside the experiment, scrolling is disabled and the container
                            // copies the soft-money container's pivot, anchors and size, so the
                            // hard-money cards lay out like the soft-money row.
                            if (!isExperimentGroup)
                            {
                                _hardMoneySizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                                _hardMoneyScrollRect.enabled = false;
                                _hardMoneyContainer.pivot = _softMoneyContainer.pivot;
                                _hardMoneyContainer.anchorMax = _softMoneyContainer.anchorMax;
                                _hardMoneyContainer.anchorMin = _softMoneyContainer.anchorMin;
                                _hardMoneyContainer.sizeDelta = new Vector2(_softMoneyContainer.rect.width, _softMoneyContainer.rect.height);
                                _hardMoneyLauoutGroup.childControlWidth = true;
                                _hardMoneyLauoutGroup.childForceExpandHeight = true;
                                _hardMoneyLauoutGroup.childForceExpandWidth = true;
                                _hardMoneyContainer.anchoredPosition = Vector3.zero;
                            }
                            
                            for (var i = 0; i < chestDefs.Count; i++)
                            {
                                if (chestDefs[i].MoneyType != MoneyType.HardMoney) continue;
                                if (!isExperimentGroup && chestDefs[i].IsABTested) continue;
                                var item = Instantiate(_hardMoneyItemPrefab, _hardMoneyContainer, false);
                                item.gameObject.SetActive(true);
                                item.Def = chestDefs[i];
                                if(chestDefs[i].IsMostPopular) item.SetAsPopular();
                                // The best-offer badge appears only when the def's AB flag matches
                                // the group: group 1 badges only AB-tested best offers, and other
                                // groups badge only untested ones.
                                if(isExperimentGroup == chestDefs[i].IsABTested && chestDefs[i].IsBestOffer) item.SetAsBestOffer();
                            }
                            Debug.Log("Premium chests");
                            for (var i = 0; i < premiumChests.Length; i++)
                            {
                                var isFree = i == 0;
                                // Index 0 uses the free-chest prefab; the rest use the paid one.
                                var item = Instantiate(!isFree ? _lootboxItemPrefab : _freeLootboxItemPrefab, _lootboxContainer, false);
                                item.gameObject.SetActive(true);
                                item.Def = _definitions.ChestDefs.First(d => d.Tag == premiumChests[i]);
                                // The card receives its position in premiumChests.
                                item.UpdatePrice(i);
                            }
                            // The saved tab is shown before the flag is set; UpdateFreeStuff
                            // follows after the flag, because it would return early otherwise.
                            ShowTab(_currentTab);
                            _isInitialized = true;
                            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Chest);
            }

            if (_purchaser != null && _purchaser.IsInitialized())
            {
                // Recoloured every frame, so buying or losing a subscription updates the title
                // without a rebuild.
                _shopTitle.color = !_purchaser.IsAnySubscriptionActive() ? _noPremColor : Color.white;
            }
            
            
            // timer - token shop
            StringCache.builder.Length = 0;
            // Rebuilds the "next deal" countdown each frame in the shared builder.
            StringCache.builder.Append(_localizationData.Get("next_deal_timer"));
            StringCache.ConcatTime(_tokenShopModule.RemainingTime(_sharedTime.Now), _localizationData);
            _tokenShopTimer.SetText(StringCache.builder);

            // Checked every frame, so deals refresh as soon as the timer allows, even while the
            // screen stays open.
            if (_tokenShopModule.CanRefresh(_sharedTime.Now))
            {
                SharedLogicCommand.TokenShopModule.RefreshShop();
            }
        }

        private void OnDisable()
        {
            _moneyModule.OnOutOfMoney.Unsubscribe(OnOutOfMoney);
            _freeStuffModule.OnAdsStuffClaimed.Unsubscribe(UpdateFreeStuff);
        }

        /// <summary>
        /// Only moneyType is used, to pick the out-of-money dialog.
        /// </summary>
        private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
        {
            _dialogUtils.ShowOutOfMoneyDialog(moneyType);
        }

        private void RetryItemPurchase(string itemId)
        {
            // Buys again through the first token card whose itemId matches; no match does nothing.
            for (var i = 0; i < _tokenShopItems.Count; i++)
            {
                if (_tokenShopItems[i].itemId == itemId)
                {
                    _tokenShopItems[i].Buy();
                    break;
                }
            }
        }

        public void ShowTokenShopScreen()
        {
            ShowTab(tabs[0]);
            // _currentTab must be set before UpdateFreeStuff, which reads it to choose where
            // particles play; each Show*Screen method keeps this order.
            _currentTab = 0;
            // Marks the refreshed deals as seen, which clears the notification on button 0.
            SharedLogicCommand.TokenShopModule.SetSeen();
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Hard);
            // Reports whether career step_8 is unlocked, together with the total session count, to
            // the daily-deals visit statistic.
            bool aBDailyDealsNew = _questModule.IsCareerStepUnlocked("step_8");
            GameStatistics.OnDailyDealsVisited(aBDailyDealsNew, _gameStatisticsModule.GetTotalSessions());
        }

        public void ShowChestsScreen()
        {
            ShowTab(tabs[1]);
            _currentTab = 1;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Chest);
        }

        public void ShowSoftScreen()
        {
            ShowTab(tabs[2]);
            _currentTab = 2;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Soft);
        }

        public void ShowCrystalsScreen()
        {
            ShowTab(tabs[3]);
            _currentTab = 3;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Hard);
        }

        public void ShowPremiumScreen()
        {
            ShowTab(tabs[4]);
            _currentTab = 4;
            UpdateFreeStuff(FreeStuffModule.CooldownTypes.Hard);
        }

        private void OnDestroy()
        {
            _freeStuffModule.OnAdsStuffClaimed.Unsubscribe(UpdateFreeStuff);
        }
        public static string CameFrom = String.Empty;
    }
}
