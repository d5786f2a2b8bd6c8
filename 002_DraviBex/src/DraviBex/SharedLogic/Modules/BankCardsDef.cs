using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A pack of the bank, by its store id: how much money it gives.
	/// </summary>
	[Serializable]
	public class BankCardsDef
	{
		public string Id;
		public int Amount;
		public int FreeAmount;
		/// <summary>
		/// The money the pack gives; a pack of tokens names its car or weapon in ItemId instead.
		/// </summary>
		public MoneyType MoneyType;
		public string ItemId;
		/// <summary>
		/// A pack of tokens that unlocks its item.
		/// </summary>
		public bool IsUnlockPack;
		public string Icon;
		/// <summary>
		/// Sold only to the players of the experiment group.
		/// </summary>
		public bool IsABTested;
		public bool IsMostPopular;
		public bool IsBestOffer;
	}
}
