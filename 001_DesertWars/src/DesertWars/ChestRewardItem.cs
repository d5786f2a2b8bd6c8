/*
 * Shows one chest or shop reward as a card: soft money ("ingame"), hard money ("real") or parts
 * ("tokens") for a car or weapon. Dependencies are injected by Initialize, which both Awake and
 * UpdateReward call, so the card can be filled before or after Unity wakes it. UpdateReward hides
 * every icon and then does the work for the reward type. It picks the icon, tints the border,
 * blur, overlay and header from the rarity table, writes the amount and name texts through one
 * reused StringBuilder, records the tooltip type and replays the small reward animation.
 * ShowUpgradeScreen reads the definition stored by UpdateReward and opens the upgrade dialog only
 * for token rewards.
 */
using System.Linq;
using System.Text;
using DraviBex;
using DraviBex.UI;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class ChestRewardItem : MonoBehaviour
	{
        [Dependency]
		private Gui _gui;
		[Dependency]
		protected LocalizationData _localizationData;
        [Dependency]
        private SpritesDatabase _spritesDatabase;

        [Dependency]
        protected Definitions _definitions;
        [Dependency]
        protected Rarity _rarity;
        [Dependency]
        private CarsModule _carsModule;
        [Dependency]
        private WeaponsModule _weaponsModule;
        [Dependency]
        private MoneyModule _moneyModule;

        [SerializeField]
        private Image _blur;
        [SerializeField]
        private Image _overlay;

        [SerializeField]
        protected Image _glow;
        [SerializeField]
        protected GameObject _upgrade;
        [SerializeField]
        private Button _goToGarageButton;
        [SerializeField]
        private Image _headerLine;

        [SerializeField]
        private Image _carTokenIcon;
        [SerializeField]
        private Image _weaponTokenIcon;
        [SerializeField]
        private Image _softIcon;
        [SerializeField]
        private Image _hardIcon;
		[SerializeField]
        private bool _showHint = true;
        [SerializeField]
        private Image _border;
        [SerializeField]
		private RectTransform _partsIconParentText;
        [SerializeField]
        private RectTransform _partsIcon;
        [SerializeField]
        private TextMeshProUGUI _amount;
        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private Color _defaultUpgradeSignColor;
        [SerializeField]
        private Color _readyUpgradeSignColor;
        [SerializeField]
        private Sprite _defaultSliderSprite;
        [SerializeField]
        private Sprite _readySliderSprite;
        [SerializeField]
        private Image _upgradeSliderFill;
        [SerializeField]
        private Image _infoMarker;

        /// <summary>
        /// Reward from the last UpdateReward call; ShowUpgradeScreen reads it, so UpdateReward must
        /// run at least once before that method is used.
        /// </summary>
        private ChestsRewardDef _def;
        private Animator animator;
        private CarUpgradeDef _currUpgradeDef;
        private CarUpgradeDef _carNextUpgrade;
        /// <summary>
        /// True formats amounts as "+N" for chest openings; false uses a currency sprite tag for
        /// money or "xN" for parts.
        /// </summary>
        public bool ChestReward = true;
        private float sliderValue;
        private int tokensCount;
        private bool canUpgrade;

        /// <summary>
        /// Used for every text this card writes; capacity and maximum capacity are both 64, so
        /// StringBuilder throws rather than grow if a formatted text would pass 64 characters.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder(64, 64);
        
		public bool IsInitialized { get; protected set; }
		/// <summary>
		/// Set by UpdateReward to match the reward type; an unknown type leaves the previous value.
		/// </summary>
		public Tooltip.TipType TooltipType { get; private set; } 
        /// <summary>
        /// Car or weapon definition of the last token reward; null until one is shown, and money
        /// rewards do not clear it.
        /// </summary>
        public BaseItem ItemDef { get; private set; }

        protected virtual void Awake()
		{
            Initialize();
		}

        protected void Initialize()
        {
            // The guard makes injection and the Animator lookup happen once, however many times
            // Awake and UpdateReward call this.
            if (IsInitialized)
            {
                return;
            }

            ContainerHolder.Container.BuildUp(this);
            animator = GetComponent<Animator>();
            IsInitialized = true;
        }

        public void UpdateReward(ChestsRewardDef def, bool upgradeble)
        {
            // Also called here because Unity runs Awake only once the object is active, so a card
            // filled before that still gets its dependencies.
            Initialize();
            _def = def;
            // The builder still holds the previous call's text; clearing it keeps the new amount
            // from being appended to the old one.
            _stringBuilder.Length = 0;

            // All icons start hidden so only the one chosen by the switch below shows; the hard
            // icon and other null-checked references may be unassigned.
            _carTokenIcon.gameObject.SetActive(false);
            _weaponTokenIcon.gameObject.SetActive(false);
            _softIcon.gameObject.SetActive(false);
            if (_hardIcon != null)
            {
                _hardIcon.gameObject.SetActive(false);
            }

            if (_infoMarker != null)
            {
                _infoMarker.enabled = _def.ItemType == "tokens";
            }

            if (_upgrade != null)
            {
                _upgrade.SetActiveFast(upgradeble);
            }
            // An ItemType other than these three leaves every icon hidden and keeps the texts,
            // colours and tooltip type from the previous call.
            switch (def.ItemType)
            {
                case "ingame":
                    _softIcon.gameObject.SetActive(true);

                    // With the parts icon hidden, the amount text's parent moves to x = 0 and
                    // keeps its y.
                    if (_partsIconParentText != null && _partsIcon != null)
                    {
                        _partsIcon.gameObject.SetActive(false);
                        _partsIconParentText.anchoredPosition = new Vector2(0f, _partsIconParentText.anchoredPosition.y);
                    }

                    // Unity adds colours per channel, alpha included, without clamping: a rarity-1
                    // red of 0.2 becomes 1.05, giving a strongly lightened tint.
                    var colorSoft = _rarity.GetRarity(1).Color + 0.85f * Color.white;
                    _border.color = colorSoft;

                    _blur.color = colorSoft;
                    _overlay.color = colorSoft;
                    if (_headerLine != null)
                    {
                        _headerLine.color = colorSoft;
                    }

                    // With Amount 150 this writes "+150" in a chest, or "<sprite name=money_soft>
                    // 150", which shows the soft money sprite, elsewhere.
                    if (ChestReward)
                    {
                        _stringBuilder.ConcatFormat("+{0}", def.Amount);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat("<sprite name=money_soft> {0}", def.Amount);
                    }

                    _amount.SetText(_stringBuilder);
                    _glow.enabled = false;
                    TooltipType = Tooltip.TipType.SoftMoney;

                    if (_name != null)
                    {
                        // Cleared again so the name is not appended to the amount just written.
                        _stringBuilder.Length = 0;
                        // Two lines: a size-20 category label over the localized bank title.
                        _name.SetText(_stringBuilder.ConcatFormat("<size=20>{0}</size>\n{1}", _localizationData.Get("resource"), _localizationData.Get("bank_inapp")));
                    }
                    break;
                case "real":
                    if (_hardIcon != null)
                    {
                        _hardIcon.gameObject.SetActive(true);
                    }

                    if (_partsIconParentText != null && _partsIcon != null)
                    {
                        _partsIcon.gameObject.SetActive(false);
                        _partsIconParentText.anchoredPosition = new Vector2(0f, _partsIconParentText.anchoredPosition.y);
                    }

                    // Hard money uses rarity 2 lifted by 0.6 white, less lightening than the 0.85
                    // used for soft money.
                    var colorHard = _rarity.GetRarity(2).Color + 0.6f*Color.white;

                    _border.color = colorHard;
                    _blur.color = colorHard;
                    _overlay.color = colorHard;

                    if (_headerLine != null)
                    {
                        _headerLine.color = colorHard;
                    }

                    if (ChestReward)
                    {
                        _stringBuilder.ConcatFormat("+{0}", def.Amount);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat("<sprite name=money_hard> {0}", def.Amount);
                    }

                    _amount.SetText(_stringBuilder);
                    _glow.enabled = false;
                    TooltipType = Tooltip.TipType.HardMoney;

                    if (_name != null)
                    {
                        _stringBuilder.Length = 0;
                        _name.SetText(_stringBuilder.ConcatFormat("<size=20>{0}</size>\n{1}", _localizationData.Get("resource"), _localizationData.Get("bank_real")));
                    }
                    break;
                case "tokens":

                    if (_partsIcon != null)
                    {
                        _partsIcon.gameObject.SetActive(true);
                    }

                    // Car definitions are searched first and weapons only on a miss; the icon and
                    // tooltip type follow whichever list matched.
                    ItemDef = _definitions.CarDefs.FirstOrDefault(c => c.Id == def.ItemId);

                    if (ItemDef == null)
                    {
                        ItemDef = _definitions.WeaponDefs.FirstOrDefault(w => w.Id == def.ItemId);
                        var weaponSprite = _spritesDatabase.GetSprite(ItemDef.Icon);

                        _weaponTokenIcon.gameObject.SetActive(true);
                        _weaponTokenIcon.sprite = weaponSprite;
                        TooltipType = Tooltip.TipType.WeaponToken;
                    }
                    else
                    {
                        var sprite = _spritesDatabase.GetSprite(ItemDef.Icon);

                        _carTokenIcon.gameObject.SetActive(true);
                        _carTokenIcon.sprite = sprite;
                        TooltipType = Tooltip.TipType.CarToken;
                    }

                    // Glow shows only for rarity above 0; its colour is set below.
                    _glow.enabled = ItemDef.Rarity > 0;
                    var color = _rarity.GetRarity(ItemDef.Rarity).Color;

                    _border.color = color;

                    _overlay.color = color;
                    _carTokenIcon.color = color;

                    if (_headerLine != null)
                    {
                        _headerLine.color = color;
                    }

                    // Alpha drops only after border, overlay, token icon and header are tinted, so
                    // only blur and glow get the 0.6 transparency.
                    color.a = 0.6f;
                    _blur.color = color;
                    _glow.color = color;

                    if (ChestReward)
                    {
                        _stringBuilder.ConcatFormat("+{0}", def.Amount);
                    }
                    else
                    {
                        // Outside chests, parts show as a count such as "x10".
                        _stringBuilder.ConcatFormat("x{0}", def.Amount);
                    }

                    _amount.SetText(_stringBuilder);

                    if (_name != null)
                    {
                        _stringBuilder.Length = 0;
                        // The item's Name serves as the localization key.
                        _name.SetText(_stringBuilder.ConcatFormat("<size=20>{0}</size>\n{1}", _localizationData.Get("parts"), _localizationData.Get(ItemDef.Name)));
                    }
                    break;
            }

            if (animator != null)
            {
                // Restarts the clip on layer 0 from normalized time 0, so every refresh replays it
                // even if it is already playing.
                animator.Play("small_reward_anim", 0, 0);
            }
            // The overlay is hidden after every update, for all types, even though each case
            // tinted it.
            _overlay.enabled = false;
        }

        public void ShowUpgradeScreen()
        {
            // Money rewards have no upgrade to show.
            if (_def.ItemType != "tokens")
            {
                return;
            }

            // Same car-first lookup as UpdateReward, refreshing ItemDef from the stored reward.
            ItemDef = _definitions.CarDefs.FirstOrDefault(c => c.Id == _def.ItemId);

            if (ItemDef == null)
            {
                ItemDef = _definitions.WeaponDefs.FirstOrDefault(w => w.Id == _def.ItemId);
                // The module returns the next upgrade, or the last one when none remain; the
                // dialog gets it along with the full weapon upgrade list.
                var weaponNextUpgrade = _weaponsModule.GetNextOrLastUpgrade(_def.ItemId);
                var screen = _gui.Show<UpgradeScreen>(GuiScreenType.Dialog, false);
                screen.ShowUpgrade(new UpgradeInfo(weaponNextUpgrade), _definitions.WeaponUpgradeDefs);
            }
            else
            {
                // Mirrors the weapon branch using the car module and the car upgrade list.
                var carNextUpgrade = _carsModule.GetNextOrLastUpgrade(_def.ItemId);
                var screen = _gui.Show<UpgradeScreen>(GuiScreenType.Dialog, false);
                screen.ShowUpgrade(new UpgradeInfo(carNextUpgrade), _definitions.CarUpgradeDefs);
            }
        }
	}
}
