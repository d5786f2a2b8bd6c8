using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A daily deal of the token shop: Amount tokens of the car or weapon ItemId for Price in Currency.
	/// </summary>
	[Serializable]
	public class TokenShopItemDef
	{
		public string Id;
		public string ItemId;
		public int Amount;
		public int Price;
		public MoneyType Currency;
	}
}
