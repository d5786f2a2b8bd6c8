/*
 * One slot in the token shop. For its slotId it asks the token shop module which item definition
 * is in the slot. It then shows the amount, the price, the name and rarity text, the icon, the
 * glow, the upgrade level, the token progress toward the next upgrade, and whether the slot is
 * already bought. An item counts as a car when its id is in the car definitions, and as a weapon
 * otherwise. Buy reuses the cached texts in a confirmation dialog, and on acceptance sends the buy
 * command and records statistics.
 */
using DesertWars;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Economy;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using DraviBex.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class TokenShopItem : MonoBehaviour
{
    [Dependency]
    private Definitions _defs;

    [Dependency]
    private Rarity _rarity;

    [Dependency]
    private LocalizationData _loc;

    [Dependency]
    private SpritesDatabase _spritesDatabase;

    [Dependency]
    private CarsModule _carsModule;

    [Dependency]
    private WeaponsModule _weaponsModule;

    [Dependency]
    private MoneyModule _moneyModule;

    [Dependency]
    private TokenShopModule _tokenShopModule;

    [Dependency]
    private Gui _gui;
    
    [Dependency]
    private DialogUtils _dialogUtils;

    [Dependency]
    private GameStatisticsModule _gameStatisticsModule;

    [Dependency]
    private DesertWarsQuestsModule _questModule;

    [SerializeField]
    private TextMeshProUGUI _title;

    [SerializeField]
    private TextMeshProUGUI _rarityType;

    [SerializeField]
    private TextMeshProUGUI _amount;

    [SerializeField]
    private TextMeshProUGUI _price;

    [SerializeField]
    private TextMeshProUGUI _level;

    [SerializeField]
    private TextMeshProUGUI _tokenCount;

    [SerializeField]
    private Image _itemIcon;

    [SerializeField]
    private Image _glow;
    
    [SerializeField]
    private Slider _slider;

    [SerializeField]
    private GameObject _upgradable;

    [SerializeField]
    private GameObject _bought;

    [SerializeField]
    private Button _button;

    /// <summary>
    /// slotId is set from outside and picks which shop slot is shown; itemId is overwritten on
    /// every refresh.
    /// </summary>
    public int slotId;
    public string itemId;

    /// <summary>
    /// Cached by SetDef so that Buy can build its dialog text without looking anything up again.
    /// </summary>
    private string _titleText;
    private string _amountText;
    private string _priceText;

    void Awake()
    {
        UnityDI.ContainerHolder.Container.BuildUp(this);
    }

    void OnEnable()
    {
        _tokenShopModule.OnTokenShopRefreshed.Subscribe(Refresh);
        // Refreshes at once on enable, because refresh events are not received while the object is
        // disabled.
        Refresh();
    }

    void OnDisable()
    {
        _tokenShopModule.OnTokenShopRefreshed.Unsubscribe(Refresh);
    }

    public void Refresh()
    {
        var shopSlot = _tokenShopModule.GetItemInSlot(slotId);
        // Looks up the definition by the slot's ItemDefId, so the displayed item follows whatever
        // the module currently holds for the slot.
        SetDef(_defs.TokenShopItemDefDict[shopSlot.ItemDefId]);
    }

    private void SetDef(TokenShopItemDef itemDef)
    {
        itemId = itemDef.Id;

        StringCache.builder.Length = 0;
        // ToString copies the text out of the shared builder, which is cleared and reused a few
        // lines later.
        _amountText = StringCache.builder.ConcatFormat("x{0}", itemDef.Amount).ToString();
        _amount.SetText(_amountText);

        var priceIcon=itemDef.Currency==MoneyType.Soft?"money_soft":"money_hard";
        StringCache.builder.Length = 0;
        _priceText = StringCache.builder.ConcatFormat("{0} <sprite name={1}>", itemDef.Price, priceIcon).ToString();
        _price.SetText(_priceText);

        var definitionName = string.Empty;
        var descriptionKey = string.Empty;
        string iconName = string.Empty;
        LootboxContentDescription rarity;

        // Only ids found in the car dictionary take the car path; every other id is looked up as a
        // weapon.
        if (_defs.CarDefDict.ContainsKey(itemDef.ItemId))
        {
            var carDef = _defs.CarDefDict[itemDef.ItemId];
            definitionName = carDef.Name;

            rarity = _rarity.GetRarity(carDef.Rarity);
            descriptionKey = rarity.Car;
            iconName = carDef.Icon;

            var nextUpgrade = _carsModule.GetNextOrLastUpgrade(carDef.Id);
            // The level shown is the next-or-last upgrade's Level plus one.
            _level.SetText(StringCache.ToStringFast(nextUpgrade.Level + 1));
            StringCache.builder.Length = 0;
            _tokenCount.SetText(StringCache.builder.ConcatFormat("{0}/{1}", 
                _moneyModule.Tokens(itemDef.ItemId), nextUpgrade.TokenPrice));
            // Example: 30 tokens against a price of 50 gives 0.6, so the item is not upgradable;
            // at 50 tokens the value reaches 1 and the upgradable marker appears.
            _slider.value = _moneyModule.Tokens(itemDef.ItemId)*1f / nextUpgrade.TokenPrice;
            _upgradable.SetActive(_slider.value >= 1);
        }
        else
        {
            var weaponDef = _defs.WeaponDefDict[itemDef.ItemId];
            definitionName = weaponDef.Name;

            rarity = _rarity.GetRarity(weaponDef.Rarity);
            descriptionKey = rarity.Weapon;
            iconName = weaponDef.Icon;
            var nextUpgrade = _weaponsModule.GetNextOrLastUpgrade(itemDef.ItemId);
            _level.SetText(StringCache.ToStringFast(nextUpgrade.Level + 1));
            StringCache.builder.Length = 0;
            _tokenCount.SetText(StringCache.builder.ConcatFormat("{0}/{1}", 
                _moneyModule.Tokens(itemDef.ItemId), nextUpgrade.TokenPrice));
            _slider.value = _moneyModule.Tokens(itemDef.ItemId)*1f / nextUpgrade.TokenPrice;
            _upgradable.SetActive(_slider.value >= 1);
        }

        var iconSprite = _spritesDatabase.GetSprite(iconName);
        _itemIcon.sprite = iconSprite;

        var glowColor = rarity.Color;
        var grayGlowColor = glowColor;
        // Scales all four channels by 0.75 and then resets alpha to 1, so (1, 0.8, 0.4, 1) becomes
        // (0.75, 0.6, 0.3, 1); this darker color is used for the rarity label, and the glow uses
        // the full color at alpha 0.6.
        grayGlowColor = glowColor* 0.75f;
        grayGlowColor.a = 1;

        glowColor.a = 0.6f;
        _glow.color = glowColor;

        StringCache.builder.Length = 0;
        // The color tag stays open here; the dialog text in Buy closes it with </color> after
        // _titleText.
        StringCache.builder.ConcatFormat("<color=#{0}>{1}", ColorUnitls.ColorToHex(rarity.Color), _loc.Get(definitionName));
        _titleText = StringCache.builder.ToString();
        _title.SetText(_titleText);


        StringCache.builder.Length = 0;
        StringCache.builder.ConcatFormat("<color=#{0}>{1}", ColorUnitls.ColorToHex(grayGlowColor), _loc.Get(descriptionKey));
        _rarityType.SetText(StringCache.builder);

        // The slot is read again for its bought flag: a bought slot hides the price, shows the
        // bought marker and disables the button.
        var slot = _tokenShopModule.GetItemInSlot(slotId);
        _price.gameObject.SetActive(!slot.IsBought);
        _bought.gameObject.SetActive(slot.IsBought);
        _button.interactable = !slot.IsBought;
    }

    public void Buy()
    {
        var slot = _tokenShopModule.GetItemInSlot(slotId);
        // Buy does nothing for a slot that is already bought.
        if (!slot.IsBought)
        {
            GameStatistics.OnShopItemClick(itemId, PremiumShopScreen.CameFrom, _gameStatisticsModule.GetTotalSessions());

            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("{0} </color><color=#ffffff><b>({1})</b></color>", _titleText, _amountText);
            _dialogUtils.ConfirmIngamePurchase(StringCache.builder.ToString(), _priceText, () => 
            {
                SharedLogicCommand.TokenShopModule.BuyCardInSlot(slotId);
                // Whether career step "step_8" is unlocked is checked after the buy command has
                // been sent, and is then passed to the purchase statistics.
                var isDailyDealsAvailable = _questModule.IsCareerStepUnlocked("step_8");
                GameStatistics.OnDailyDealPurchased(itemId, isDailyDealsAvailable, _gameStatisticsModule.GetTotalSessions());
            });
        }
    }
}
