/*
 * Shows one car card in the respawn list: icon, rarity colour, car and weapon names, one-based
 * upgrade levels, and a respawn-now button. Setup must run first. It fills the card from a CarDef
 * and caches the button that UpdatePrice uses. Passing null instead marks the card unavailable,
 * and the pricing and tutorial methods then return early. Clicks report the car id through
 * OnSelect and request a respawn through OnRespawnNow, and the list that owns the card wires both.
 */
using System;
using DesertWars;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class RespawnCarItem : MonoBehaviour
{
    [Dependency] private LocalizationData   _localizationData;
    [Dependency] private SpritesDatabase    _spriteDatabase;
    [Dependency] private Rarity             _rarity;
    [Dependency] private CarsModule         _carsModule;
    [Dependency] private MoneyModule        _moneyModule;
    [Dependency] private Definitions        _definitions;
    [Dependency] private TutorialModule     _tutorialModule;

    [SerializeField] private TextMeshProUGUI _upgradeLevel;
    [SerializeField] private TextMeshProUGUI _weaponUpgrade;
    [SerializeField] private TextMeshProUGUI _carName;
    [SerializeField] private TextMeshProUGUI _weaponName;
    [SerializeField] private Image           _selected;
    [SerializeField] private Image           _unavailable;
    [SerializeField] private Image           _dead;
    [SerializeField] private Image           _icon;
    [SerializeField] private Material        _deadMaterial;
    [SerializeField] private Image[]         _rarityImages;
    [SerializeField] private Button          _respawnNowBtn;
    [SerializeField] private TextMeshProUGUI _respawnPrice;
    [SerializeField] private Sprite          _lastRespawnSprite;
    [SerializeField] private Sprite          _defaultRespawnSprite;
    [SerializeField] private Button          _selectButton;
    [SerializeField] private GameObject      _highlight;

    private Button _respawnNow;

    /// <summary>
    /// Both callbacks start as no-ops so clicks are harmless before an owner subscribes.
    /// </summary>
    public Action<string> OnSelect = x => { };
    public Action         OnRespawnNow = () => { };

    public string        ItemId { get; private set; }

    /// <summary>
    /// The first buyback is free: while the free buyback is unused the price is 0, and afterwards
    /// it is the car definition's RespawnPrice. ItemId must already be set by Setup.
    /// </summary>
    public int BuybackPrice => _tutorialModule.FreeBuyBackUsed
        ? _definitions.CarDefDict[ItemId].RespawnPrice
        : 0;

    public bool          IsSelected { get; private set; }

    private bool _isDead;
    public bool IsDead
    {
        get => _isDead;
        set
        {
            _isDead = value;

            _dead.SetActive(value);
        }
    }
    /// <summary>
    /// Set only by Setup(null) and never cleared here.
    /// </summary>
    public bool IsNotAvailable; //player has no selected car

    /// <summary>
    /// A null def shows the unavailable overlay, hides the respawn button and leaves ItemId unset.
    /// </summary>
    public virtual void Setup(CarDef def)
    {
        if (def == null)
        {
            IsNotAvailable = true;
            _unavailable.SetActive(true);
            _respawnNowBtn.gameObject.SetActive(false);
            return;
        }

        ItemId = def.Id;

        // Falls back to resolving every dependency from the container when the card was never
        // built up; the check on one field assumes all were injected together.
        if (_localizationData == null)
        {
            _localizationData = ContainerHolder.Container.Resolve<LocalizationData>();
            _spriteDatabase = ContainerHolder.Container.Resolve<SpritesDatabase>();
            _rarity = ContainerHolder.Container.Resolve<Rarity>();
            _carsModule = ContainerHolder.Container.Resolve<CarsModule>();
            _moneyModule = ContainerHolder.Container.Resolve<MoneyModule>();
            _definitions = ContainerHolder.Container.Resolve<Definitions>();
            _tutorialModule = ContainerHolder.Container.Resolve<TutorialModule>();
        }

        _icon.sprite = _spriteDatabase.GetSprite(def.Icon);

        for(int i = 0; i < _rarityImages.Length; ++i)
        {
            _rarityImages[i].color = _rarity.GetRarity(def.Rarity).Color;
        }

        // Cars with no upgrade record show their first upgrade; stored levels are zero-based, so
        // level 0 is displayed as 1.
        var upg = _carsModule.GetUpgrade(ItemId) ?? _carsModule.GetFirstUpgrade(ItemId);
        // The builder is shared, so it is cleared before each use and handed straight to SetText.
        StringCache.builder.Length = 0;
        StringCache.builder.Append(upg.Level +1);
        _upgradeLevel.SetText(StringCache.builder);

        StringCache.builder.Length = 0;
        StringCache.builder.Append(_localizationData.Get(def.Name));
        _carName.SetText(StringCache.builder);

        StringCache.builder.Length = 0;
        StringCache.builder.Append(_localizationData.Get(_definitions.WeaponDefDict[_carsModule.GetMainWeaponIdbyCarId(def.Id)].Name));
        _weaponName.SetText(StringCache.builder);

        var wupg = _carsModule.GetWeaponUpgradeByCarId(ItemId);
        StringCache.builder.Length = 0;
        StringCache.builder.Append(wupg.Level + 1);
        _weaponUpgrade.SetText(StringCache.builder);

        IsDead = false;
        _selected.SetActive(IsSelected);

        // Each Setup call adds another listener; pressing the button selects this car and then
        // asks for a respawn.
        _respawnNowBtn.onClick.AddListener(delegate
        {
            OnSelect.Invoke(ItemId);
            OnRespawnNow.Invoke();
        });
        // Before the match the button stays hidden, so a card can only be selected then.
        _respawnNowBtn.gameObject.SetActive(!CarScript.IsBeforeMatch);

        _unavailable.SetActive(false);
        _respawnNow = _respawnNowBtn.GetComponent<Button>();
    }

    private void OnDestroy()
    {
        _respawnNowBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Selection always happens; an immediate respawn follows only after the match has started and
    /// while the player has lives left. With no lives left a respawn has to go through the priced
    /// button.
    /// </summary>
    public void OnClick()
    {
        OnSelect.Invoke(ItemId);

        if (CarScript.IsBeforeMatch) { return; }

        if (CarScript.Player != null && CarScript.Player.Lives > 0)
        {
            OnRespawnNow.Invoke();
        }
    }

    public void Select(bool isSelected)
    {
        if (isSelected != IsSelected)
        {
            _selected.SetActive(isSelected);
            IsSelected = isSelected;
        }

        // Visibility is recomputed on every call, even when the selection does not change, so the
        // match-start state is picked up.
        _respawnNowBtn.gameObject.SetActive(!IsNotAvailable && !CarScript.IsBeforeMatch);
    }

    /// <summary>
    /// Needs _respawnNow from Setup. On the last life the button shows the formatted buyback price
    /// and is enabled only if hard currency covers it (0 while the free buyback is unused);
    /// otherwise it is hidden.
    /// </summary>
    public void UpdatePrice(bool isLastLive)
    {
        if (IsNotAvailable) { return; }

        if (!isLastLive) 
        {
            _respawnNow.gameObject.SetActive(false);
            return;
        }

        _respawnNow.gameObject.SetActiveFast(true);
        StringCache.builder.Length = 0;
        StringCache.builder.ConcatFormat(_localizationData.Get("respawn_price"), BuybackPrice, "<sprite name=money_hard>");
        _respawnPrice.SetText(StringCache.builder);
        ((Image)_respawnNow.targetGraphic).sprite = isLastLive ? _lastRespawnSprite : _defaultRespawnSprite;
        _respawnNow.interactable = _moneyModule.Real >= BuybackPrice;
    }

    /// <summary>
    /// The change-car hint is attached only to the selected card and only until it has been shown
    /// once, since it marks itself shown right away.
    /// </summary>
    public void AddTutorialStep()
    {
        if(IsNotAvailable) { return; }

        if (IsSelected && !_tutorialModule.BattleChangeCarShown)
        {
            var tut = _selectButton.gameObject.GetComponent<Tutorial>();
            if (tut == null)
            {
                tut = _selectButton.gameObject.AddComponent<Tutorial>();
                tut.Setup(TutorialStep.Tutorial9_20, Tutorial.ArrowSide.Right, gameObject);
                tut.ShowBackgroundFadeAnimation = false;
            }

            SharedLogicCommand.TutorialModule.SetBattleChangeCarShown();
        }

        // While the free buyback is unused, the respawn button is highlighted and given a tutorial
        // step that marks the free buyback used when completed; it is set up again on every call.
        if(!_tutorialModule.FreeBuyBackUsed)
        {
            _highlight.gameObject.SetActive(true);
            var respawnTut = _respawnNowBtn.gameObject.GetComponent<Tutorial>();
            if (respawnTut == null)
            {
                respawnTut = _respawnNowBtn.gameObject.AddComponent<Tutorial>();
            }
            respawnTut.Setup(TutorialStep.Tutorial9_21, Tutorial.ArrowSide.None, null);
            respawnTut.ShowBackgroundFadeAnimation = false; 
            respawnTut.OnCompleteAction = SharedLogicCommand.TutorialModule.SetFreeBuyBackUsed;
        }
    }
}
