/*
 * Renders one car or weapon tile in a selection list and passes its button presses on to the list.
 * A Setup overload reads the token balance, next upgrade price, unlock state, squad or installed
 * state and any running upgrade from the injected modules. It then drives the icon, rarity tint,
 * token counter, progress slider, markers and action buttons. Update keeps the countdown of a
 * running upgrade current each frame, and the On* callbacks hand the tile back to its owner. Awake
 * must run before Setup so the module fields are filled.
 */
using System;
using System.Globalization;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
public class ItemView : MonoBehaviour
{
    /// <summary>
    /// Filled by BuildUp in Awake; both Setup overloads resolve _localizationData again if it is
    /// still null.
    /// </summary>
    [Dependency] private LocalizationData _localizationData;
    [Dependency] private LockerModule _lockerModule;
    [Dependency] private MoneyModule _moneyModule;
    [Dependency] private WeaponsModule _weaponsModule;
    [Dependency] private CarsModule _carsModule;
    [Dependency] protected UpgradesModule _upgradesModule;
    [Dependency] private SpritesDatabase _spritesDatabase;
    [Dependency] private DefinitionsContainer _definitions;
    [Dependency] private Rarity _rarity;
    [Dependency] private Gui _gui;
    [Dependency] private SharedTime _sharedTime;
    [SerializeField] private TextMeshProUGUI _upgradeLevel;
    [SerializeField] private Image _selected;
    [SerializeField] private Image _equipped;
    [SerializeField] private Image _equippedMark;
    [SerializeField] private TextMeshProUGUI _equippedText;
    [SerializeField] private Image _icon;
    [SerializeField] private Material _lockedMaterial;
    [SerializeField] private Image[] _rarityImages;
    [SerializeField] private Button _button;

    [Header("States")]
    [SerializeField] private GameObject _lockedState;
    [SerializeField] private GameObject _readyToUnlockState;
    [SerializeField] private Spinner _upgradeInProgress;
    [SerializeField] private Image _upgradeLevelIcon;
    [SerializeField] private GameObject _upgradeLevelTxt;
    [SerializeField] private GameObject _upgradeGearContainer;
    [SerializeField] private GameObject _highlight;
    [SerializeField] private Color _defaultUpgradeSignColor;
    [SerializeField] private Color _readyUpgradeSignColor;
    [SerializeField] private Sprite _defaultSliderSprite;
    [SerializeField] private Sprite _readySliderSprite;

    [Header("LockByTokens")]
    [SerializeField] private TextMeshProUGUI _partsAmount;
    [SerializeField] private Image _upgradeSliderFill;
    [SerializeField] private GameObject _upgradeReanyAnim;
    [SerializeField] private TextMeshProUGUI _upgradeTime;
    [SerializeField] private CanvasGroup _upgradeSliderCanvasGroup;
    [SerializeField] private UpgradeMarker _upgradeMarker;
    
    [Header("Buttons")]
    [SerializeField] private Button _equipButton;
    [SerializeField] private Button _buyNowButton;

    /// <summary>
    /// Id of the def last passed to Setup; Update compares it with the running upgrade's item to
    /// decide whether this tile shows a countdown.
    /// </summary>
    public string ItemId;
    /// <summary>
    /// Each callback starts as a no-op, so the click methods can invoke it with no subscriber and
    /// no null check.
    /// </summary>
    public Action<ItemView> OnSelect = x => { };    
    public Action<ItemView> OnEquip = x => { };
    public Action<ItemView> OnRemove = x => { };
    public Action<ItemView> OnBuyNow = x => { };

    /// <summary>
    /// Car and weapon next-upgrade defs are cached per Setup; each overload fills only its own
    /// field.
    /// </summary>
    private CarUpgradeDef _carNextUpgrade;
    private float sliderValue;
    private int _tokensCount;
    private bool _canUpgrade;

    private WeaponUpgradeDef _weaponNextUpgrade;

