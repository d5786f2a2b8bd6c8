using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The daily deals: three slots, each selling tokens of a car or a weapon once, for soft or
	/// hard money. New deals come when the player's day ends.
	/// </summary>
	public class TokenShopModule : SharedLogicModule<TokenShopState>
	{
		private const int SlotsCount = 3;
		private const string TokenShopPurchaseType = "TokenShop";
		private static readonly long DebugRefreshDelay = TimeSpan.FromSeconds(10).Ticks;

		[GooglePageRef("TokenShop")] [Dependency] private List<TokenShopItemDef> _itemDefs;
		[Dependency] private Dictionary<string, TokenShopItemDef> _itemDefsDict;
		[Dependency] private MoneyModule _moneyModule;
		[Dependency] private RandomModule _randomModule;
		[Dependency] private PlayerIdentity _playerIdentity;

		public ScheduledAction OnTokenShopRefreshed;

		public TokenShopModule()
		{
			OnTokenShopRefreshed = new ScheduledAction(ScheduledActionCaller);
		}

		/// <summary>
		/// The first deals of the defs, to be refreshed at once.
		/// </summary>
		public override void MakeDefaultState()
		{
			base.MakeDefaultState();
			State.Slots = new TokenShopSlot[SlotsCount];
			for (var i = 0; i < SlotsCount; i++)
			{
				State.Slots[i] = new TokenShopSlot
				{
					ItemDefId = _itemDefs != null && _itemDefs.Count > 0 ? _itemDefs[i % _itemDefs.Count].Id : null
				};
			}
		}

		public TokenShopSlot GetItemInSlot(int slotId)
		{
			return State.Slots[slotId];
		}

		public bool CanRefresh(DateTime now)
		{
			return now.Ticks >= State.NextRefreshTime;
		}

		public TimeSpan RemainingTime(DateTime now)
		{
			return CanRefresh(now) ? TimeSpan.Zero : new TimeSpan(State.NextRefreshTime - now.Ticks);
		}

		public bool IsSeenAfterRefresh()
		{
			return State.IsSeen;
		}

		[SharedCommand]
		internal void SetSeen()
		{
			State.IsSeen = true;
		}

		[SharedCommand]
		internal void BuyCardInSlot(int slotId)
		{
			var slot = State.Slots[slotId];
			if (slot.IsBought)
				return;

			var def = _itemDefsDict[slot.ItemDefId];
			var paid = def.Currency == MoneyType.Soft
				? _moneyModule.Buy(def.ItemId, TokenShopPurchaseType, def.Price, 0)
				: _moneyModule.Buy(def.ItemId, TokenShopPurchaseType, 0, def.Price);
			if (!paid)
				return;

			_moneyModule.AddTokens(def.ItemId, def.Amount);
			slot.IsBought = true;
			OnTokenShopRefreshed.Schedule();
		}

		[SharedCommand]
		internal void RefreshShop()
		{
			if (!CanRefresh(CommandTimestamp))
				return;

			Refresh();
		}

		[SharedCommand]
		internal void DebugRefreshShop()
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			Refresh();
		}

		/// <summary>
		/// Lets the shop refresh a few seconds from now.
		/// </summary>
		[SharedCommand]
		internal void DebugSpeedupRefresh()
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			State.NextRefreshTime = CommandTimestamp.Ticks + DebugRefreshDelay;
		}

		/// <summary>
		/// New deals, different from one another while the defs allow, until the player's day ends.
		/// </summary>
		private void Refresh()
		{
			var chosen = new List<string>();
			for (var i = 0; i < SlotsCount; i++)
			{
				var candidates = _itemDefs.Where(d => !chosen.Contains(d.Id)).ToList();
				if (candidates.Count == 0)
					candidates = _itemDefs;

				var def = candidates[_randomModule.RandomInt(0, candidates.Count)];
				chosen.Add(def.Id);
				State.Slots[i] = new TokenShopSlot { ItemDefId = def.Id };
			}

			State.NextRefreshTime = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
			State.IsSeen = false;
			OnTokenShopRefreshed.Schedule();
		}
	}
}
