/*
 * Shows one currency pack in the premium shop, named by its amount and bonus. The pack is either
 * sold through the store purchaser or given free once a day and after ads. Setting Def calls
 * UpdateView, which builds the name and icon and then calls UpdatePrice. UpdatePrice decides from
 * the pack id whether the item is free and wires the item's Button to OnClickBuy or OnClickFree.
 * The free path follows the same daily-then-ad order as the chest item, with countdown coroutines
 * on the shared update provider writing into Price. _moneyType, set to Hard in Awake, selects the
 * currency commands, sprite and reward label.
 */
using System.Collections;
using System.Text;
using MessageBox;
using DraviBex;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.ShopCore.Defs;
using DraviBex.UI;
using DraviBex.Utils;
using UI;
using UnityDI;
using System;
using DraviBex.ServerClientUtils;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class MoneyShopItem : PremiumShopItemBase
    {
        [Dependency] private Gui _gui;
        [Dependency] private AdsManager _ads;
        [Dependency] private PlayerIdentity _playerIdentity;
        [Dependency] private FreeStuffModule _freeStuffModule;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private UpdateProvider _updateProvider;
        [Dependency] private GameStatisticsModule _gameStatisticsModule;
        [SerializeField] protected GameObject _blocker;

        /// <summary>
        /// Shared by both cooldown coroutines. Each one overwrites it when it starts.
        /// </summary>
        protected TimeSpan _timeLeft;
        protected Button _btn;
        /// <summary>
        /// Every branch below tests only against Hard, so any other value takes the soft-currency
        /// path.
        /// </summary>
        protected FreeStuffModule.CooldownTypes _moneyType;
        protected BankCardsDef _def;

        protected StringBuilder _stringBuilder = new StringBuilder();
        protected WaitForSeconds _timerUpdateStep = new WaitForSeconds(1);
        protected string timeFormatNoTextHours = "<color=#009EC8FF>{0}</color><size=90%>h <color=#009EC8FF>{1}</color><size=90%>m</size> <color=#009EC8FF>{2}</color><size=90%>s</size>";
        protected string timeFormatNoText = "<color=#009EC8FF>{0}</color><size=90%>m</size> <color=#009EC8FF>{1}</color><size=90%>s</size>";


        public BankCardsDef Def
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
            // Set before dependency injection and before any later Def assignment reads it.
            _moneyType = FreeStuffModule.CooldownTypes.Hard;
            UnityDI.ContainerHolder.Container.BuildUp(this);
        }

        protected override void UpdatePrice()
        {
            if (_def == null || Price == null)
                return;

            // Fetched on each call that passes the null checks. _btn stays null until then, and
            // both Setup methods rely on it.
            _btn = GetComponent<Button>();
            IsFree = IsItemFree();
            if (IsFree) {
                SetupFreeItem();
            } else {
                SetupPaidItem();
            }
        }

        protected virtual bool IsItemFree()
        {
            // The item is free when the last underscore-separated part of its id is "free".
            // "pack_hard_free" gives true, "pack_free_big" gives false, and an id with no
            // underscore is compared whole.
            string[] tagParse = _def.Id.Split('_');
            string free = tagParse[tagParse.Length - 1];
            return free.Equals("free");
        }

        protected virtual void SetupPaidItem()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            // Only the first two space-separated parts of the store price are used. For example,
            // "0.99 USD" shows the coloured "0.99" followed by "USD".
            string[] price = _purchaser.GetPriceString(_def.Id, 1).Split(' ');
            Price.text = string.Format("<color=#74E3E8FF>{0}</color> {1}", price[0], price[1]);
            // The listener is replaced, not added again, on each UpdatePrice call.
            _btn.onClick.RemoveListener(OnClickBuy);
            _btn.onClick.AddListener(OnClickBuy);
            _blocker.SetActiveFast(false);
        }

        private void SetupFreeItem()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            CheckCooldowns();
            // As on the paid path, the click listener is removed first so repeated calls never add
            // it twice.
            _btn.onClick.RemoveListener(OnClickFree);
            _btn.onClick.AddListener(OnClickFree);
        }

        /// <summary>
        /// Refreshes only the free or watch-ad text. It starts no coroutine and leaves the blocker
        /// alone; when both cooldowns are on, the countdown text stays.
        /// </summary>
        protected override void UpdateFreeLabels()
        {
            if (!IsFree)
                return;

            if (!_freeStuffModule.IsOnDailyCooldown(_moneyType, _sharedTime.Now)) {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color>", _localizationData.Get("free"));
                return;
            }

            if (!_freeStuffModule.IsOnAdsCooldown(_moneyType, _sharedTime.Now)) {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color> <sprite name=TV-Icon>", _localizationData.Get("WhatchAd"));
            }
        }

        /// <summary>
        /// Daily ready shows free. Daily on but ad ready shows watch-ad. Both on starts the ad
        /// countdown and blocks the item.
        /// </summary>
        private void CheckCooldowns()
        {
            if (!_freeStuffModule.IsOnDailyCooldown(_moneyType, _sharedTime.Now)) {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color>", _localizationData.Get("free"));
                _blocker.SetActiveFast(false);
                return;
            }

            //daily cooldown is on
            _updateProvider.StartCoroutine(DailyCooldownCoroutine());

            if (!_freeStuffModule.IsOnAdsCooldown(_moneyType, _sharedTime.Now)) {
                Price.text = string.Format("<color=#74E3E8FF>{0}</color> <sprite name=TV-Icon>", _localizationData.Get("WhatchAd"));
                _blocker.SetActiveFast(false);
            } else {
                _updateProvider.StartCoroutine(AdsCooldownCoroutine());
                _blocker.SetActiveFast(true);
            }
        }

        private void ShowRewardMessage()
        {
            QuestRewardPopupScreen screen = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog, false);
            // Hard maps to "real". Every other type maps to "ingame".
            string moneyType = _moneyType != FreeStuffModule.CooldownTypes.Hard ? "ingame" : "real";
            // Base plus bonus is shown. For example, Amount 100 with FreeAmount 20 shows 120.
            screen.SetRewards(moneyType, _def.Amount + _def.FreeAmount);
        }

        protected override void UpdateView()
        {
            if (_def == null)
                return;

            StringCache.builder.Length = 0;
            // Hard uses the money_hard sprite. Every other type uses money_soft.
            string curr = _moneyType != FreeStuffModule.CooldownTypes.Hard ? "money_soft" : "money_hard";
            // A bonus adds a second, indented and coloured line. For example, Amount 500 and
            // FreeAmount 50 show the sprite with 500, then "+50" below.
            if (_def.FreeAmount > 0) {
                StringCache.builder.ConcatFormat("<sprite name={0}> {1}\n<indent=50%><voffset=-0.5mem><size=40><color=#FCCA4AFF><b>+{2}", curr, _def.Amount, _def.FreeAmount);
            } else {
                StringCache.builder.ConcatFormat("<sprite name={0}> {1}", curr, _def.Amount);
            }

            Name.SetText(StringCache.builder);
            Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
            // Runs last so the price and button wiring see the new _def.
            UpdatePrice();
        }

        public override void OnClickBuy()
        {
            if (!_clickable || Price == null)
                return;

            // Unlike the chest item, there is no confirmation dialog: the store purchase starts at
            // once, and then the click is recorded.
            _purchaser.BuyProductID(_def.Id);
            GameStatistics.OnShopItemClick(_def.Id, PremiumShopScreen.CameFrom, _gameStatisticsModule.GetTotalSessions());
        }

        public void OnClickFree()
        {
            if (!_clickable)
                return;

            // The daily grant wins. The ad path runs only when the daily cooldown is on.
            if (TryRecieveDailyReward())
                return;
            TryRecieveAdsReward();
        }

        private bool TryRecieveDailyReward()
        {
            // Unlike the chest item, the daily cooldown is checked here before granting, and the
            // grant command's result is not read.
            if (_freeStuffModule.IsOnDailyCooldown(_moneyType, _sharedTime.Now)) {
                _blocker.SetActiveFast(true);
                return false;
            }

            // Hard grants hard currency; any other type grants soft currency.
            if (_moneyType == FreeStuffModule.CooldownTypes.Hard) {
                SharedLogicCommand.FreeStuffModule.GiveDailyHardToPlayer(_def.Id);
            } else {
                SharedLogicCommand.FreeStuffModule.GiveDailySoftToPlayer(_def.Id);
            }

            // CheckCooldowns now sees the daily cooldown running, so it sets the watch-ad label or
            // starts the ad countdown before the reward popup appears.
            CheckCooldowns();
            ShowRewardMessage();
            _updateProvider.StartCoroutine(DailyCooldownCoroutine());
            return true;
        }

        private bool TryRecieveAdsReward()
        {
            // During the ad cooldown it returns false and leaves the blocker unchanged.
            if (_freeStuffModule.IsOnAdsCooldown(_moneyType, _sharedTime.Now)) {
                return false;
            }
            // The currency is granted only in the ad callback, then the countdown and popup
            // follow.
            _ads.ShowAd(() => {
                if (_moneyType == FreeStuffModule.CooldownTypes.Hard) {
                    SharedLogicCommand.FreeStuffModule.GiveAdsHardToPlayer(_def.Id);
                } else {
                    SharedLogicCommand.FreeStuffModule.GiveAdsSoftToPlayer(_def.Id);
                }
                RecieveAdsItem();
            }, "freeHardCurrency");
            return true;
        }

        private void RecieveAdsItem()
        {
            _updateProvider.StartCoroutine(AdsCooldownCoroutine());
            ShowRewardMessage();
            // The statistic records the name of whichever screen is on top when the ad finishes.
            GameStatistics.OnVideoWatched(_gui.TopScreen.name, "FreeMoney", _def.Id);
        }

        private IEnumerator AdsCooldownCoroutine()
        {
            // Read once first, so a cooldown that has already ended skips the loop.
            _timeLeft = _freeStuffModule.RemainingToOpenTime(_moneyType, _sharedTime.Now);
            while (_timeLeft.TotalSeconds > 0) {
                _timeLeft = _freeStuffModule.RemainingToOpenTime(_moneyType, _sharedTime.Now);

                _stringBuilder.Length = 0;
                if (_timeLeft.Hours > 0) {
                    _stringBuilder.ConcatFormat(timeFormatNoTextHours, _timeLeft.Hours, _timeLeft.Minutes, _timeLeft.Seconds);
                } else {
                    _stringBuilder.ConcatFormat(timeFormatNoText, _timeLeft.Minutes, _timeLeft.Seconds);
                }
                Price.SetText(_stringBuilder);
                yield return _timerUpdateStep;
                // Ends the loop once this item is destroyed, since the coroutine runs on
                // _updateProvider.
                if (this == null)
                    yield break;
            }

            _stringBuilder.Length = 0;
            // Once the ad cooldown is over, the watch-ad label is written if the daily reward is
            // still on cooldown.
            if (_freeStuffModule.IsOnDailyCooldown(_moneyType, _sharedTime.Now)) {
                _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color> <sprite name=TV-Icon>", _localizationData.Get("WhatchAd"));
            }
            Price.SetText(_stringBuilder);
        }

        private IEnumerator DailyCooldownCoroutine()
        {
            _timeLeft = TimeSpan.FromTicks(_playerIdentity.TimeUntilDayEnds);
            // Waits in unscaled real time until the player's day ends, then shows the free label.
            yield return new WaitForSecondsRealtime((float)_timeLeft.TotalSeconds);
            if (this == null)
                yield break;

            _stringBuilder.Length = 0;
            _stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>", _localizationData.Get("free"));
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
