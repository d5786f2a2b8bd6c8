/*
 * Grants free chests, hard money and soft money to a player through two separate gates per reward:
 * a daily claim that reopens after TimeUntilDayEnds, and an ad claim with a fixed four-hour
 * cooldown. Daily gates store the tick at which the next claim is allowed. Ad gates store the tick
 * of the last claim, and availability comes from elapsed time divided by the cooldown. Each shared
 * command checks its gate against CommandTimestamp, updates state and hands the reward to the
 * chest or money module. The public queries read the same state for any given time, so callers can
 * show what is claimable and how long is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonExSerializer;
using log4net;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicWrapper;
using S;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    public class FreeStuffModule : SharedLogicModule<FreeStuffModuleState>
    {
#pragma warning disable 649
        /// <summary>
        /// These fields are filled by UnityDI injection rather than assigned in code, which is why
        /// warning 649 (field never assigned) is suppressed around them.
        /// </summary>
        [Dependency] private DesertWarsChestModule _desertWarsChestModule;
        [Dependency] private List<BankCardsDef> _bankCardsDefs;
        [Dependency] private List<SoftMoneyShopItemDef> _softMoneyItemDefs;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private PlayerIdentity _playerIdentity;
#pragma warning restore 649
        private static readonly ILog Log = LogManager.GetLogger(typeof(FreeStuffModule));
        public enum CooldownTypes
        {
            Chest,
            Hard,
            Soft
        }

        /// <summary>
        /// Scheduled with the reward type each time an ad claim passes its cooldown check; dispatch
        /// goes through the ScheduledActionCaller passed in the constructor.
        /// </summary>
        public ScheduledAction<CooldownTypes> OnAdsStuffClaimed;

        private readonly TimeSpan DailyChestCooldownDuration = TimeSpan.FromDays(1);
        private readonly TimeSpan DailyHardCooldownDuration = TimeSpan.FromDays(1);
        /// <summary>
        /// Ad cooldowns returned by GetCooldown; each is four hours, that is 14400 seconds or
        /// 144,000,000,000 ticks.
        /// </summary>
        private readonly TimeSpan AdsChestCooldownDuration = TimeSpan.FromHours(4);
        private readonly TimeSpan AdsHardCooldownDuration = TimeSpan.FromHours(4);
        private readonly TimeSpan AdsSoftCooldownDuration = TimeSpan.FromHours(4);
        

        public FreeStuffModule()
        {
            OnAdsStuffClaimed = new ScheduledAction<CooldownTypes>(ScheduledActionCaller);
        }
        
        /// <summary>
        /// Zero in every field makes all rewards claimable at once: a daily deadline of tick 0 is
        /// already past, and an ad timestamp of tick 0 (DateTime.MinValue) puts elapsed time far
        /// beyond four hours.
        /// </summary>
        public override void MakeDefaultState()
        {
            base.MakeDefaultState();
            State.AllowedDailyChestTimestamp = 0;
            State.AllowedDailyHardTimestamp = 0;
            State.AllowedDailySoftTimestamp = 0;
            State.LastAdsChestTimestamp = 0;
            State.LastAdsHardMoneyTimestamp = 0;
            State.LastAdsSoftMoneyTimestamp = 0;
        }

        [SharedCommand]
        internal List<ChestsRewardDef> GiveDailyChestToPlayer(string chestTag)
        {
            
            // The stored value is a deadline, not a last-claim time: the claim returns null while
            // the deadline is in the future and is allowed from the exact tick it is reached. The
            // new deadline is the command tick plus TimeUntilDayEnds.
            if (State.AllowedDailyChestTimestamp - CommandTimestamp.Ticks > 0) return null;
            State.AllowedDailyChestTimestamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;

            return _desertWarsChestModule.GiveChestByTag(chestTag);
        }

        [SharedCommand]
        internal List<ChestsRewardDef> GiveAdsChestToPlayer(string chestTag)
        {
            // The claim time is recorded and the event scheduled before the chest is handed out.
            if(IsOnAdsCooldown(CooldownTypes.Chest, CommandTimestamp)) return null;
            State.LastAdsChestTimestamp = CommandTimestamp.Ticks;
            OnAdsStuffClaimed.Schedule(CooldownTypes.Chest);
            return _desertWarsChestModule.GiveChestByTag(chestTag);
        }

        [SharedCommand]
        internal void GiveDailyHardToPlayer(string id)
        {
            if (State.AllowedDailyHardTimestamp - CommandTimestamp.Ticks > 0) return;
            
            // The lookup throws for an unknown or non-free id before money is added or the
            // deadline moves, so a bad id leaves the daily claim open. The grant is Amount plus
            // FreeAmount, e.g. 50 + 10 gives 60.
            var giveMoneyItem = GetBankCardsDefByID(id);
            _moneyModule.AddReal(giveMoneyItem.Amount + giveMoneyItem.FreeAmount);
            State.AllowedDailyHardTimestamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
        }

        [SharedCommand]
        internal void GiveAdsHardToPlayer(string id)
        {
            // As in the daily variant, a failed def lookup throws before any state changes; the
            // claim time is stored and the event scheduled only after AddReal.
            if(IsOnAdsCooldown(CooldownTypes.Hard, CommandTimestamp)) return;
            var giveMoneyItem = GetBankCardsDefByID(id);
            _moneyModule.AddReal(giveMoneyItem.Amount + giveMoneyItem.FreeAmount);
            State.LastAdsHardMoneyTimestamp = CommandTimestamp.Ticks;
            OnAdsStuffClaimed.Schedule(CooldownTypes.Hard);
        }

        [SharedCommand]
        internal void GiveDailySoftToPlayer(string id)
        {
            if (State.AllowedDailySoftTimestamp - CommandTimestamp.Ticks > 0) return;
            
            // Same deadline rules as the daily hard claim, but the def comes from the soft-money
            // shop list and the grant goes to AddIngame.
            var giveMoneyItem = GetSoftMoneyDefById(id);
            _moneyModule.AddIngame(giveMoneyItem.Amount + giveMoneyItem.FreeAmount);
            State.AllowedDailySoftTimestamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
        }

        [SharedCommand]
        internal void GiveAdsSoftToPlayer(string id)
        {
            if(IsOnAdsCooldown(CooldownTypes.Soft, CommandTimestamp)) return;
            var giveMoneyItem = GetSoftMoneyDefById(id);
            _moneyModule.AddIngame(giveMoneyItem.Amount + giveMoneyItem.FreeAmount);
            State.LastAdsSoftMoneyTimestamp = CommandTimestamp.Ticks;
            OnAdsStuffClaimed.Schedule(CooldownTypes.Soft);
        }

        /// <summary>
        /// A ratio below 1 means the full cooldown has not passed. A current time earlier than the
        /// stored claim gives a negative ratio and also counts as on cooldown.
        /// </summary>
        public bool IsOnAdsCooldown(CooldownTypes type, DateTime currentTime)
        {
            return NormalizedCooldown(type, currentTime) < 1f;
        }

        public bool IsOnDailyCooldown(CooldownTypes type, DateTime now)
        {
            // An enum value outside the three cases leaves the deadline at 0, which reads as not
            // on cooldown.
            var deadline = 0L;
            switch (type)
            {
                case CooldownTypes.Chest:
                    deadline = State.AllowedDailyChestTimestamp;
                    break;
                case CooldownTypes.Hard:
                    deadline = State.AllowedDailyHardTimestamp;
                    break;
                case CooldownTypes.Soft:
                    deadline = State.AllowedDailySoftTimestamp;
                    break;
            }

            var deadLineDate = new DateTime(deadline);
            // Only strictly positive time counts as locked, matching the > 0 test in the Give
            // commands.
            return (deadLineDate - now).TotalSeconds > 0;
        }

        public bool HasAnyFreeStuff(DateTime now)
        {
            // Covers only chest and hard money; soft money is checked separately by
            // HasFreeSoftMoney.
            return !IsOnDailyCooldown(CooldownTypes.Chest, now) || !IsOnDailyCooldown(CooldownTypes.Hard, now) || 
                   !IsOnAdsCooldown(CooldownTypes.Chest, now) || !IsOnAdsCooldown(CooldownTypes.Hard, now);
        }
        public bool HasFreeCrate(DateTime now)
        {
            return !IsOnDailyCooldown(CooldownTypes.Chest, now) || !IsOnAdsCooldown(CooldownTypes.Chest, now);
        }

        public bool HasFreeMoney(DateTime now)
        {
            return !IsOnDailyCooldown(CooldownTypes.Hard, now) || !IsOnAdsCooldown(CooldownTypes.Hard, now);
        }
        
        public bool HasFreeSoftMoney(DateTime now)
        {
            return !IsOnDailyCooldown(CooldownTypes.Soft, now) || !IsOnAdsCooldown(CooldownTypes.Soft, now);
        }
        
        /// <summary>
        /// Time until the ad cooldown ends, ignoring the daily gate. With the last claim at 10:00
        /// and now 12:30 it gives 1:30; at 15:00 it gives -1:00, so the value turns negative once
        /// the claim is open.
        /// </summary>
        public TimeSpan RemainingToOpenTime(CooldownTypes type, DateTime currentTime)
        {
            var timeSpan = new DateTime(GetLastTimeStamp(type) + GetCooldownInTicks(type)) - currentTime;
            return timeSpan;
        }

        private BankCardsDef GetBankCardsDefByID(string id)
        {
            // Only a free card: the last '_' part of its id is "free", as the shop's tile reads it.
            var giveMoneyItem = _bankCardsDefs.FirstOrDefault(c => c.Id == id && c.Id.Split('_').Last() == "free");

            // Thrown when the id is absent or not a free card; the Give commands rely on this to
            // stop before granting anything.
            if (giveMoneyItem == null) throw new Exception($"Free item def with id '{id}' not found");
            return giveMoneyItem;
        }
        
        private SoftMoneyShopItemDef GetSoftMoneyDefById(string id)
        {
            // Here freeness is the IsFree flag, not an id suffix as for bank cards.
            var giveMoneyItem = _softMoneyItemDefs.FirstOrDefault(c => c.Id == id && c.IsFree);

            if (giveMoneyItem == null) throw new Exception($"Free item def with id '{id}' not found");
            return giveMoneyItem;
        }

        private float NormalizedCooldown(CooldownTypes type, DateTime currentTime)
        {
            // Elapsed seconds over cooldown seconds. A claim one hour ago gives 3600 / 14400 =
            // 0.25, still on cooldown; after four hours the ratio reaches 1.0 and the claim
            // reopens.
            var result = (float)GetTimeSinceStartCooldown(type, currentTime).TotalSeconds / GetCooldownInSeconds(type);
            return result;
        }

        private TimeSpan GetTimeSinceStartCooldown(CooldownTypes type, DateTime currentTime)
        {
            DateTime lastTimeStamp;
            switch (type)
            {
                case CooldownTypes.Chest:
                    lastTimeStamp = new DateTime(State.LastAdsChestTimestamp);
                    break;
                case CooldownTypes.Hard:
                    lastTimeStamp = new DateTime(State.LastAdsHardMoneyTimestamp);
                    break;
                case CooldownTypes.Soft:
                    lastTimeStamp = new DateTime(State.LastAdsSoftMoneyTimestamp);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            return currentTime - lastTimeStamp;
        }

        private TimeSpan GetCooldown(CooldownTypes type)
        {
            switch (type)
            {
                case CooldownTypes.Chest:
                    return AdsChestCooldownDuration;
                case CooldownTypes.Hard:
                    return AdsHardCooldownDuration;
                case CooldownTypes.Soft:
                    return AdsSoftCooldownDuration;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// RemainingToOpenTime adds this directly to a stored tick value.
        /// </summary>
        public long GetCooldownInTicks(CooldownTypes type)
        {
            return GetCooldown(type).Ticks;
        }

        public float GetCooldownInSeconds(CooldownTypes type)
        {
            return (float) GetCooldown(type).TotalSeconds;
        }

        private long GetLastTimeStamp(CooldownTypes type)
        {
            switch (type)
            {
                case CooldownTypes.Chest:
                    return State.LastAdsChestTimestamp;
                case CooldownTypes.Hard:
                    return State.LastAdsHardMoneyTimestamp;
                case CooldownTypes.Soft:
                    return State.LastAdsSoftMoneyTimestamp;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        [SharedCommand]
        internal void DebugResetCooldown()
        {
            // Outside debug settings the command does nothing. In debug, all six values go back to
            // the default-state zero, reopening every daily and ad claim.
            if(!SharedLogicSettings.IsDebug) return;
            State.LastAdsChestTimestamp = 0;
            State.LastAdsHardMoneyTimestamp = 0;
            State.LastAdsSoftMoneyTimestamp = 0;

            State.AllowedDailyChestTimestamp = 0;
            State.AllowedDailyHardTimestamp = 0;
            State.AllowedDailySoftTimestamp = 0;
        }
    }
}
