/*
 * Shows a single offer as a popup with its rewards, discount, price and countdown, and starts the
 * purchase of its bank product. SetOffer fills every field once. Update keeps the timer current
 * and resizes the background to fit the reward grid. The popup closes itself from the close button
 * or when the premium shop module reports a purchase.
 */
using System.Collections.Generic;
using DesertWars;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class PackageOfferPopup : MonoBehaviour
{
    [Dependency] private readonly DesertWarsOffersModule _offersModule;
    [Dependency] private readonly Definitions _defs;
    [Dependency] private readonly LocalizationData _loc;
    [Dependency] private readonly SharedTime _sharedTime;
    [Dependency] private readonly Gui _gui;
    [Dependency] private readonly DesertWarsPurchaser _purchaser;
    [Dependency] private readonly DesertWarsPremiumShopModule _shopModule;
    [SerializeField] private GridLayoutGroup _grid;
    [SerializeField] private ChestRewardItem _rewardItemPrefab;
    [SerializeField] private RectTransform _background;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _timer;
    [SerializeField] private TextMeshProUGUI _price;
    [SerializeField] private TextMeshProUGUI _discount;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Button _closeButton;

    private OfferState _offer;
    private OfferDef _offerDef;

    private List<ChestsRewardDef> _rewards = new List<ChestsRewardDef>();
    private List<ChestRewardItem> _rewardItems = new List<ChestRewardItem>();

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        
        _closeButton.onClick.AddListener(Close);
        _buyButton.onClick.AddListener(BuyOffer);
    }

    private void OnEnable()
    {
        // Close is subscribed only while the popup is enabled, so a purchase made while it is
        // hidden does not trigger it.
        _shopModule.OnPurchase.Subscribe(Close);
    }

    private void OnDisable()
    {
        _shopModule.OnPurchase.Unsubscribe(Close);
    }

    private void Close()
    {
        _gui.Hide(gameObject, false);
    }

    public void SetOffer(OfferState offer)
    {
        // Injects again before reading _defs, so binding does not depend on Awake having run.
        ContainerHolder.Container.BuildUp(this);
        
        _offer = offer;
        _offerDef = _defs.OfferDefDict[offer.OfferId];

        _offersModule.GetRewards(_offerDef, _rewards);

        _name.text = _loc.Get(_offerDef.Name);

        StringCache.builder.Length = 0;
        _discount.SetText(StringCache.builder.ConcatFormat(_loc.Get("VarSale"), 
            string.Format("<size=28>{0}%</size>", _offerDef.Discount)));
        
        StringCache.builder.Length = 0;
        // Same two-part price rule as the offer screen: 4.99 USD colours 4.99, and any other split
        // leaves the price blank.
        string[] priceText = _purchaser.GetPriceString(_offerDef.BankId, 1).Split(' ');
        if (priceText.Length == 2)
        {
            _price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color> {1}", priceText[0], priceText[1]));
        }
        else
        {
            _price.SetText(string.Empty);
        }

        // Grows the reward pool to at least _rewards.Count items and resets each new item's local
        // scale to one. It then hides all items, and shows and fills only the first
        // _rewards.Count.
        for (int i = _rewardItems.Count, j = 0; j < _rewards.Count - i; j++)
        {
            var rewardItem = Instantiate(_rewardItemPrefab, _rewardItemPrefab.transform.parent);
            rewardItem.transform.localScale = Vector3.one;
            _rewardItems.Add(rewardItem);
        }

        for (int i = 0; i < _rewardItems.Count; i++)
        {
            _rewardItems[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _rewards.Count; i++)
        {
            _rewardItems[i].gameObject.SetActive(true);
            _rewardItems[i].UpdateReward(_rewards[i], false);
        }
    }

    private void Update()
    {
        var timeLeft = _offersModule.RemainTime(_offer, _sharedTime.Now);
        // The timer object is visible only while time remains, but its text is still set on every
        // frame.
        _timer.gameObject.SetActiveFast(timeLeft.Ticks > 0);
        _timer.SetText(StringCache.FormatTime(timeLeft, _loc));
        
        Vector2 sizeDelta = _background.sizeDelta;
        // Background width is the grid width plus 150, never under 900: a 700-wide grid gives 850,
        // raised to 900, and a 1000-wide grid gives 1150. The height delta depends on whether the
        // timer row is visible.
        sizeDelta.x = (_grid.transform as RectTransform).sizeDelta.x + 150;
        if (sizeDelta.x < 900)
        {
            sizeDelta.x = 900;
        }
        if (_timer.gameObject.activeSelf)
        {
            sizeDelta.y = -380;
        }
        else
        {
            sizeDelta.y = -445;
        }
        _background.sizeDelta = sizeDelta;
    }

    private void BuyOffer()
    {
        // Only the bank product id is passed here, with no offer id.
        _purchaser.BuyProductID(_offerDef.BankId);
    }
}
