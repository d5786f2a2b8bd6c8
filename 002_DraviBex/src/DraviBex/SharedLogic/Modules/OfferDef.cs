using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// An offer: a set of rewards sold for the store product BankId, or given free, for Duration
	/// seconds once it is offered. An offer with an ItemId is offered when that item is unlocked;
	/// the others from player level Level on.
	/// </summary>
	[Serializable]
	public class OfferDef
	{
		public string Id;
		public string BankId;
		public OfferType OfferType;
		public string ItemId;
		public int Level;
		public int Duration;
		public bool IsFree;
		public int Discount;
		public string Name;
		public string BannerName;
		public string Icon;
		public string ButtonIcon;
		public string RewardId;
		public string RewardId2;
		public string RewardId3;
		public string RewardId4;
		public string RewardId5;
	}
}
