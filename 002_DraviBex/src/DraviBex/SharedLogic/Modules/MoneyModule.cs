using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The player's money: soft (Ingame), hard (Real), chest coins, and the tokens of each car and
	/// weapon. A purchase pays all its prices or none.
	/// </summary>
	public class MoneyModule : SharedLogicModule<MoneyModuleState>
	{
		/// <summary>
		/// What money was spent on, as the spend events and the analytics name it.
		/// </summary>
		public static class PurchaseType
		{
			public const string UNLOCK = "Unlock";
			public const string CHEST = "Chest";
			public const string UPGRADE_SPEED_UP = "UpgradeSpeedUp";
			public const string RESPAWN = "Respawn";
			public const string SOFT_PACK = "SoftPack";
			public const string PROPERTY = "Property";
		}

		[GooglePageRef("BankCardsDefs")]
		[Dependency]
		private List<BankCardsDef> _bankCardsDefs;
		[GooglePageRef("SoftMoneyShopItems")]
		[Dependency]
		private List<SoftMoneyShopItemDef> _softMoneyShopItemDefs;

		public ScheduledAction OnIngameChanged;
		public ScheduledAction OnRealChanged;
		public ScheduledAction OnChestCoinsChanged;
		public ScheduledAction OnTokenChanged;
		/// <summary>
		/// A purchase failed for want of money: the item, the currency and how much was missing.
		/// </summary>
		public ScheduledAction<string, MoneyType, int> OnOutOfMoney;
		/// <summary>
		/// Money was spent: the item, the purchase type, the currency and the amount.
		/// </summary>
		public ScheduledAction<string, string, MoneyType, int> OnMoneySpent;

		public MoneyModule()
		{
			OnIngameChanged = new ScheduledAction(ScheduledActionCaller);
			OnRealChanged = new ScheduledAction(ScheduledActionCaller);
			OnChestCoinsChanged = new ScheduledAction(ScheduledActionCaller);
			OnTokenChanged = new ScheduledAction(ScheduledActionCaller);
			OnOutOfMoney = new ScheduledAction<string, MoneyType, int>(ScheduledActionCaller);
			OnMoneySpent = new ScheduledAction<string, string, MoneyType, int>(ScheduledActionCaller);
		}

		public int Ingame
		{
			get { return State.Ingame; }
		}

		public int Real
		{
			get { return State.Real; }
		}

		public int ChestCoins
		{
			get { return State.ChestCoins; }
		}

		public int Tokens(string itemId)
		{
			int amount;
			return State.Tokens.TryGetValue(itemId, out amount) ? amount : 0;
		}

		public void AddIngame(int amount)
		{
			State.Ingame += amount;
			OnIngameChanged.Schedule();
		}

		public void AddReal(int amount)
		{
			State.Real += amount;
			OnRealChanged.Schedule();
		}

		public void AddChestCoins(int amount)
		{
			State.ChestCoins += amount;
			OnChestCoinsChanged.Schedule();
		}

		public void SpendChestCoins(int amount)
		{
			State.ChestCoins -= amount;
			OnChestCoinsChanged.Schedule();
		}

		public void AddTokens(string itemId, int amount)
		{
			State.Tokens[itemId] = Tokens(itemId) + amount;
			OnTokenChanged.Schedule();
		}

		public bool Buy(string itemId, string purchaseType, int ingamePrice, int realPrice)
		{
			return Buy(itemId, purchaseType, ingamePrice, realPrice, new KeyValuePair<string, int>(null, 0));
		}

		/// <summary>
		/// Pays the soft, hard and token prices together, or nothing when one of them is more than
		/// the player has.
		/// </summary>
		public bool Buy(string itemId, string purchaseType, int ingamePrice, int realPrice, KeyValuePair<string, int> tokenItemPrice)
		{
			if (State.Ingame < ingamePrice)
			{
				OnOutOfMoney.Schedule(itemId, MoneyType.Soft, ingamePrice - State.Ingame);
				return false;
			}
			if (State.Real < realPrice)
			{
				OnOutOfMoney.Schedule(itemId, MoneyType.HardMoney, realPrice - State.Real);
				return false;
			}
			if (tokenItemPrice.Value > 0 && Tokens(tokenItemPrice.Key) < tokenItemPrice.Value)
				return false;

			if (ingamePrice > 0)
			{
				State.Ingame -= ingamePrice;
				OnIngameChanged.Schedule();
				OnMoneySpent.Schedule(itemId, purchaseType, MoneyType.Soft, ingamePrice);
			}
			if (realPrice > 0)
			{
				State.Real -= realPrice;
				OnRealChanged.Schedule();
				OnMoneySpent.Schedule(itemId, purchaseType, MoneyType.HardMoney, realPrice);
			}
			if (tokenItemPrice.Value > 0)
			{
				State.Tokens[tokenItemPrice.Key] -= tokenItemPrice.Value;
				OnTokenChanged.Schedule();
			}
			return true;
		}

		/// <summary>
		/// Adds the money of a bank pack bought in the store.
		/// </summary>
		public void ProceedPack(string bankCardsDefId)
		{
			var pack = _bankCardsDefs.First(p => p.Id == bankCardsDefId);
			AddReal(pack.Amount + pack.FreeAmount);
		}

		[SharedCommand]
		internal bool TryToSpend(string itemId, string purchaseType, int ingamePrice, int realPrice)
		{
			return Buy(itemId, purchaseType, ingamePrice, realPrice);
		}

		/// <summary>
		/// Buys a pack of soft money for its price, in the currency the pack names.
		/// </summary>
		[SharedCommand]
		internal void BuySoftPack(string softPackDefId)
		{
			var pack = _softMoneyShopItemDefs.First(p => p.Id == softPackDefId);
			var ingamePrice = pack.PriceType == MoneyType.Soft ? pack.PriceCost : 0;
			var realPrice = pack.PriceType == MoneyType.HardMoney ? pack.PriceCost : 0;
			if (!Buy(softPackDefId, PurchaseType.SOFT_PACK, ingamePrice, realPrice))
				return;

			AddIngame(pack.Amount + pack.FreeAmount);
		}

		[SharedCommand]
		internal void DebugAddSoft(int count)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			AddIngame(count);
		}

		[SharedCommand]
		internal void DebugAddHard(int count)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			AddReal(count);
		}

		[SharedCommand]
		internal void DebugAddChestCoins(int count)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			AddChestCoins(count);
		}

		[SharedCommand]
		internal void DebugAddTokens(string id, int count)
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			AddTokens(id, count);
		}
	}
}
