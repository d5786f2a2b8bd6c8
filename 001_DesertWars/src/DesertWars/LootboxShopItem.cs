/*
 * Shows one chest offer in the premium shop: its localized name and description, and either a
 * hard-currency price or, for the free variant, a free, watch-ad or countdown label. Setting Def
 * redraws the view, which ends in UpdatePrice; that method branches on the serialized _isFree
 * flag, and the free branch checks the daily and ad cooldowns to pick the label and decide whether
 * _blocker covers the item. Clicks go to OnClickBuy, which confirms a purchase and plays the chest
 * animation, or to OnClickFree, which tries the daily chest before an ad chest. Countdown
 * coroutines run on the shared update provider and write into Price, sharing _timeLeft and
 * _stringBuilder.
 */
using System.Text;
using MessageBox;
using DraviBex;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using System;
using System.Collections;
using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogicClient;
using DraviBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class LootboxShopItem : PremiumShopItemBase
    {
        [Dependency]
        protected LocalizationData _loc;
        [Dependency]
        private ChestSlotsModule _chestSlotsModule;
        [Dependency]
        private DraviBex.UI.Gui _gui;
        [Dependency]
        private MoneyModule _moneyModule;
        [Dependency]
        private AdsManager _ads;
        [Dependency]
        private PlayerIdentity _playerIdentity;
        [Dependency]
        private FreeStuffModule _freeStuffModule;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private UpdateProvider _updateProvider;
        [Dependency]
        private ChestAnimator _chestAnimator;
        [Dependency]
        private DialogUtils _dialogUtils;
        [Dependency]
        private GameStatisticsModule _gameStatisticsModule;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private LootboxProbability _lootboxProbability;        
        [SerializeField]
        private GameObject _blocker;
        [SerializeField]
        protected TMPro.TextMeshProUGUI Description;
        [SerializeField]
        protected bool _isFree;

        /// <summary>
        /// Shared by Awake and both cooldown coroutines, so it holds whichever value was written
        /// last.
        /// </summary>
        private TimeSpan _timeLeft;
        private ChestDef _def;
        /// <summary>
        /// Chest index from the last UpdatePrice call. UpdateView passes it back in, so a Def
        /// assigned before any UpdatePrice call uses 0.
        /// </summary>
        private int _index;
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// A single one-second wait reused on every tick of the ad countdown, so the loop creates
        /// no new wait object per second.
        /// </summary>
        private WaitForSeconds _timerUpdateStep = new WaitForSeconds(1);
        /// <summary>
        /// Used for countdowns with a nonzero hour part: hours, minutes and seconds. The format
        /// below drops the hours.
        /// </summary>
        private string timeFormatNoTextHours = "<color=#009EC8FF>{0}</color><size=90%>h <color=#009EC8FF>{1}</color><size=90%>m</size> <color=#009EC8FF>{2}</color><size=90%>s</size>";
        private string timeFormatNoText = "<color=#009EC8FF>{0}</color><size=90%>m</size> <color=#009EC8FF>{1}</color><size=90%>s</size>";

        /// <summary>
        /// Write-only. Assigning a chest redraws the name, description and price at once.
        /// </summary>
        public ChestDef Def
        {
            set
            {
                _def = value;
                UpdateView();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Fills the [Dependency] fields, so it must run before _playerIdentity is read on the
            // next line.
            UnityDI.ContainerHolder.Container.BuildUp(this);
            _timeLeft = TimeSpan.FromTicks(_playerIdentity.TimeUntilDayEnds);
        }
        protected override void UpdateView()
        {
            if (_def == null)
                return;

            // StringCache.builder is shared, so its length is reset to zero before every use.
            StringCache.builder.Length = 0;
            StringCache.builder.Append(_loc.Get(_def.Name));
            Name.SetText(StringCache.builder);

            StringCache.builder.Length = 0;
            // The description key is the name key plus a suffix: a chest named "gold" looks up
            // "gold_description".
            StringCache.builder.Append(_loc.Get(_def.Name + "_description"));
            Description.SetText(StringCache.builder);

            UpdatePrice(_index);
        }

        public void UpdatePrice(int index)
        {
            _index = index;

            // _index is stored before this check, so a later UpdateView keeps the index even when
            // this call returns early.
            if (_def == null || Price == null)
                return;

            // Free chests skip the icon and cost. CheckCooldowns sets the label and blocker
            // instead.
            if (_isFree) {
                IsFree = true;
                CheckCooldowns();
                return;
            }

            // Index 2 loads the sprite "chest_02". The "0" is fixed, so index 12 would ask for
            // "chest_012".
            Icon.sprite = _spritesDatabase.GetSprite("chest_0" + index);
            IsFree = false;
            StringCache.builder.Length = 0;
            Price.text = StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color> <sprite name=\"money_hard\">", _def.ImmediatelyOpenCost).ToString();
            _blocker.SetActiveFast(false);
        }

        public void OnClickBuy()
        {
            if (!_clickable || Price == null)
                return;

            // The statistic is sent on every click, before the player confirms or cancels.
            GameStatistics.OnShopItemClick(_def.Id, PremiumShopScreen.CameFrom, _gameStatisticsModule.GetTotalSessions());
            _dialogUtils.ConfirmIngamePurchase(_loc.Get(_def.Name), Price.text,
                                               () =>
                                               {
                                                   // The purchase runs only inside the confirmation
                                                   // callback. A null reward stops here, and no
                                                   // animation plays.
                                                   var reward = SharedLogicCommand.DesertWarsChestModule.BuyChestByTag(_def.Tag);
                                                   if (reward == null)
                                                       return;

                                                   // The chest rarity number is cast straight to
                                                   // ChestType for the animation.
                                                   _chestAnimator.ShowChest((ChestType)_def.ChestRarity, _def, reward);
                                               });
        }

        public void OnClickInfo()       {
            _lootboxProbability.ShowInfo(_def.Tag, _def.Name);
        }       

        public void OnClickFree()
        {
            if (!_clickable)
                return;

            // The daily chest wins. An ad is offered only when no daily chest was granted.
            if (TryRecieveDailyReward())
                return;
            TryRecieveAdsReward();
        }

        /// <summary>
        /// Makes the same label choice as CheckCooldowns but starts no coroutines and leaves the
        /// blocker alone. When both cooldowns are on, the label stays as the countdown last wrote
        /// it.
        /// </summary>
        protected override void UpdateFreeLabels()
        {
            if (!IsFree)
                return;

            if (!_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)) {
                StringCache.builder.Length = 0;
                Price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _loc.Get("free")));
                return;
            }

            if (!_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)) {
                StringCache.builder.Length = 0;
                Price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color> <sprite name=TV-Icon>", _loc.Get("WhatchAd")));
            }
        }

        /// <summary>
        /// There are three outcomes. If the daily chest is ready, the label shows free. If only the
        /// ad is ready, it shows watch-ad. If neither is ready, the ad countdown starts and the
        /// item is blocked.
        /// </summary>
        private void CheckCooldowns()
        {
            if (!_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)) {
                StringCache.builder.Length = 0;
                Price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _loc.Get("free")));
                _blocker.SetActiveFast(false);
                return;
            }

            //daily cooldown is on
            _updateProvider.StartCoroutine(DailyCooldownCoroutine());

            if (!_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)) {
                StringCache.builder.Length = 0;
                Price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color> <sprite name=TV-Icon>", _loc.Get("WhatchAd")));
                _blocker.SetActiveFast(false);
            } else {
                _updateProvider.StartCoroutine(AdsCooldownCoroutine());
                _blocker.SetActiveFast(true);
            }
        }

        private bool TryRecieveAdsReward()
        {
            // During the ad cooldown, the item is blocked and nothing is shown.
            if (_freeStuffModule.IsOnAdsCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)) {
                _blocker.SetActiveFast(true);
                return false;
            }

            // True means an ad was requested, not that a chest arrived. The chest is granted only
            // in the ad callback.
            _ads.ShowAd(() => RecieveAdsChest(), "freeChest");
            return true;
        }

        private void RecieveAdsChest()
        {
            var reward = SharedLogicCommand.FreeStuffModule.GiveAdsChestToPlayer(_def.Tag);
            if (reward == null)
                return;

            // The animation always uses ChestType.Ad here, whatever the chest's rarity.
            _chestAnimator.ShowChest(ChestType.Ad, _def, reward);
            _updateProvider.StartCoroutine(AdsCooldownCoroutine());
            _blocker.SetActiveFast(true);
            GameStatistics.OnVideoWatched(nameof(PremiumShopScreen), "FreeChest", _def.Tag);
        }

        private bool TryRecieveDailyReward()
        {
            // The grant is attempted without a local cooldown check. A null reward makes this
            // return false, so OnClickFree falls through to the ad path.
            var reward = SharedLogicCommand.FreeStuffModule.GiveDailyChestToPlayer(_def.Tag);
            // The blocker goes on before the result is known. On success CheckCooldowns decides it
            // again. On failure it stays on, because the ad path only ever sets it again.
            _blocker.SetActiveFast(true);

            if (reward == null)
                return false;

            // The daily chest also animates as ChestType.Ad.
            _chestAnimator.ShowChest(ChestType.Ad, _def, reward);
            CheckCooldowns();
            _updateProvider.StartCoroutine(DailyCooldownCoroutine());
            return true;
        }

        /// <summary>
        /// Rewrites Price once a second with the remaining ad cooldown. For example, 1 h 5 m 3 s
        /// uses the hours format with 1, 5 and 3, while 4 m 20 s uses the shorter format with 4 and
        /// 20.
        /// </summary>
        private IEnumerator AdsCooldownCoroutine()
        {
            FreeStuffModule.CooldownTypes type = FreeStuffModule.CooldownTypes.Chest;
            // Read once before the loop, so a cooldown that has already ended skips the loop
            // entirely.
            _timeLeft = _freeStuffModule.RemainingToOpenTime(type, _sharedTime.Now);

            while (_timeLeft.TotalSeconds > 0) {
                _timeLeft = _freeStuffModule.RemainingToOpenTime(type, _sharedTime.Now);

                _stringBuilder.Length = 0;
                if (_timeLeft.Hours > 0) {
                    _stringBuilder.ConcatFormat(timeFormatNoTextHours, _timeLeft.Hours, _timeLeft.Minutes, _timeLeft.Seconds);
                } else {
                    _stringBuilder.ConcatFormat(timeFormatNoText, _timeLeft.Minutes, _timeLeft.Seconds);
                }
                Price.SetText(_stringBuilder);
                yield return _timerUpdateStep;
                // The coroutine runs on _updateProvider and can outlive this item. Unity reports a
                // destroyed component as null, which ends the loop.
                if (this == null)
                    yield break;
            }

            _stringBuilder.Length = 0;
            // Once the ad cooldown is over, the watch-ad label is written if the daily chest is
            // still on cooldown.
            if (_freeStuffModule.IsOnDailyCooldown(FreeStuffModule.CooldownTypes.Chest, _sharedTime.Now)) {
                _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color> <sprite name=TV-Icon>", _loc.Get("WhatchAd"));
            }
            Price.SetText(_stringBuilder);
        }

        private IEnumerator DailyCooldownCoroutine()
        {
            // Waits in unscaled real time until the player's day ends. For example, 36,000,000,000
            // ticks is 3600 seconds, one hour.
            _timeLeft = TimeSpan.FromTicks(_playerIdentity.TimeUntilDayEnds);
            yield return new WaitForSecondsRealtime((float)_timeLeft.TotalSeconds);
            if (this == null)
                yield break;

            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _loc.Get("free"));
            Price.SetText(_stringBuilder);
            StopAllCoroutines();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();
        }
    }
}
