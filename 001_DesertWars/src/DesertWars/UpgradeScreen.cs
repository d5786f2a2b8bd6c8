/*
 * Runs the upgrade dialog for one car or weapon upgrade. ShowUpgrade fills the icon, name, token
 * progress, prices and four parameter rows from the upgrade definition and the current module
 * state. It then calls Update once so the buttons are right at once. After that, Update runs every
 * frame: it looks for a running upgrade with the same Def.Id, moves _upgradeMode between buy,
 * in-progress and completed, and shows or hides buttons and blocks to match. ShowUpgrade must set
 * _currentUpgradeInfo before Update or the token handler read its Def. All text passes through the
 * shared StringCache.builder, so each block clears it before writing.
 */
using System;
using DarkTonic.MasterAudio;
using DraviBex.ServerClientUtils;
using TMPro;
using UnityDI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class UpgradeScreen : MonoBehaviour
    {
        /// <summary>
        /// The DependencyAttribute fields below are filled by ContainerHolder.Container.BuildUp in
        /// Awake, so they are unset before Awake runs.
        /// </summary>
        [DependencyAttribute]
        private Gui _gui;
        [DependencyAttribute]
        private LocalizationData _localizationData;
        [DependencyAttribute]
        private SpritesDatabase _spritesDatabase;
        [DependencyAttribute]
        private Definitions _definitions;
        [DependencyAttribute]
        private UpgradesModule _upgradesModule;
        [DependencyAttribute]
        private SharedTime _sharedTime;
        [DependencyAttribute]
        private CarsModule _carsModule;
        [DependencyAttribute]
        private WeaponsModule _weaponsModule;
        [DependencyAttribute]
        private MoneyModule _moneyModule;
        [DependencyAttribute]
        private Rarity _rarity;
        [DependencyAttribute]
        private DialogUtils _dialogUtils;
        [DependencyAttribute]
        private GameStatisticsModule _gameStatisticsModule;
        [DependencyAttribute]
        private TutorialModule _tutorialModule;

        [Header("Item stats")]
        [SerializeField]
        private Image _itemIcon;
        [SerializeField]
        private TextMeshProUGUI _itemName;
        [SerializeField]
        private TextMeshProUGUI _itemDescription;
        [SerializeField]
        private TextMeshProUGUI _perkDescription;
        [SerializeField]
        private Image _abilityIcon;
        [SerializeField]
        private GameObject _perkBlocker;
        /// <summary>
        /// Parallel to _paramsTxts and _tooltips by index. Both branches of ShowUpgrade write
        /// indexes 0 to 3, so each array needs at least four entries.
        /// </summary>
        [SerializeField]
        private Image[] _paramsIcons;
        [SerializeField]
        private TextMeshProUGUI[] _paramsTxts;

        [Header("Upgrade Info")]
        [SerializeField]
        private CanvasGroup _partsBlock;
        [SerializeField]
        private CanvasGroup _upgradeTimerBlock;
        [SerializeField]
        private TextMeshProUGUI _upgradeCaption;
        [SerializeField]
        private TextMeshProUGUI _upgradeDuration;
        [SerializeField]
        private TextMeshProUGUI _upgradeCostTokens;
        [SerializeField]
        private TextMeshProUGUI _speedUpPrice;
        [SerializeField]
        private TextMeshProUGUI _upgradeLevel;
        [SerializeField]
        private Image _upgradeSlider;
        /// <summary>
        /// A moving overlay on the progress bar. Update enables it only while an upgrade is in
        /// progress and slides it right every frame.
        /// </summary>
        [SerializeField]
        private Image _upgradeSliderAnim;
        /// <summary>
        /// How far the overlay moves per frame, not per second, since Update does not scale it by
        /// frame time.
        /// </summary>
        [SerializeField]
        private float _animSpeed;
        /// <summary>
        /// Once the overlay's x position reaches this value, Update pulls it back by the same
        /// amount, so the motion loops.
        /// </summary>
        [SerializeField]
        private float _resetDistance;

        [Header("Buttons")]
        [SerializeField]
        private GameObject _upgradeButton;
        [SerializeField]
        private GameObject _speedUpButton;
        [SerializeField]
        private GameObject _completeButton;
        [SerializeField]
        private GameObject _buyTokensButton;
        [SerializeField]
        private GameObject _tokensHintTxt;
        [SerializeField]
        private GameObject _readyToUnlock;
        [SerializeField]
        private TextMeshProUGUI _upgradeButtonTxt;

        [Header("Colorize with rarity")]
        [SerializeField]
        private Image[] _rarityImages;
        [SerializeField]
        private TextMeshProUGUI[] _rarityTexts;
        /// <summary>
        /// Index i gives the tooltip for parameter row i, matching _paramsTxts and _paramsIcons.
        /// </summary>
        [SerializeField]
        private Tooltip[] _tooltips;

        /// <summary>
        /// The upgrade being shown. Update, the token-change handler and the button handlers all
        /// read its Def.
        /// </summary>
        private UpgradeInfo _currentUpgradeInfo;
        private List<UpgradeDef> _upgradeDefs;
        /// <summary>
        /// Set to UpgradeBuy by ShowUpgrade. Update moves it to UpgradeInProgress or
        /// UpgradeCompleted, and ShowUpgradeCompleted sets UpgradeCompleted.
        /// </summary>
        private UpgradeMode _upgradeMode;
        

        /// <summary>
        /// Parameter row text: {0} is the localized label, {1} the value and {2} a unit suffix,
        /// which may be empty.
        /// </summary>
        private string _parameterFormat = "<size=18>{0}</size>\n<size=24><b>{1}</b></size>{2}";
        /// <summary>
        /// Same as _parameterFormat, plus {3}, a colored "+" increase shown after the value when
        /// the new level raises the stat.
        /// </summary>
        private string _parameterFormatUpgrade = "<size=18>{0}</size>\n<size=24><b>{1}</b></size>{2} <size=24><b><color=#00F46DFF>+{3}</color></b></size>";

        /// <summary>
        /// Weapon ids whose third row shows a fire rate in seconds. Ids in neither this list nor
        /// _beams get no fire-rate text.
        /// </summary>
        private List<string> _firearms = new List<string> { "Vulcan", "Sniper", "ShotGun", "SoloGun", "Seeker", "PlasmaGun", "RailGun" };
        /// <summary>
        /// Weapon ids whose third row shows a localized "beam" label instead of a numeric fire
        /// rate.
        /// </summary>
        private List<string> _beams = new List<string> { "LaserImpulse", "LightningGun", "PlasmaBeam", "PlasmaBeamHeavy", "FlameRed" };

        private void Awake()
        {
            // Injection must happen first, because every handler and OnEnable use the injected
            // modules.
            ContainerHolder.Container.BuildUp(this);

            // The true argument includes inactive children, so buttons that are hidden at Awake
            // still get the click sound.
            foreach (var b in gameObject.GetComponentsInChildren<Button>(true))
            {
                b.onClick.AddListener(() => MasterAudio.PlaySound("UiClick"));
            }
        }

        private void OnEnable()
        {
            // Subscriptions are paired with OnDisable, so the screen reacts to module events only
            // while it is active. Token changes rebuild the view from _currentUpgradeInfo.
            _upgradesModule.OnUpgradeConflict.Subscribe(OnUpgradeConflict);
            _moneyModule.OnOutOfMoney.Subscribe(OnOutOfMoney);
            _moneyModule.OnTokenChanged.Subscribe(ShowUpgrade);
        }

        private void OnDisable()
        {
            _upgradesModule.OnUpgradeConflict.Unsubscribe(OnUpgradeConflict);
            _moneyModule.OnOutOfMoney.Unsubscribe(OnOutOfMoney);
            _moneyModule.OnTokenChanged.Unsubscribe(ShowUpgrade);
        }

        /// <summary>
        /// Closes the screen whatever upgrade the conflict reports; the argument is ignored.
        /// </summary>
        private void OnUpgradeConflict(UpgradeInfo upgradeInfo)
        {
            Close();
        }

        public void ShowTokenShop()
        {
            var tokenPackScreen = _gui.Show<TokenPacksScreen>(GuiScreenType.Dialog);
            // The token shop is filtered to the item of the upgrade currently shown.
            tokenPackScreen.ShowPacksForItemId(_currentUpgradeInfo.Def.ItemId);
        }

        /// <summary>
        /// Redraws the current upgrade after a token change. Any type other than Car takes the
        /// weapon list.
        /// </summary>
        private void ShowUpgrade()
        {
            if (_currentUpgradeInfo.Def.UpgradeType == UpgradeType.Car)
            {
                ShowUpgrade(_currentUpgradeInfo, _definitions.CarUpgradeDefs);
            }
            else
            {
                ShowUpgrade(_currentUpgradeInfo, _definitions.WeaponUpgradeDefs);
            }
        }

        /// <summary>
        /// Fills the whole screen for one upgrade. upgrades must be the list of definitions for the
        /// same item type; it is searched for the level below upgradeInfo.Def to tell a first
        /// unlock from a level-up.
        /// </summary>
        public void ShowUpgrade<T>(UpgradeInfo upgradeInfo, List<T> upgrades) where T : UpgradeDef
        {
            // Always starts in buy mode. The Update call at the end switches to in-progress or
            // completed if the module is already running this upgrade.
            _upgradeMode = UpgradeMode.UpgradeBuy;
            _currentUpgradeInfo = upgradeInfo;

            _completeButton.SetActive(false);
            _itemIcon.sprite = UpgradeUtils.GetItemIcon(upgradeInfo.Def, _spritesDatabase, _definitions);
            StringCache.builder.Length = 0;
            StringCache.builder.Append(UpgradeUtils.GetItemName(upgradeInfo.Def, _localizationData, _definitions));
            _itemName.SetText(StringCache.builder);

            // Only a first guess. Each type branch below and Update set this button again.
            _buyTokensButton.SetActiveFast(upgradeInfo.Def.UpgradeType == UpgradeType.Car);

            var duration = TimeSpan.FromSeconds(upgradeInfo.Def.Duration);
            _upgradeDuration.SetText(StringCache.FormatTime(duration, _localizationData));

            var tokenPrice = upgradeInfo.Def.TokenPrice; 
            // A zero token price hides the upgrade button here. Update may turn it back on in buy
            // mode.
            _upgradeButton.SetActive(tokenPrice > 0);

            StringCache.builder.Length = 0;
            // Shows owned tokens over the required price, for example 30/50.
            StringCache.builder.ConcatFormat(
                "<color=#48D2F9FF><b>{0}</b></color>/{1}",
                _moneyModule.Tokens(upgradeInfo.Def.ItemId),
                tokenPrice);
            _upgradeCostTokens.SetText(StringCache.builder);

            StringCache.builder.Length = 0;
            // The speed-up price is worked out at the current shared time, so it reflects the
            // running upgrade's remaining time.
            StringCache.builder.ConcatFormat(
                "{0} <sprite name=money_hard> {1}",
                _localizationData.Get("upgrade_speed_up"),
                _upgradesModule.GetPriceForReducingByMoney(_sharedTime.Now));
            _speedUpPrice.SetText(StringCache.builder);
            
            // The definition one level below, or null when upgradeInfo.Def is the first level of
            // the item. Null gives the "unlock" caption; otherwise the caption shows the in-game
            // price.
            var prevUpgradeInfo = upgrades.FirstOrDefault(x => x.ItemId == upgradeInfo.Def.ItemId && x.Level == upgradeInfo.Def.Level - 1);

            StringCache.builder.Length = 0;
            if (prevUpgradeInfo == null) 
            {
                StringCache.builder.Append(_localizationData.Get("unlock"));
            } 
            else
            {
                StringCache.builder.ConcatFormat(
                    "{0} <sprite name=money_soft> {1}",
                    _localizationData.Get("toUpgrade"),
                    upgradeInfo.Def.IngamePrice);
            }

            _upgradeCaption.SetText(StringCache.builder);
            _upgradeButtonTxt.SetText(StringCache.builder);

            // The tokens hint shows for a first unlock, or whenever the owned tokens are below the
            // price.
            _tokensHintTxt.SetActiveFast((prevUpgradeInfo == null) || _moneyModule.Tokens(upgradeInfo.Def.ItemId) < upgradeInfo.Def.TokenPrice);

            // Token progress clamped to 0 to 1. For example, 30 owned of a price of 50 gives 0.6;
            // 60 of 50 gives 1, which also shows the ready-to-unlock marker.
            var progress = Mathf.Clamp01((float) _moneyModule.Tokens(upgradeInfo.Def.ItemId)/upgradeInfo.Def.TokenPrice);
            _upgradeSlider.fillAmount = progress;
            _readyToUnlock.SetActive(progress >= 1);
            switch (upgradeInfo.Def.UpgradeType)
            {
                case UpgradeType.Car:
                    // For cars, buy-tokens starts visible only on a first unlock. Update then sets
                    // it from the token balance.
                    _buyTokensButton.SetActiveFast(prevUpgradeInfo == null);
                    var carDef = upgradeInfo.Def as CarUpgradeDef;

                    StringCache.builder.Length = 0;
                    // Level shown is 1 for a first unlock, else the previous level plus 1. For
                    // example, a previous level of 2 shows 3.
                    StringCache.builder.Append(prevUpgradeInfo == null ? 1 : prevUpgradeInfo.Level + 1);
                    _upgradeLevel.SetText(StringCache.builder);

                    // The baseline for the stat differences: the car's applied upgrade, or its
                    // first upgrade if none is applied.
                    var oldDef = _carsModule.GetUpgrade(upgradeInfo.Def.ItemId) ?? _carsModule.GetFirstUpgrade(upgradeInfo.Def.ItemId);
                    // The increase shown in green. For example, new HitPoints 120 against baseline
                    // 100 gives +20 and picks _parameterFormatUpgrade. A null baseline or a
                    // difference of 0 or less uses the plain format.
                    var diffDurability = (oldDef == null) ? 0 : (carDef.HitPoints - oldDef.HitPoints);
                    var diffRam = (oldDef == null) ? 0 : (carDef.UI_Weight - oldDef.UI_Weight);

                    StringCache.builder.Length = 0;
                    UpgradeUtils.GetPerkDescription(oldDef, _localizationData, _definitions);

                    _itemDescription.SetText(StringCache.builder);
                    _perkDescription.SetText(StringCache.builder);
                    // Item rarity decides the color of the listed images and texts. It is looked
                    // up by item id in the car definitions.
                    _rarity.ColorElements(_definitions.CarDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityImages);
                    _rarity.ColorElements(_definitions.CarDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityTexts);

                    StringCache.builder.Length = 0;
                    if (diffDurability > 0)
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormatUpgrade,
                            _localizationData.Get("Durability"),
                            oldDef.HitPoints,
                            string.Empty,
                            diffDurability);
                    }
                    else
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("Durability"),
                            oldDef.HitPoints,
                            string.Empty);
                    }

                    // Row 0 is durability, row 1 speed, row 2 ram damage and row 3 mobility. Each
                    // row sets its text, icon and tooltip type together.
                    _paramsTxts[0].SetText(StringCache.builder);
                    _paramsIcons[0].sprite = _spritesDatabase.GetSprite("Shield-Icon");
                    _tooltips[0].SetupTooltip(Tooltip.TipType.DurabilityParameter);

                    StringCache.builder.Length = 0;
                    // Speed shows the new definition's value, with no comparison.
                    StringCache.builder.ConcatFormat(
                        _parameterFormat,
                        _localizationData.Get("Speed"),
                        carDef.Speed,
                        string.Empty);
                    _paramsTxts[1].SetText(StringCache.builder);
                    _paramsIcons[1].sprite = _spritesDatabase.GetSprite("Speed-Icon");
                    _tooltips[1].SetupTooltip(Tooltip.TipType.SpeedParameter);

                    StringCache.builder.Length = 0;
                    if (diffRam > 0)
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormatUpgrade,
                            _localizationData.Get("RamDamage"),
                            oldDef.UI_Weight,
                            string.Empty,
                            diffRam);
                    }
                    else
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("RamDamage"),
                            oldDef.UI_Weight,
                            string.Empty);
                    }
                    
                    _paramsTxts[2].SetText(StringCache.builder);
                    _paramsIcons[2].sprite = _spritesDatabase.GetSprite("icon_param_ram");
                    _tooltips[2].SetupTooltip(Tooltip.TipType.RamDamageParameter);

                    StringCache.builder.Length = 0;
                    // Mobility is shown with a "%" suffix.
                    StringCache.builder.ConcatFormat(
                        _parameterFormat,
                        _localizationData.Get("Mobility"),
                        carDef.UI_MobilityRating,
                        "%");
                    _paramsTxts[3].SetText(StringCache.builder);
                    _paramsIcons[3].sprite = _spritesDatabase.GetSprite("icon_param_mobility");
                    _tooltips[3].SetupTooltip(Tooltip.TipType.MobilityParameter);

                    // The car's ability icon comes from its skill definition. The perk blocker is
                    // hidden for cars, while weapons show it.
                    var skillDef = _definitions.SkillDefDict[carDef.SkillId];
                    _abilityIcon.sprite = _spritesDatabase.GetSprite(skillDef.IconName);
                    _perkBlocker.SetActive(false);
                    break;

                case UpgradeType.Weapon:
                    StringCache.builder.Length = 0;
                    StringCache.builder.Append(UpgradeUtils.GetItemDescription(upgradeInfo.Def, _localizationData, _definitions));
                    _itemDescription.SetText(StringCache.builder);

                    _buyTokensButton.SetActiveFast(false);
                    var weaponDef = upgradeInfo.Def as WeaponUpgradeDef;
                    StringCache.builder.Length = 0;
                    StringCache.builder.Append(prevUpgradeInfo == null ? 1 : prevUpgradeInfo.Level + 1);
                    _upgradeLevel.SetText(StringCache.builder);

                    // Weapon stats compare the module's next-or-last upgrade with the applied
                    // upgrade, or the first upgrade if none is applied, rather than with
                    // upgradeInfo.Def.
                    var nextDef = _weaponsModule.GetNextOrLastUpgrade(upgradeInfo.Def.ItemId);
                    var prevDef = _weaponsModule.GetUpgrade(upgradeInfo.Def.ItemId) ?? _weaponsModule.GetFirstUpgrade(upgradeInfo.Def.ItemId);
                    // For example, UIDamage 55 next against 40 applied gives +15. Both values are
                    // rounded to whole numbers for display.
                    var diffDamage = (prevDef == null) ? 0 : (nextDef.UIDamage - prevDef.UIDamage);

                    _rarity.ColorElements(_definitions.WeaponDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityImages);
                    _rarity.ColorElements(_definitions.WeaponDefDict[upgradeInfo.Def.ItemId].Rarity, _rarityTexts);

                    StringCache.builder.Length = 0;
                    if (diffDamage > 0)
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormatUpgrade,
                            _localizationData.Get("damage"),
                            Mathf.RoundToInt(prevDef.UIDamage),
                            string.Empty,
                            Mathf.RoundToInt(diffDamage));
                    }
                    else
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("damage"),
                            Mathf.RoundToInt(prevDef.UIDamage),
                            string.Empty);
                    }

                    _paramsTxts[0].SetText(StringCache.builder);
                    _paramsIcons[0].sprite = _spritesDatabase.GetSprite("icon_param_dps");
                    _tooltips[0].SetupTooltip(Tooltip.TipType.DamageParameter);

                    StringCache.builder.Length = 0;
                    // Row 1 shows the baseline range with the localized short meters unit.
                    StringCache.builder.ConcatFormat(
                        _parameterFormat,
                        _localizationData.Get("Distance"),
                        prevDef.MaxDistance,
                        _localizationData.Get("meters_short"));
                    _paramsTxts[1].SetText(StringCache.builder);
                    _paramsIcons[1].sprite = _spritesDatabase.GetSprite("icon_param_distance");
                    _tooltips[1].SetupTooltip(Tooltip.TipType.DistanceParameter);
                    
                    StringCache.builder.Length = 0;
                    // The third row depends on the weapon family. Firearms show fire rate to three
                    // significant digits in seconds, and beams show a label. Any other id logs an
                    // error and leaves row 2 unchanged.
                    if(_firearms.Contains(weaponDef.ItemId))
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("firerate"),
                            prevDef.UI_FireRate.ToString("G3"),
                            _localizationData.Get("seconds_short"));
                        _paramsTxts[2].SetText(StringCache.builder);
                        _paramsIcons[2].sprite = _spritesDatabase.GetSprite("icon_param_firerate");
                        _tooltips[2].SetupTooltip(Tooltip.TipType.FirerateParameter);
                    }
                    else if (_beams.Contains(weaponDef.ItemId))
                    {
                        StringCache.builder.Append(_localizationData.Get("beam"));
                        _paramsTxts[2].SetText(StringCache.builder);
                        _paramsIcons[2].sprite = _spritesDatabase.GetSprite("icon_param_firerate");
                        _tooltips[2].SetupTooltip(Tooltip.TipType.FirerateBeamParameter);
                    }
                    else
                    {
                        Debug.LogError("Can't set firerate for " + weaponDef.ItemId);
                    }

                    StringCache.builder.Length = 0;
                    // Row 3 is switched back on first because the final else hides it, and the
                    // screen may be reused for another weapon.
                    _paramsTxts[3].transform.gameObject.SetActive(true);
                    _paramsIcons[3].transform.parent.gameObject.SetActive(true);

                    // Row 3 shows the weapon's UI_Special value under a label chosen by item id:
                    // impulse, blast radius with meters, or burn damage. Other weapons hide the
                    // row.
                    if (weaponDef.ItemId == "SoloGun" || weaponDef.ItemId == "RailGun")
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("Impulse"),
                            prevDef.UI_Special.ToString("G3"),
                            string.Empty);
                        _paramsTxts[3].SetText(StringCache.builder);
                        _paramsIcons[3].sprite = _spritesDatabase.GetSprite("icon_param_impulse");
                        _tooltips[3].SetupTooltip(Tooltip.TipType.ImpulseParameter);
                    }
                    else if (weaponDef.ItemId == "Seeker")
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("blast_radius"),
                            prevDef.UI_Special.ToString("G3"),
                            _localizationData.Get("meters_short"));
                        _paramsTxts[3].SetText(StringCache.builder);
                        _paramsIcons[3].sprite = _spritesDatabase.GetSprite("icon_param_burstradius");
                        _tooltips[3].SetupTooltip(Tooltip.TipType.BlastRadiusParameter);
                    }
                    else if (weaponDef.ItemId == "FlameRed")
                    {
                        StringCache.builder.ConcatFormat(
                            _parameterFormat,
                            _localizationData.Get("burn_damage"),
                            prevDef.UI_Special.ToString("G3"),
                            string.Empty);
                        _paramsTxts[3].SetText(StringCache.builder);
                        _paramsIcons[3].sprite = _spritesDatabase.GetSprite("icon_param_burndamage");
                        _tooltips[3].SetupTooltip(Tooltip.TipType.BurnDamageParameter);
                    }
                    else
                    {
                        _paramsTxts[3].transform.gameObject.SetActive(false);
                        _paramsIcons[3].transform.parent.gameObject.SetActive(false);
                    }

                    _perkBlocker.SetActive(true);
                    break;
                default:
                    // Only Car and Weapon upgrades are supported; any other type throws.
                    throw new ArgumentOutOfRangeException();
            }
            // Runs the per-frame logic at once, so mode, buttons and timer are right before the
            // next frame.
            Update();
        }

        private void Update()
        {
            // The module's running upgrade, if any. It drives the view only when its Def.Id
            // matches the one shown; otherwise the mode stays as ShowUpgrade set it.
            var upgInfo = _upgradesModule.CurrentUpgrade;
            if (upgInfo.HasValue && (upgInfo.Value.Def.Id == _currentUpgradeInfo.Def.Id))
            {
                var remainTime = _upgradesModule.RemainUpgradeTime(_sharedTime.Now);
                // A negative remaining time means the upgrade has finished. The timer is held at
                // zero, and the mode check lets ShowUpgradeCompleted run only once.
                if (remainTime.TotalSeconds < 0)
                {
                    _upgradeDuration.SetText(StringCache.FormatTime(TimeSpan.FromSeconds(0), _localizationData));
                    if (_upgradeMode != UpgradeMode.UpgradeCompleted)
                    {
                        ShowUpgradeCompleted();
                    }
                }
                else
                {
                    _upgradeDuration.SetText(StringCache.FormatTime(_upgradesModule.RemainUpgradeTime(_sharedTime.Now), _localizationData));
                    _upgradeMode = UpgradeMode.UpgradeInProgress;

                    StringCache.builder.Length = 0;
                    StringCache.builder.Append(_localizationData.Get("upgrade_caption"));
                    _upgradeCaption.SetText(StringCache.builder);

                    // Progress as elapsed over total, with remaining seconds truncated to an int.
                    // For example, Duration 600 and 150.7 s remaining give 1 - 150/600 = 0.75.
                    _upgradeSlider.fillAmount = 1 - (int) remainTime.TotalSeconds*1f/upgInfo.Value.Def.Duration;
                }
            }

            // Each mode has exactly one action button: complete, speed up or upgrade.
            _completeButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeCompleted);
            _speedUpButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeInProgress);
            _upgradeButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeBuy);

            // The timer block shows during an upgrade, and the token parts block shows otherwise.
            _upgradeTimerBlock.SetActive(_upgradeMode == UpgradeMode.UpgradeInProgress);
            _partsBlock.SetActive(_upgradeMode != UpgradeMode.UpgradeInProgress);

            _upgradeSliderAnim.enabled = (_upgradeMode == UpgradeMode.UpgradeInProgress);
            var rt = _upgradeSliderAnim.GetComponent<RectTransform>();
            // Moves the overlay every frame, even while it is disabled. For example, with speed 2
            // and reset distance 100, x goes 99 to 101, then wraps back to 1.
            rt.anchoredPosition += _animSpeed * Vector2.right;
            if (rt.anchoredPosition.x >= _resetDistance)
            {
                rt.anchoredPosition -= _resetDistance * Vector2.right;
            }

            if (_currentUpgradeInfo.Def.UpgradeType == UpgradeType.Car) {
                // For cars, the upgrade button needs enough tokens, and buy-tokens appears only
                // when tokens are short and the item id is not "Delorean". Both appear only in buy
                // mode.
                _upgradeButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeBuy && _moneyModule.Tokens(_currentUpgradeInfo.Def.ItemId) >= _currentUpgradeInfo.Def.TokenPrice);
                _buyTokensButton.SetActiveFast(_upgradeMode == UpgradeMode.UpgradeBuy && _currentUpgradeInfo.Def.ItemId != "Delorean" && _moneyModule.Tokens(_currentUpgradeInfo.Def.ItemId) < _currentUpgradeInfo.Def.TokenPrice);
            }
            else
            {
                // Weapons show the upgrade button in buy mode whatever the balance, because
                // StartUpgrade handles a shortage by showing a hint.
                if (_upgradeMode == UpgradeMode.UpgradeBuy)
                {
                    _upgradeButton.SetActiveFast(true);
                }
                _buyTokensButton.SetActiveFast(false);
            }
        }

        public void ShowUpgradeCompleted()
        {
            // The mode is set before the command, so Update's completed check does not call this
            // again on later frames.
            _upgradeMode = UpgradeMode.UpgradeCompleted;
            SharedLogicCommand.UpgradesModule.UseReadyUpgrade();
        }

        public void StartUpgrade()
        {
            // Sends the buy command. Car buys go straight through, because Update hides the car
            // upgrade button when tokens are short. Weapons check the balance here first.
            switch (_currentUpgradeInfo.Def.UpgradeType)
            {
                case UpgradeType.Car:
                    SharedLogicCommand.UpgradesModule.BuyUpgrade(_currentUpgradeInfo.Def.Id);
                    break;
                case UpgradeType.Weapon:
                    if (_moneyModule.Tokens(_currentUpgradeInfo.Def.ItemId) >= _currentUpgradeInfo.Def.TokenPrice)
                    {
                        SharedLogicCommand.UpgradesModule.BuyUpgrade(_currentUpgradeInfo.Def.Id);
                    }
                    else
                    {
                        // With too few weapon tokens, the screen closes and a dialog explains
                        // where to get them.
                        _gui.Close(gameObject);
                        _dialogUtils.WhereToGetWeaponTokensHint();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        
        }

        public void SpeedUpUpgrade()
        {
            // Car or weapon is decided here by finding the upgrade id in the car upgrade
            // definitions, not by UpgradeType. The result only labels the statistics event.
            var isCar = _definitions.CarUpgradeDefDict.ContainsKey(_currentUpgradeInfo.Def.Id);
            // The statistics event records the speed-up price worked out now, before the speed-up
            // command is sent.
            GameStatistics.OnSpeedupUpgrade(isCar ? "Car" : "Weapon", _currentUpgradeInfo.Def.Id, _currentUpgradeInfo.Def.Level, _upgradesModule.GetPriceForReducingByMoney(_sharedTime.Now), _gameStatisticsModule.GetTotalSessions());
            SharedLogicCommand.UpgradesModule.SpeedUpUpgrade();
            Close();
        }

        /// <summary>
        /// Only the money type is used, to pick the out-of-money dialog. The item id and shortage
        /// are ignored.
        /// </summary>
        private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
        {
            _dialogUtils.ShowOutOfMoneyDialog(moneyType);
        }

        public void Close()
        {
            _gui.Close(gameObject);
        }

        /// <summary>
        /// The screen's states. UpgradeBuy is the idle purchase view, UpgradeInProgress has a
        /// matching timer running, and UpgradeCompleted follows the timer reaching zero.
        /// </summary>
        public enum UpgradeMode
        {
            UpgradeBuy,
            UpgradeInProgress,
            UpgradeCompleted,
        }
    }
}
