/*
 * Manages four chest slots and a paid chest roll, all kept in one shared state object. Chests are
 * handed out in a fixed, cyclic order that skips one-time entries after the first lap. A chest is
 * put into a free slot by AddChest, timed by StartOpeningChest, and finished either by
 * TryOpenChest once its time has run out or by paying through
 * TryInstantOpenAndGiveRewardsFromChest. Ad views shorten the timer and use up speed-ups, which
 * come back over time. RollForChest spends chest coins at a price that rises with each roll, and
 * ResetPrice brings the price back down once per player day.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DraviBex.Serialization;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// One entry in the ordered chest sequence. When IsOneTime is set, IncrementChestIndex selects
    /// the entry only while CurrentLapInChestMap is 0, that is, on the first pass through the list.
    /// </summary>
    [Serializable]
    public class ChestOrderDef
    {
        public string Id;
        public string ChestTag;
        public bool IsOneTime;
    }

    public class ChestSlotsModule : SharedLogicModule<ChestsSlotsState>
    {
        /// <summary>
        /// Chest sequence read at State.CurrentChestOrderIndex. The SerializedState setter keeps
        /// that index inside this list's bounds.
        /// </summary>
        [GooglePageRef("ChestsOrder")] [UnityDI.Dependency] private List<ChestOrderDef> _chestOrder;
        [UnityDI.Dependency] private List<ChestDef> _chestDefs;

        [UnityDI.Dependency] private DesertWarsChestModule _chestModule;
        [UnityDI.Dependency] private MoneyModule _moneyModule;
        [UnityDI.Dependency] private ExperienceModule _experienceModule;
        [UnityDI.Dependency] private RandomModule _randomModule;
        [UnityDI.Dependency] private DesertWarsQuestsModule _questModule;
        [UnityDI.Dependency] private PremiumModule _premiumModule;
        [Dependency] private PlayerIdentity _playerIdentity;
        [UnityDI.Dependency] private TutorialModule _tutorialModule;

        /// <summary>
        /// Roll prices indexed by State.ChestsToday and clamped to the last entry, so any count
        /// from 9 upward costs 2500.
        /// </summary>
        public int[] chestPrices = {150, 200, 300, 400, 500, 1000, 1500, 2000, 2500, 2500};
        private const byte MaxSlotsCount = 4;
        private const byte MaxAdsSpeedUps = 4;
        /// <summary>
        /// Five hours are taken off a running chest timer for each ad view.
        /// </summary>
        private long _reducingByAdTicks = TimeSpan.FromHours(5).Ticks;
        private long _adCoolDown = TimeSpan.FromSeconds(15).Ticks;
        /// <summary>
        /// At least one day must pass between ad chests.
        /// </summary>
        private long _adsChestCooldown = TimeSpan.FromDays(1).Ticks;
        /// <summary>
        /// Minutes needed to win back one ad speed-up.
        /// </summary>
        private const float SpeedUpIncrementCooldown = 15f; // minutes

        public ScheduledAction OnSlotsChanged = new ScheduledAction(ScheduledActionCaller);
        public ScheduledAction OnChestOpened = new ScheduledAction(ScheduledActionCaller);
        public ScheduledAction OnFailedToReduceTimeByMoney = new ScheduledAction(ScheduledActionCaller);

        public override void MakeDefaultState()
        {
            // Every slot starts in its default, empty state, and speed-ups start at the maximum.
            State = new ChestsSlotsState
            {
                ChestsSlotsInfo = new ChestSlotInfo[MaxSlotsCount],
            };
            State.SpeedUps = MaxAdsSpeedUps;
        }

        public override byte[] SerializedState
        {
            get { return Serializer.Serialize(State); }

            set
            {
                State = Serializer.Deserialize<ChestsSlotsState>(value);
                // If loaded state points past the end of a shorter chest order list, the index is
                // moved to the last entry so that GetCurrentChestTag stays in range.
                if (State.CurrentChestOrderIndex >= _chestOrder.Count)
                {
                    State.CurrentChestOrderIndex = _chestOrder.Count - 1;
                }
            }
        }

        public bool IsOpeningChest(int slotIndex, DateTime now)
        {
            ChestSlotInfo state = State.ChestsSlotsInfo[slotIndex];
            // A chest counts as opening only while its end time is still ahead of now. Once the
            // timer runs out this returns false even though IsOpening stays set.
            return state.HasChest && state.IsOpening && state.OpenEndTimeStamp - now.Ticks > 0;
        }

        public bool IsAnyOpeningChests(DateTime now)
        {
            // Timers that have run out are ignored here, so a finished but unclaimed chest does
            // not block StartOpeningChest.
            return State.ChestsSlotsInfo.Any(c => c.HasChest && c.IsOpening && c.OpenEndTimeStamp - now.Ticks > 0);
        }

        public bool AddChest()
        {
            // Takes the first empty slot. When every slot is full, nothing changes and the chest
            // order does not move on.
            int index = Array.FindIndex(State.ChestsSlotsInfo, s => !s.HasChest);
            if (index != -1)
            {
                State.ChestsSlotsInfo[index].HasChest = true;
                State.ChestsSlotsInfo[index].IsOpening = false;
                State.ChestsSlotsInfo[index].ChestTag = GetCurrentChestTag();
                // The tag is read before the index advances, so the next chest gets the next entry
                // in the order.
                IncrementChestIndex();

                OnSlotsChanged.Schedule();
                return true;
            }

            return false;
        }

        public int GetCurrentChestPrice()
        {
            // Example: with ChestsToday equal to 3 the price is 400, and with 12 the index is
            // clamped to 9, giving 2500.
            int price = chestPrices[LordaraMathf.Min(State.ChestsToday, chestPrices.Length - 1)];
            return price;
        }

        public bool CanRollForChest()
        {
            int price = GetCurrentChestPrice();
            return _moneyModule.ChestCoins >= price;
        }

        [SharedCommand]
        internal void ResetPrice()
        {
            // Does nothing until NextResetTimestamp has been reached.
            if (!CanResetPrice(CommandTimestamp)) return;

            // Each occupied slot is emptied and refunded from the price table by its position
            // among the emptied slots. For example, two filled slots return 150 + 200 = 350 coins.
            // The order index also steps back by one for each emptied slot, stopping at 0.
            int chestId = 0;
            for (int i = 0; i < State.ChestsSlotsInfo.Length; i++)
            {
                if (State.ChestsSlotsInfo[i].HasChest)
                {
                    State.ChestsSlotsInfo[i].HasChest = false;
                    _moneyModule.AddChestCoins(chestPrices[chestId]);
                    chestId++;
                    if (State.CurrentChestOrderIndex > 0)
                    {
                        State.CurrentChestOrderIndex--;
                    }
                }
            }

            // The next reset is set to the end of the player's day. Setting ChestsToday to zero
            // brings the roll price back to 150.
            State.NextResetTimestamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
            State.ChestsToday = 0;
        }

        public TimeSpan RemainTime(DateTime now)
        {
            // Goes negative once the reset time has passed.
            return new DateTime(State.NextResetTimestamp) - now;
        }

        public bool CanResetPrice(DateTime currentTime)
        {
            return State.NextResetTimestamp <= currentTime.Ticks;
        }

        [SharedCommand]
        internal List<ChestsRewardDef> RollForChest()
        {
            int price = GetCurrentChestPrice();
            // With too few coins, this returns null and leaves the state unchanged.
            if (_moneyModule.ChestCoins >= price)
            {
                // The count goes up before the coins are spent, so only the next roll pays the
                // higher price.
                State.ChestsToday++;
                _moneyModule.SpendChestCoins(price);

                string chestType = GetCurrentChestTag();
                IncrementChestIndex();

                _questModule.IncrementQuestByType("OpenChest", 1);
                _tutorialModule.SetChestOpened();
                OnChestOpened.Schedule();
                return _chestModule.GiveChestByTag(chestType);
            }

            return null;
        }

        [SharedCommand]
        internal bool StartOpeningChest(int slotIndex)
        {
            // Fails if the slot is empty or another chest's timer is still running.
            if (SlotIsEmpty(slotIndex) || IsAnyOpeningChests(CommandTimestamp))
            {
                return false;
            }

            State.ChestsSlotsInfo[slotIndex].IsOpening = true;
            // End time is now plus the chest's OpenTimeSeconds in ticks. For example, 3600 seconds
            // adds 36,000,000,000 ticks. Single throws unless exactly one ChestDef has this tag.
            State.ChestsSlotsInfo[slotIndex].OpenEndTimeStamp = CommandTimestamp.Ticks +
                                                                (long) (_chestDefs
                                                                            .Single(c => c.Tag ==
                                                                                         State.ChestsSlotsInfo[
                                                                                             slotIndex]
                                                                                             .ChestTag)
                                                                            .OpenTimeSeconds * TimeSpan.TicksPerSecond);
            OnSlotsChanged.Schedule();
            return true;
        }

        [SharedCommand]
        internal List<ChestsRewardDef> TryOpenChest(int slotIndex, bool isPremium)
        {
            // The premium discount applies only when the caller asks for it and the subscription
            // check passes.
            isPremium = _premiumModule.SubscriptionCheck() && isPremium;

            // A slot that has not started opening reports its full duration, so it only opens here
            // if that duration is zero. An empty slot makes RemainingToOpenTime throw.
            if (RemainingToOpenTime(slotIndex, new DateTime(CommandTimestamp.Ticks), isPremium).TotalSeconds <= 0)
            {
                string chestId = State.ChestsSlotsInfo[slotIndex].ChestTag;
                State.ChestsSlotsInfo[slotIndex].HasChest = false;
                State.ChestsSlotsInfo[slotIndex].IsOpening = false;

                OnSlotsChanged.Schedule();

                _questModule.IncrementQuestByType("OpenChest", 1);

                return _chestModule.GiveChestByTag(chestId);
            }

            return null;
        }

        [SharedCommand]
        internal List<ChestsRewardDef> TryInstantOpenAndGiveRewardsFromChest(int slotIndex, bool isPremium)
        {
            // Same premium gating as TryOpenChest.
            isPremium = _premiumModule.SubscriptionCheck() && isPremium;
            if (SlotIsEmpty(slotIndex))
            {
                throw new Exception("Nothing to open in slot: " + slotIndex);
            }

            // The price is based on how much of the timer is left. If Buy fails, the slot is left
            // as it was and null is returned.
            if (_moneyModule.Buy("Instant", MoneyModule.PurchaseType.CHEST, 0,
                GetPriceForReducingByMoney(slotIndex, CommandTimestamp, isPremium)))
            {
                string chestId = State.ChestsSlotsInfo[slotIndex].ChestTag;
                ChestDef chestDef = _chestModule.GetChestByTag(chestId);
                State.ChestsSlotsInfo[slotIndex].HasChest = false;
                State.ChestsSlotsInfo[slotIndex].IsOpening = false;

                OnSlotsChanged.Schedule();

                _questModule.IncrementQuestByType("OpenChest", 1);

                return _chestModule.GiveChestByTag(chestId);
            }

            return null;
        }

        [SharedCommand]
        internal void ReduceTimeByAd(int slotIndex)
        {
            // Speed-ups earned over time are added back before the zero check.
            CheckSpeedUpsCooldown();
            if (State.SpeedUps == 0) return;

            if (SlotIsEmpty(slotIndex) || !State.ChestsSlotsInfo[slotIndex].IsOpening)
            {
                throw new Exception("Try to reduce Time in chest from non existed slot " + slotIndex +
                                    " or slot which not started opening");
            }

            if (!AdReduceAvailable(new DateTime(CommandTimestamp.Ticks)))
            {
                return;
            }
            
            // The end time can move earlier than now, which lets TryOpenChest open the chest
            // straight away.
            State.ChestsSlotsInfo[slotIndex].OpenEndTimeStamp -= _reducingByAdTicks;
            // This timestamp is the base for both CheckSpeedUpsCooldown and AdReduceAvailable.
            State.LatTimeAdWatched = CommandTimestamp.Ticks;
            State.SpeedUps--;
            OnSlotsChanged.Schedule();
        }

        private void CheckSpeedUpsCooldown()
        {
            if (State.SpeedUps == MaxAdsSpeedUps)
            {
                return;
            }
            
            // Counts whole 15-minute periods since the last ad and caps the total at the maximum.
            // Example: with 1 speed-up left and 50 minutes passed, that is 3 periods, which brings
            // the count to 4.
            var ticks = CommandTimestamp.Ticks - State.LatTimeAdWatched;
            var increments = ticks / TimeSpan.FromMinutes(SpeedUpIncrementCooldown).Ticks;
            var maxIncrements = MaxAdsSpeedUps - State.SpeedUps;
            if (increments > maxIncrements)
            {
                increments = maxIncrements;
            }
            State.SpeedUps += (int) increments;
        }
        

        [SharedCommand]
        internal void GiveAdsChest()
        {
            // Does nothing while time remains on the cooldown.
            if (GetAdsChestCooldown(CommandTimestamp).Ticks > 0)
            {
                return;
            }

            AddChest();
            // The timestamp is recorded whether or not AddChest found a free slot.
            State.LastTimeAdsChestRecieved = CommandTimestamp.Ticks;
        }

        public string GetCurrentChestTag()
        {
            return _chestOrder[State.CurrentChestOrderIndex].ChestTag;
        }

        /// <summary>
        /// Moves to the next entry, wrapping to index 1 after the last one and adding a lap. After
        /// the first lap, one-time entries are passed over. Example: in [A, B one-time, C], leaving
        /// C moves to B on lap 0, and on later laps moves past B to C. Entry 0 is reached only as
        /// the starting index.
        /// </summary>
        private void IncrementChestIndex()
        {
            int index = State.CurrentChestOrderIndex;
            while (true)
            {
                if (index >= _chestOrder.Count - 1)
                {
                    index = 0;
                    State.CurrentLapInChestMap++;
                }

                var currectDef = _chestOrder[index + 1];
                if (!currectDef.IsOneTime || State.CurrentLapInChestMap == 0)
                {
                    State.CurrentChestOrderIndex = index + 1;
                    return;
                }

                index += 1;
            }
        }

        public List<ChestSlotInfo> GetChestSlotsInfo()
        {
            // Returns a new list built from the slot array.
            return State.ChestsSlotsInfo.ToList();
        }

        public ChestSlotInfo GetSlotInfo(int slotId)
        {
            return State.ChestsSlotsInfo[slotId];
        }

        public int GetPriceForReducingByMoney(int slotIndex, DateTime now, bool isPremium)
        {
            if (SlotIsEmpty(slotIndex))
            {
                throw new Exception("Try to reduce Time in chest from non existed slot ");
            }

            var chestDef = _chestModule.GetChestByTag(State.ChestsSlotsInfo[slotIndex].ChestTag);

            // Cost is ImmediatelyOpenCost times the remaining fraction of the open time, clamped
            // to 0–1, truncated, with a minimum of 1. Example: cost 100, open time 3600 s and 900
            // s left gives 25. A chest that has not started opening costs the full price, or less
            // with premium.
            var cost = (int) (chestDef.ImmediatelyOpenCost *
                LordaraMathf.Clamp(
                    (float) RemainingToOpenTime(slotIndex, now, isPremium).TotalSeconds * 1f / chestDef.OpenTimeSeconds, 0f,
                    1f));
            return LordaraMathf.Max(cost, 1);
        }

        private TimeSpan GetAdCoolDownRemaining(DateTime now)
        {
            // Goes negative once the ad cooldown has passed.
            return TimeSpan.FromTicks(State.LatTimeAdWatched + _adCoolDown - now.Ticks);
        }

        public bool AdReduceAvailable(DateTime now)
        {
            // True while speed-ups remain, or once 15 minutes have passed since the last ad.
            return State.SpeedUps > 0 || now.Ticks > State.LatTimeAdWatched + TimeSpan.FromMinutes(15).Ticks;
        }

        public TimeSpan RemainingToOpenTime(int slotIndex, DateTime now, bool isPremium)
        {
            if (SlotIsEmpty(slotIndex))
            {
                throw new ArgumentOutOfRangeException("slotIndex");
            }

            bool isOpening = State.ChestsSlotsInfo[slotIndex].IsOpening;
            int chestOpenTimeSeconds = _chestDefs
                .Single(c => c.Tag == State.ChestsSlotsInfo[slotIndex].ChestTag).OpenTimeSeconds;

            // A chest that has not started opening reports its full duration, multiplied by the
            // premium factor when premium applies.
            if (!isOpening)
            {
                if (isPremium)
                {
                    chestOpenTimeSeconds = (int) (chestOpenTimeSeconds * PremiumModule.ChestOpenTimeFactor);
                }

                return TimeSpan.FromSeconds(chestOpenTimeSeconds);
            }

            // Time until the stored end, which is negative once the end has passed. With premium,
            // (1 − factor) of the full duration is subtracted as well, so the chest finishes
            // earlier.
            var remaining =
                new DateTime(State.ChestsSlotsInfo[slotIndex].OpenEndTimeStamp) - now;
            if (isPremium)
            {
                remaining -=
                    TimeSpan.FromSeconds(chestOpenTimeSeconds * (1f - PremiumModule.ChestOpenTimeFactor));
            }

            return remaining;
        }

        public bool SlotIsEmpty(int slotIndex)
        {
            return !State.ChestsSlotsInfo[slotIndex].HasChest;
        }

        public bool HasAnyEmptySlots()
        {
            return State.ChestsSlotsInfo.Any(x => !x.HasChest);
        }

        public TimeSpan GetAdsChestCooldown(DateTime now)
        {
            // Goes negative once a day has passed since the last ad chest.
            return TimeSpan.FromTicks(State.LastTimeAdsChestRecieved + _adsChestCooldown - now.Ticks);
        }

        [SharedCommand]
        internal void DebugAddChest()
        {
            // Outside debug builds, this command and the two below do nothing.
            if (!SharedLogicSettings.IsDebug)
            {
                return;
            }

            AddChest();
        }

        [SharedCommand]
        internal void DebugOpenChestByTag(string tag)
        {
            if (!SharedLogicSettings.IsDebug)
            {
                return;
            }

            // Rewards are granted, but not returned to the caller.
            _chestModule.GiveChestByTag(tag);
        }

        [SharedCommand]
        internal void DebugResetSoon()
        {
            if (!SharedLogicSettings.IsDebug)
            {
                return;
            }

            // Lets ResetPrice run five seconds later.
            State.NextResetTimestamp = CommandTimestamp.Ticks + TimeSpan.FromSeconds(5).Ticks;
        }
    }
}
