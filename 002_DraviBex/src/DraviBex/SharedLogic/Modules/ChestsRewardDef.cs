using System;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A reward a chest, a quest or a pack can give: ItemType says what, ItemId which, Amount how much.
	/// </summary>
	[MessagePackObject]
	[Serializable]
	public class ChestsRewardDef
	{
		[Key(0)]
		public string Id;

		[Key(1)]
		public string Description;

		[Key(2)]
		public string ItemType;

		[Key(3)]
		public int Amount;

		[Key(4)]
		public string ItemId;

		[Key(5)]
		public bool UseRarityAndTier;

		[Key(6)]
		public int Rarity;

		[Key(7)]
		public int Tier;

		[Key(8)]
		public bool UseMaxPlayerTier;

		[Key(9)]
		public string Tag;

		[Key(10)]
		public int MaxAmount;

		public ChestsRewardDef Copy()
		{
			return (ChestsRewardDef)MemberwiseClone();
		}
	}
}