    /// <summary>
    /// Fills the [Dependency] fields, then starts in the locked look with the highlight off until a
    /// Setup call sets the real state.
    /// </summary>
    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        _lockedState.SetActiveFast(true);
        _highlight.SetActive(false);
    }

    public virtual void Setup(CarDef def)
    {
        if (_localizationData == null)
        {
            _localizationData = ContainerHolder.Container.Resolve<LocalizationData>();
        }
        ItemId = def.Id;
        _carNextUpgrade = _carsModule.GetNextOrLastUpgrade(def.Id);
        _tokensCount = _moneyModule.Tokens(def.Id);
        // An upgrade is offered only if tokens cover the next price and the last upgrade is not
        // installed yet; the second test keeps a fully upgraded car from being offered again even
        // when its tokens cover the price.
        _canUpgrade = _tokensCount >= _carNextUpgrade.TokenPrice && !_carsModule.IsLastUpgradeInstalled(def.Id);

        var itemViewData = DefUtils.GetItemViewData(def);
        if (itemViewData.Sprite != null)
        {
            _icon.sprite = itemViewData.Sprite;
        }

        for (var i = 0; i < _rarityImages.Length; i++)
        {
            _rarityImages[i].color = itemViewData.RarityColor;
        }

        // The ready-to-unlock badge is hidden while this very item is being upgraded; otherwise it
        // follows _canUpgrade.
        if (_upgradesModule.CurrentUpgrade != null && _upgradesModule.CurrentUpgrade.Value.Def.ItemId == ItemId)
        {
            _readyToUnlockState.SetActive(false);
        }
        else
        {
            _readyToUnlockState.SetActive(_canUpgrade);
        }

        // Fraction of the next price already collected, clamped to 0..1: 30 tokens against a price
        // of 50 gives 0.6, and 80 against 50 gives 1.
        sliderValue = Mathf.Clamp01((float) _tokensCount / _carNextUpgrade.TokenPrice);

        // StringCache.builder is shared, so its length is reset before each new text is built in
        // it.
        StringCache.builder.Length = 0;

        if (_canUpgrade)
        {
            // The rich-text color tag tints the token count when the upgrade is affordable, so 60
            // tokens against 50 shows as a tinted 60/50; otherwise it shows a plain 30/50.
            StringCache.builder.ConcatFormat("<color=#48D2F9FF>{0}</color>/{1}", _tokensCount, _carNextUpgrade.TokenPrice);
        }
        else
        {
            StringCache.builder.ConcatFormat("{0}/{1}", _tokensCount, _carNextUpgrade.TokenPrice);
        }

        _partsAmount.SetText(StringCache.builder);
        _upgradeSliderFill.fillAmount = sliderValue;
        _upgradeSliderCanvasGroup.SetActive(true);
        _upgradeGearContainer.SetActive(true);
        // Unlocked cars get the normal icon material and a ready or default slider look; locked
        // ones start from the default look.
        if (_carsModule.IsCarUnlocked(ItemId))
        {
            Unlock();
            _upgradeSliderFill.sprite = !_canUpgrade ? _defaultSliderSprite : _readySliderSprite;
            _upgradeSliderFill.color = !_canUpgrade ? _defaultUpgradeSignColor : _readyUpgradeSignColor;
        }
        else
        {
            Lock();
            _upgradeSliderFill.sprite = _defaultSliderSprite;
            _upgradeSliderFill.color = _defaultUpgradeSignColor;
        }
        var isReadyToUnlock = _carsModule.IsReadyToUnlock(ItemId);
        _upgradeMarker.ShowMarker(isReadyToUnlock, _canUpgrade);


        // This assignment sets the final slider color. It turns ready when the car is ready to
        // unlock or can be upgraded, overriding the colors set just above.
        _upgradeSliderFill.color = !isReadyToUnlock && !_canUpgrade
            ? _defaultUpgradeSignColor
            : _readyUpgradeSignColor;

        Level = itemViewData.Level;

        // The squad frame shows for any car in the squad; the mark shows only for the car in the
        // slot indexed by MainMenuCameraController.slotId.
        SetEquipped(_carsModule.IsCarInSquad(ItemId), ItemId == _carsModule.SquadSlots[MainMenuCameraController.slotId]);

        _equippedText.text = "IN SQUAD";

        if (_upgradesModule.CurrentUpgrade != null)
        {
            SetUpgradeInProgress(_upgradesModule.CurrentUpgrade.Value.Def.ItemId == ItemId);
        }
        else
        {
            SetUpgradeInProgress(false);
        }
        
        // Clears the countdown text; Update refills it each frame while this item's upgrade runs.
        StringCache.builder.Length = 0;
        StringCache.builder.Append(String.Empty);
        _upgradeTime.SetText(StringCache.builder);
        // Both action buttons are hidden through their parent objects first, then at most one is
        // shown again below.
        _equipButton.transform.parent.gameObject.SetActive(false);
        _buyNowButton.transform.parent.gameObject.SetActive(false);
        if (_carsModule.IsCarUnlocked(ItemId))
        {
            var installedCarId = _carsModule.SquadSlots[MainMenuCameraController.slotId];
            var installed = installedCarId == ItemId;
            // True when the current slot is empty while this car already sits in the squad;
            // equipping is not offered then.
            var selectedButEmptyslot = string.IsNullOrEmpty(installedCarId) && _carsModule.IsCarInSquad(ItemId);
            // Reads Selected, so the caller must set it before Setup for the equip button to
            // appear.
            _equipButton.transform.parent.gameObject.SetActive(Selected && !installed && !selectedButEmptyslot);
        }
        else
        {
            // A locked car that is ready to unlock gets no buy-now button; otherwise the button
            // appears only when the tile is selected and the def allows purchase.
            if (!_carsModule.IsReadyToUnlock(ItemId))
            {
                _buyNowButton.transform.parent.gameObject.SetActive(Selected && def.CanBeBought);
            }
        }
    }

    /// <summary>
    /// Attaches Tutorial components to this tile's buttons for the two item ids the tutorial steps
    /// refer to; other ids get none. ItemId must already be set by Setup.
    /// </summary>
    public void AddTutorialStepsToButtons()
    {
        if (ItemId == "Golf")
        {
            var tutorialModelButton = _button.gameObject.AddComponent<Tutorial>();
            tutorialModelButton.Setup(TutorialStep.SelectModelLightTank, Tutorial.ArrowSide.Top, gameObject);
            tutorialModelButton.OnCompleteAction = () =>
            {
            };
            
            var equipButtonTutorial = _equipButton.gameObject.AddComponent<Tutorial>();
            equipButtonTutorial.Setup(TutorialStep.EquipLightTank, Tutorial.ArrowSide.Top, null);
        }

        if (ItemId == "Vulcan")
        {
            var tutorialModelButton = _button.gameObject.AddComponent<Tutorial>();
            tutorialModelButton.Setup(TutorialStep.SelectModelHeavyTank, Tutorial.ArrowSide.Top, gameObject);
        }
    }

    /// <summary>
    /// Weapon counterpart of the car Setup, with the same token, slider and lock logic but no squad
    /// state. The equipped text names the car the weapon is installed on, or a default-weapon text.
    /// </summary>
    public virtual void Setup(WeaponDef def)
    {
        ItemId = def.Id;
        if (_localizationData == null)
        {
            _localizationData = ContainerHolder.Container.Resolve<LocalizationData>();
        }
        var itemViewData = DefUtils.GetItemViewData(def);
        if (itemViewData.Sprite != null)
        {
            _icon.sprite = itemViewData.Sprite;
        }
        for (var i = 0; i < _rarityImages.Length; i++)
        {
            _rarityImages[i].color = itemViewData.RarityColor;
        }

        _weaponNextUpgrade = _weaponsModule.GetNextOrLastUpgrade(def.Id);

        var tokens = _moneyModule.Tokens(def.Id);
        
        var canUpgrade = tokens >= _weaponNextUpgrade.TokenPrice && !_weaponsModule.IsLastUpgradeInstalled(def.Id);
       
        _readyToUnlockState.SetActive(canUpgrade);
        
        if (_upgradesModule.CurrentUpgrade != null && _upgradesModule.CurrentUpgrade.Value.Def.ItemId == ItemId)
        {
            _readyToUnlockState.SetActive(false);
        }
        else
        {
            _readyToUnlockState.SetActive(canUpgrade);
        }

        sliderValue = Mathf.Clamp01((float) tokens / _weaponNextUpgrade.TokenPrice);

        StringCache.builder.Length = 0;

        if (canUpgrade)
        {
            StringCache.builder.ConcatFormat("<color=#48D2F9FF>{0}</color>/{1}", tokens,
                _weaponNextUpgrade.TokenPrice);
        }
        else
        {
            StringCache.builder.ConcatFormat("{0}/{1}", tokens, _weaponNextUpgrade.TokenPrice);
        }

        _partsAmount.SetText(StringCache.builder);
        _upgradeSliderFill.fillAmount = sliderValue;

        _equipButton.transform.parent.gameObject.SetActive(false);
        _buyNowButton.transform.parent.gameObject.SetActive(false);

        // Default weapons have their slider and gear hidden; other weapons show both.
        _upgradeSliderCanvasGroup.SetActive(!def.IsDefault);
        _upgradeGearContainer.SetActive(!def.IsDefault);
        if (_weaponsModule.IsWeaponUnlocked(ItemId))
        {
            Unlock();
            _upgradeSliderFill.sprite = !canUpgrade ? _defaultSliderSprite : _readySliderSprite;
            _upgradeSliderFill.color = !canUpgrade ? _defaultUpgradeSignColor : _readyUpgradeSignColor;
        }
        else
        {
            Lock();
            _upgradeSliderFill.sprite = _defaultSliderSprite;
            _upgradeSliderFill.color = _defaultUpgradeSignColor;
        }
        var isReadyToUnlock = _weaponsModule.IsReadyToUnlock(ItemId);
        _upgradeMarker.ShowMarker(isReadyToUnlock, canUpgrade);
        _upgradeSliderFill.color = !isReadyToUnlock && !canUpgrade
            ? _defaultUpgradeSignColor
            : _readyUpgradeSignColor;

        Level = itemViewData.Level;

        // The mark shows when this weapon is the main weapon of the active car.
        _equippedMark.enabled = ItemId == _carsModule.GetMainWeaponIdbyCarId(_carsModule.ActiveCarId);

        if (def.IsDefault)
        {
            _equippedText.text = _localizationData.Get("default_weapon_installed");
        }
        else
        {
            // A localized format string filled with the localized name of the car that carries
            // this weapon.
            _equippedText.SetConcatFormat(_localizationData.Get("weapon_installed_on"), _localizationData.Get(_carsModule.GetCarByInstalledWeaponId(ItemId)));
        }

        if (_upgradesModule.CurrentUpgrade != null)
        {
            SetUpgradeInProgress(_upgradesModule.CurrentUpgrade.Value.Def.ItemId == ItemId);
        }
        else
        {
            SetUpgradeInProgress(false);
        }

        StringCache.builder.Length = 0;
        StringCache.builder.Append(String.Empty);
        _upgradeTime.SetText(StringCache.builder);
    }

    /// <summary>
    /// Each frame while this item's upgrade runs, shows the remaining time and hides the slider.
    /// Once the time reaches zero or below, the text is cleared and the slider comes back. Tiles
    /// for other items, or tiles with no upgrade running, are left untouched.
    /// </summary>
    private void Update()
    {
        if (_upgradesModule.CurrentUpgrade != null)
        {
            if (_upgradesModule.CurrentUpgrade.Value.Def.ItemId == ItemId)
            {
                 var remainsTime = _upgradesModule.RemainUpgradeTime(_sharedTime.Now);
                 StringCache.builder.Length = 0;
                 if (remainsTime.TotalSeconds <= 0)
                 {
                     StringCache.builder.Append(String.Empty);
                     _upgradeTime.SetText(StringCache.builder);
                     _upgradeSliderCanvasGroup.SetActive(true);
                 }
                 else
                 {
                     StringCache.builder.Length = 0;
                     _upgradeTime.SetText(StringCache.FormatTime(remainsTime, _localizationData));
                     _upgradeSliderCanvasGroup.SetActive(false);                     
                 }
            }
        }
    }

    /// <summary>
    /// Unlock and Lock switch the locked overlay, the level text and the icon material together, so
    /// the three always match.
    /// </summary>
    private void Unlock()
    {
        _lockedState.SetActive(false);
        _upgradeLevelTxt.SetActiveFast(true);
        _icon.material = _icon.defaultMaterial;
    }

    private void Lock()
    {
        _lockedState.SetActive(true);
        _upgradeLevelTxt.SetActiveFast(false);
        _icon.material = _lockedMaterial;
    }

    public void SetUpgradeInProgress(bool isInProgress)
    {
        if (isInProgress)
        {
            _upgradeInProgress.Play();
        }
        else
        {
            _upgradeInProgress.Stop();
        }
    }

    public void SetEquipped(bool inSquad, bool onSelected)
    {
        _equipped.SetActive(inSquad);
        _equippedMark.enabled = onSelected;
    }

    /// <summary>
    /// Selection state lives in the enabled flag of the selection image, so it is both shown by and
    /// read from that image.
    /// </summary>
    public bool Selected
    {
        get { return _selected.enabled; }
        set { _selected.enabled = value; }
    }

    private int _levelValue;

    /// <summary>
    /// The setter also writes the level text with invariant culture, so the digits do not change
    /// with the device locale.
    /// </summary>
    public int Level
    {
        get { return _levelValue; }
        set
        {
            _levelValue = value;
            _upgradeLevel.text = value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The button handlers just pass this tile to the matching callback; the list owner decides
    /// what select, equip, buy or remove does.
    /// </summary>
    public void OnClick()
    {
        OnSelect(this);
    }

    public void Equip()
    {
        OnEquip(this);
    }

    public void BuyNow()
    {
        OnBuyNow(this);
    }

    public void Remove()
    {
        OnRemove(this);
    }

    public void HighLight(bool show)
    {
        _highlight.SetActiveFast(show);
    }

    /// <summary>
    /// Clears the highlight so a tile that is enabled again later does not start highlighted.
    /// </summary>
    private void OnDisable()
    {
        _highlight.SetActive(false);
    }
}
}
