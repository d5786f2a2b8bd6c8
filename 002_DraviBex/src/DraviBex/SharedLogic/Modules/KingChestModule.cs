/*
 * Tracks crown stars toward a chest that opens at 25. AddStar counts up while no cooldown is
 * active. Once the count is full, TryOpenChest clears the stars, blocks collection until the
 * player's day ends and announces the wait in seconds. It then grants the next chest from the
 * sheet-defined order. Order position and lap count persist in KingChestState.
 */
using MessagePack;
using DraviBex.Serialization;
using DraviBex.ServerShared;
using DraviBex.SharedLogicBase;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using log4net;

namespace DraviBex.SharedLogic.Modules
{
	public class KingChestModule : SharedLogicModule<KingChestState>
	{
		public const string ChestTag = "chest_crown";
		public const int MaxStars = 25;

		[GooglePageRef("KingChestsOrder")]
		[Dependency]
		private List<KingChestOrderDef> _chestOrder;

		[Dependency]
		private DesertWarsChestModule _chestModule;

		[Dependency]
		private PlayerIdentity _playerIdentity;

		public ScheduledAction<long> OnKingChestColdownStarted;

		public TimeSpan cooldown = new TimeSpan();

		public KingChestModule()
		{
			OnKingChestColdownStarted = new ScheduledAction<long>(ScheduledActionCaller);
		}

		public override void MakeDefaultState()
		{
			base.MakeDefaultState();
			State.AddStarsAllowedTimeStamp = 0;
		}

		internal void AddStar()
		{
			// Stars added during cooldown are dropped, and the count stops at MaxStars.
			if (IsInCooldown(CommandTimestamp))
			{
				return;
			}
			if (State.Stars < MaxStars)
			{
				State.Stars += 1;
			}
		}

		public int Stars
		{
			get { return State.Stars; }
		}

		public bool CanOpen()
		{
			return State.Stars == MaxStars;
		}

		public TimeSpan RemainedTimeToAllowStarCollection(DateTime now)
		{
			return new DateTime(State.AddStarsAllowedTimeStamp) - now;
		}

		private string GetNextChestTag()
		{
			// Example: order A (one-time), B, C with a stored index of 3. The index wraps to 0 and
			// the lap rises to 1. A is skipped because one-time entries count only on lap 0, so B
			// is returned and index 2 is stored.
			int orderId = State.CurrentChestOrderIndex;
			while (true)
			{
				if (orderId >= _chestOrder.Count)
				{
					orderId = 0;
					State.CurrentLapInChestMap++;
				}

				KingChestOrderDef chestOrder = _chestOrder[orderId];
				if (!chestOrder.IsOneTime || State.CurrentLapInChestMap == 0)
				{
					State.CurrentChestOrderIndex = orderId + 1;
					return _chestOrder[orderId].ChestTag;
				}

				orderId++;
			}
		}

		[SharedCommand]
		internal List<ChestsRewardDef> TryOpenChest()
		{
			if (State.Stars == MaxStars)
			{
				State.Stars = 0;
				State.AddStarsAllowedTimeStamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
				// TimeUntilDayEnds is in ticks; dividing by TicksPerSecond gives whole seconds for
				// the event.
				var timeOutInSec = _playerIdentity.TimeUntilDayEnds / TimeSpan.TicksPerSecond;
				OnKingChestColdownStarted.Schedule(timeOutInSec);

				var nextChestTag = GetNextChestTag();
				return _chestModule.GiveChestByTag(nextChestTag);
			}
			return null;
		}

		[SharedCommand]
		internal void DebugGetAllStars()
		{
			if (!SharedLogicSettings.IsDebug)
			{
				return;
			}

			State.Stars = MaxStars;
		}

		public bool IsInCooldown(DateTime now)
		{
			// A zero timestamp is DateTime.MinValue, so a fresh state is never in cooldown.
			var p = new DateTime(State.AddStarsAllowedTimeStamp);
			cooldown = p - now;
			return cooldown.TotalSeconds > 0;
		}
	}
}
