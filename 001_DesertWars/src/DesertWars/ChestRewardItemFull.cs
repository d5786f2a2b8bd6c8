/*
 * Extends the reward card with a header, a category label and a progress display that counts from
 * the balance before the reward up to the balance after it. SetReward reads the post-reward total
 * from the money module, derives the starting value by subtracting the reward amount, and finds
 * how many parts the next upgrade needs before handing on to UpdateReward. Update runs every frame
 * and interpolates between the two values using progressBarValue. It writes the money counter, the
 * slider text and fill, and shows the upgrade mark once the target is reached. OnAnimationFinished
 * forwards to the RewardShown callback.
 */
using System;
using DraviBex.SharedLogic.Modules;
using DraviBex.Localization;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    class ChestRewardItemFull : ChestRewardItem
    {
        [Dependency]
        private MoneyModule _moneyModule;
        [Dependency]
	    private WeaponsModule _weaponsModule;
        [Dependency]
        private CarsModule _carsModule;

        [SerializeField]
        private TextMeshProUGUI _headerText;
        [SerializeField]
        private TextMeshProUGUI _cardTypeText;
        [SerializeField]
        private TextMeshProUGUI _moneyAmount;

        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private TextMeshProUGUI _sliderText;
        /// <summary>
        /// Fraction from 0 to 1 of the way from beforeAmount to currentAmount; Update reads it
        /// every frame, so changing it moves the counter and the slider.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float progressBarValue;
        [SerializeField]
        private GameObject _partsBlock;

        [Header("Upgrade")]
        [SerializeField]
        private Image _upgradeIcon;
        [SerializeField]
        private Image _unlockIcon;
        [SerializeField]
        private Color _upgradeColor;
        [SerializeField]
        private Color _defaultColor;
        
        /// <summary>
        /// Starting values that SetReward overwrites; money rewards set tokensNeeded to
        /// int.MaxValue.
        /// </summary>
        private int tokensNeeded = 55;
        private int beforeAmount = 15;
        private int currentAmount = 15;
        /// <summary>
        /// TMP sprite name for the money counter; while it is empty, Update does not write that
        /// counter.
        /// </summary>
        private string resourceType = string.Empty;
        public int ItemRarity { get; private set; }

        /// <summary>
        /// Called by OnAnimationFinished after a null check, so having no subscriber is fine.
        /// </summary>
        public Action RewardShown;
        
        protected override void Awake()
        {
            base.Awake();
                ContainerHolder.Container.BuildUp(this);
        }

        private void OnAnimationFinished()
        {
            if (RewardShown != null)
            {
                RewardShown();
            }
        }

        public void SetReward(ChestsRewardDef def)
        {
            // Called directly so dependencies are injected before the modules are read, even if
            // Unity has not awakened this object yet.
            Awake();

            var header = string.Empty;
            var bottomText = string.Empty;
            var maybeReady = false;

            if (def.ItemType == "tokens")
            {
                var level = 1;
                _partsBlock.SetActiveFast(true);
                bottomText = _localizationData.Get("parts");
                // This is the balance after the reward; beforeAmount is derived from it below.
                currentAmount = _moneyModule.Tokens(def.ItemId);

                if (_definitions.CarDefDict.ContainsKey(def.ItemId))
                {
                    ItemRarity = _definitions.CarDefDict[def.ItemId].Rarity;
                    var rarityDesc = _rarity.GetRarity(ItemRarity);
                    // Cars use their definition's Name as the localization key and weapons use the
                    // item id; both wrap the text in a rarity colour tag.
                    header = $"<color=#{rarityDesc.GetHexColor()}>{_localizationData.Get(_definitions.CarDefDict[def.ItemId].Name)}";

                    var nextUpgrade = _carsModule.GetNextOrLastUpgrade(def.ItemId);
                    // A next upgrade at Level 0 gives level 1, which counts as an unlock rather
                    // than an upgrade.
                    level = nextUpgrade.Level + 1;
                    tokensNeeded = nextUpgrade.TokenPrice;
                }
                else if (_definitions.WeaponDefDict.ContainsKey(def.ItemId))
                {
                    ItemRarity = _definitions.WeaponDefDict[def.ItemId].Rarity;
                    var rarityDesc = _rarity.GetRarity(ItemRarity);
                    header = $"<color=#{rarityDesc.GetHexColor()}>{_localizationData.Get(def.ItemId)}";

                    var nextUpgrade = _weaponsModule.GetNextOrLastUpgrade(def.ItemId);
                    level = nextUpgrade.Level + 1;
                    tokensNeeded = nextUpgrade.TokenPrice;
                }

                _slider.gameObject.SetActive(true);
                if (_moneyAmount != null)
                {
                    _moneyAmount.gameObject.SetActiveFast(false);
                }

                // Example: owning 60 parts against a price of 55 is ready, so the fill takes the
                // upgrade colour; when not ready, the icons keep their previous enabled states.
                maybeReady = currentAmount >= tokensNeeded;
                _slider.fillRect.GetComponent<Image>().color = !maybeReady ? _defaultColor : _upgradeColor;

                if (maybeReady)
                {
                    bool isUnlock = level == 1;
                    _unlockIcon.enabled = isUnlock;
                    _upgradeIcon.enabled = !isUnlock;
                }
            }
            else
            {
                _partsBlock.SetActiveFast(false);
                _slider.gameObject.SetActive(false);

                if (_moneyAmount != null)
                {
                    _moneyAmount.gameObject.SetActiveFast(true);
                }

                bottomText = _localizationData.Get("resource");
                // int.MaxValue keeps the slider ratio near zero, so Update never shows the upgrade
                // mark for money.
                tokensNeeded = int.MaxValue;

                if (def.ItemType == "ingame")
                {
                    header = _localizationData.Get("bank_inapp");
                    currentAmount = _moneyModule.Ingame;
                    resourceType = "money_soft";
                }
                else if (def.ItemType == "real")
                {
                    header = _localizationData.Get("bank_real");
                    currentAmount = _moneyModule.Real;
                    resourceType = "money_hard";
                }
            }

            // E.g. 120 hard money now and a reward of 20 gives 100, so the counter runs from 100
            // to 120.
            beforeAmount = currentAmount - def.Amount;
            _headerText.SetText(header);

            if (_cardTypeText != null)
            {
                _cardTypeText.SetText(bottomText);
            }

            // maybeReady sets the upgrade mark once here, but Update recomputes it every frame.
            UpdateReward(def, maybeReady);
        }

        protected void Update()
        {
            if (_moneyAmount != null && !string.IsNullOrEmpty(resourceType))
            {
                // StringCache.builder is a shared builder, so it is cleared before each text.
                StringCache.builder.Length = 0;
                StringCache.builder.ConcatFormat(
                    "<size=40><sprite name={0}></size> {1}", resourceType, beforeAmount + Mathf.RoundToInt((currentAmount - beforeAmount) * progressBarValue));
                _moneyAmount.SetText(StringCache.builder);
            }

            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat(
                "{0}/{1}", beforeAmount + Mathf.RoundToInt((currentAmount - beforeAmount) * progressBarValue), tokensNeeded);
            _sliderText.SetText(StringCache.builder);

            // Example: before 50, current 60, needed 55; at progressBarValue 0.5 the text reads
            // "55/55", the fill is 1 and the upgrade mark shows; at 0 it reads "50/55" with a fill
            // of about 0.91.
            _slider.value = Mathf.Clamp01((beforeAmount + (currentAmount - beforeAmount) * progressBarValue) / tokensNeeded);
            _upgrade.SetActiveFast(((beforeAmount + (currentAmount - beforeAmount) * progressBarValue) / tokensNeeded) >=1 );
        }
    }
}
