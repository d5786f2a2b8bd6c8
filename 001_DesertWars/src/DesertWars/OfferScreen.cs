/*
 * Lists the offers of one offer type as a column of pooled buttons, shows the selected offer's
 * rewards, name, discount and price, and buys or claims it. ShowOffers fetches the current list
 * from the offers module, can move a chosen item to the top, refreshes the button pool and opens
 * the first page. RefreshPage re-runs ShowOffers with the stored type whenever the module reports
 * a changed list. ShowOfferPage records the shown OfferDef that BuyOffer later acts on, so a page
 * must be shown before buying. Every frame, Update refreshes each visible button's countdown and
 * sends a close command for any offer whose time has run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DesertWars;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using DraviBex.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
    public class OfferScreen : MonoBehaviour {
        [Dependency] private readonly DesertWarsOffersModule _offersModule;
        [Dependency] private readonly Definitions _defs;
        [Dependency] private readonly LocalizationData _loc;
        [Dependency] private readonly SharedTime _sharedTime;
        [Dependency] private readonly SpritesDatabase _spritesDatabase;
        [Dependency] private readonly DesertWarsPurchaser _purchaser;
        [Dependency] private readonly Gui _gui;
        [Dependency] private readonly DefinitionsContainer _definitionsContainer;
        [Dependency] private readonly CarsModule _carsModule;
        [Dependency] private readonly WeaponsModule _weaponsModule;
        [Dependency] private readonly ChestAnimator _chestAnimator;
        [Dependency] private readonly DesertWarsChestModule _chestModule;
        [Dependency] private readonly UpdateProvider _updateProvider;

        [Header("Pages setup")]
        [SerializeField] private CanvasGroup _window;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _discount;
        [SerializeField] private TextMeshProUGUI _price;
        [SerializeField] private Scrollbar _scrollBar;
        [SerializeField] private ScrollRect _scrollView;
        [SerializeField] private Button _buyButton;

        [Header("Prefabs")]
        [SerializeField] private OfferItem _regularItem;
        [SerializeField] private OfferItem _eliteItem;
        [SerializeField] private OfferItem _christmasItem;
        [SerializeField] private GameObject _blocker;
        [SerializeField] private ChestRewardItem _rewardItemPrefab;
        [SerializeField] private Transform _giftCard;

        /// <summary>
        /// With more offers than this, vertical scrolling is turned on; with 4 or fewer the list
        /// stays fixed.
        /// </summary>
        private const int MaxItemsInScrollView = 4;

        /// <summary>
        /// _rewards is refilled for each shown page; _rewardItems and _offerItems are pools that
        /// only grow, and surplus entries are hidden rather than destroyed.
        /// </summary>
        private readonly List<ChestsRewardDef> _rewards = new List<ChestsRewardDef>(5);
        private readonly List<ChestRewardItem> _rewardItems = new List<ChestRewardItem>();
        private readonly List<OfferItem> _offerItems = new List<OfferItem>();

        /// <summary>
        /// Capacity and maximum capacity are both 64, so the timer text appended in Update must fit
        /// in 64 characters or Append throws.
        /// </summary>
        private readonly StringBuilder _stringBuilder = new StringBuilder(64, 64);

        private OfferDef _offerDef;
        private OfferType _offerType;
        private TimeSpan _timeLeft;
        private Coroutine _unlockCoroutine;

        private void Awake()
        {
            // Injects the [Dependency] fields, which OnEnable and every later method use, so this
            // has to run first.
            ContainerHolder.Container.BuildUp(this);
        }

        private void OnEnable()
        {
            _loc.OnChangeLocale += UpdateLocalizationTexts;
            _offersModule.OfferListChanged.Subscribe(RefreshPage);
            // The coroutine runs on the update provider rather than on this component, so
            // OnDisable stops it explicitly.
            _unlockCoroutine = _updateProvider.StartCoroutine(WaitPurchaserAndUnlockWindow());
        }

        private void OnDisable()
        {
            _loc.OnChangeLocale -= UpdateLocalizationTexts;
            _offersModule.OfferListChanged.Unsubscribe(RefreshPage);
            if (_updateProvider != null && _unlockCoroutine != null)
            {
                _updateProvider.StopCoroutine(_unlockCoroutine);
                _unlockCoroutine = null;
            }
        }

        public void ShowOffers(OfferType offerType, string selectedItem = null)
        {
            _offerType = offerType;
            var availableOffers = _offersModule.GetCurrentOffersList(_offerType);

            // With no offers of this type, the window closes instead of showing an empty page.
            if (availableOffers.Count > 0)
            {
                if (!string.IsNullOrEmpty(selectedItem))
                {
                    MoveSelectedOnTop(availableOffers, selectedItem);
                }

                RefreshButtons(availableOffers);
                // After RefreshButtons, the first pooled item holds availableOffers[0], which is
                // the selected item when a match was found.
                ShowOfferPage(_offerItems.First());
            }
            else
            {
                CloseWindow();
            }
        }

        private void RefreshPage()
        {
            ShowOffers(_offerType);
        }

        /// <summary>
        /// Swaps the first offer whose ItemId matches into index 0 of the list passed in, editing
        /// that list in place, and the displaced offer takes the matched slot. For example, [A, B,
        /// C] with C selected becomes [C, B, A]. With no match the order is unchanged.
        /// </summary>
        private void MoveSelectedOnTop(List<OfferDef> availableOffers, string selectedItem)
        {
            if (availableOffers.Count > 1)
            {
                for (int i = 0; i < availableOffers.Count; i++)
                {
                    var offerDef = availableOffers[i];
                    if (offerDef.ItemId == selectedItem)
                    {
                        if (i > 0)
                        {
                            var tmp = availableOffers[0];
                            availableOffers[0] = availableOffers[i];
                            availableOffers[i] = tmp;
                        }
                        break;
                    }
                }
            }
        }

        private void RefreshButtons(List<OfferDef> availableOffers)
        {
            for (int i = 0; i < availableOffers.Count; i++)
            {
                var offerDef = availableOffers[i];
                
                // A new button is cloned only when the pool holds exactly i items, so the pool
                // grows by appending as the list gets longer. Its click handler captures that item
                // and opens its page.
                if (_offerItems.Count == i)
                {
                    var newItem = SpawnOfferItemOfType(offerDef.OfferType);
                    newItem.Button.OnClickEvent = () => {
                        ShowOfferPage(newItem);
                    };
                    _offerItems.Add(newItem);
                }

                var offerItem = _offerItems[i];
                offerItem.gameObject.SetActiveFast(true);
                offerItem.ApplyDefinition(offerDef, _spritesDatabase.GetSprite(offerDef.ButtonIcon));
                SetOfferLocalizedName(offerItem.Title, offerDef);
            }

            // Buttons beyond the current list are hidden for reuse: with 5 pooled and 3 offers
            // left, items 3 and 4 are hidden.
            for (int i = availableOffers.Count; i < _offerItems.Count; i++)
            {
                _offerItems[i].gameObject.SetActiveFast(false);
            }

            _scrollBar.value = 1.0f;
            var anyOverflow = availableOffers.Count > MaxItemsInScrollView;
            _scrollView.vertical = anyOverflow;
        }
        
        /// <summary>
        /// Covers the window with the blocker and disables the buy button until the purchaser
        /// reports it is initialized; WaitWhile checks this once per frame.
        /// </summary>
        private IEnumerator WaitPurchaserAndUnlockWindow()
        {
            _blocker.SetActiveFast(true);
            _buyButton.enabled = false;
            yield return new WaitWhile(() => !_purchaser.IsInitialized());
            _blocker.SetActiveFast(false);
            _buyButton.enabled = true;
        }

        /// <summary>
        /// Re-reads each name from the button's own stored Definition, so titles follow a locale
        /// change without refetching the offers.
        /// </summary>
        private void UpdateLocalizationTexts()
        {
            _offerItems.ForEach(x => SetOfferLocalizedName(x.Title, x.Definition));
        }

        private OfferItem SpawnOfferItemOfType(OfferType type)
        {
            OfferItem prefab;
            prefab = _regularItem;

            return prefab.Clone();
        }

        /// <summary>
        /// Sets only the chosen button to Active, then fills the page from its Definition. The
        /// rewards are fetched into the shared _rewards list and handed to the reward pool.
        /// </summary>
        private void ShowOfferPage(OfferItem selectedItem)
        {
            _offerItems.ForEach(x => x.Button.State = ButtonState.Normal);
            selectedItem.Button.State = ButtonState.Active;

            _offerDef = selectedItem.Definition;
            _offersModule.GetRewards(_offerDef,_rewards);
            SetupRewardItems(_rewards);
            SetOfferLocalizedName(_name, _offerDef);

            StringCache.builder.Length = 0;
            // A discount of 30 becomes <size=28>30%</size> and is inserted into the localized
            // VarSale format.
            _discount.SetText(StringCache.builder.ConcatFormat(_loc.Get("VarSale"), string.Format("<size=28>{0}%</size>", _offerDef.Discount)));
            
            if (!_offerDef.IsFree)
            {
                // The price string is split on spaces, and only a split into exactly two parts is
                // shown. For example, 4.99 USD gives a coloured 4.99 followed by USD; one or three
                // parts leave the price blank.
                string[] priceSplit = _purchaser.GetPriceString(_offerDef.BankId, 1).Split(' ');
                if (priceSplit.Length == 2)
                {
                    _price.SetConcatFormat("<color=#74E3E8FF>{0}</color> {1}", priceSplit[0], priceSplit[1]);
                }
                else
                {
                    _price.SetText(string.Empty);
                }
            }
            else
            {
                // Free offers show the localized Claim label in place of a price.
                _price.SetText(_loc.Get("Claim"));
            }
        }

        /// <summary>
        /// Grows the pool to at least defs.Count items: with 3 existing items and 5 defs, the first
        /// loop instantiates 2 siblings of the prefab. All items are then hidden, and only the
        /// first defs.Count are shown and filled, so a shorter list leaves the tail hidden.
        /// </summary>
        private void SetupRewardItems(List<ChestsRewardDef> defs)
        {
            for (int i = _rewardItems.Count, j = 0; j < defs.Count - i; j++)
            {
                var rewardItem = Instantiate(_rewardItemPrefab, _rewardItemPrefab.transform.parent, false);
                _rewardItems.Add(rewardItem);
            }

            for (int i = 0; i < _rewardItems.Count; i++)
            {
                _rewardItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < defs.Count; i++)
            {
                _rewardItems[i].gameObject.SetActive(true);
                _rewardItems[i].UpdateReward(defs[i], false);
            }
        }

        /// <summary>
        /// For single-car and single-weapon offers, the item's def is found by ItemId and its
        /// localized name is inserted into the localized offer-name format. When no def matches,
        /// itemName stays empty but is still formatted in. Other offer types show the localized
        /// offer name alone.
        /// </summary>
        private void SetOfferLocalizedName(TextMeshProUGUI name, OfferDef offerDef)
        {
            StringCache.builder.Length = 0;
            string itemName = string.Empty;
            switch (offerDef.OfferType)
            {
                case OfferType.OneCar:
                    var carDef = _defs.CarDefs.FirstOrDefault(x => x.Id == offerDef.ItemId);
                    if (carDef != null)
                    {
                        itemName = carDef.Name;
                    }
                        name.SetText(StringCache.builder.ConcatFormat(_loc.Get(offerDef.Name), _loc.Get(itemName)));
                    break;
                case OfferType.OneWeapon:
                    var weaponDef = _defs.WeaponDefs.FirstOrDefault(x => x.Id == offerDef.ItemId);
                    if (weaponDef != null)
                    {
                        itemName = weaponDef.Name;
                    }
                        name.SetText(StringCache.builder.ConcatFormat(_loc.Get(offerDef.Name), _loc.Get(itemName)));
                    break;
                default:
                    name.text = _loc.Get(offerDef.Name);
                    break;
            }
        }

        private void Update()
        {
            // Checks every active button every frame; the remaining time comes from the module's
            // offer state, not from the definition.
            foreach (var offerItem in _offerItems)
            {
                if (offerItem.gameObject.activeSelf)
                {
                    var offerState = _offersModule.GetOfferById(offerItem.Definition.Id);
                    _timeLeft = _offersModule.RemainTime(offerState, _sharedTime.Now);
                    // Zero or negative time counts as expired, and a close command is sent on each
                    // frame while the button stays active.
                    if (_timeLeft.Ticks > 0)
                    {
                        _stringBuilder.Length = 0;
                        _stringBuilder.Append(StringCache.FormatTime(_timeLeft, _loc));
                        offerItem.UpdateTimer(_stringBuilder);
                    }
                    else
                    {
                        SharedLogicCommand.DesertWarsOffersModule.CloseExpiredOffer(offerItem.Definition.Id);
                    }
                }
            }
        }

        public void BuyOffer()
        {
            // Uses the offer last shown by ShowOfferPage and throws if the module no longer
            // reports it as available.
            var offerId = _offerDef.Id;
            if (!_offersModule.IsOfferAvailable(offerId))
            {
                throw new Exception("Something went wrong: Have tried to buy not available offer");
            }

            // Paid offers go through the purchaser with both the bank product and the offer id;
            // free offers are claimed by a shared-logic command.
            if (!_offerDef.IsFree)
            {
                _purchaser.BuyProductID(_offerDef.BankId, _offerDef.Id);
            }
            else
            {
                SharedLogicCommand.DesertWarsOffersModule.ClaimFreeOffer(offerId);
            }
        }

        public void CloseWindow()
        {
            _gui.Hide(gameObject, false);
        }
    }
}
