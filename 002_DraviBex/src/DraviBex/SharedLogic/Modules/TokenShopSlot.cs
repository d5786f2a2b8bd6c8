using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A slot of the token shop: the deal it holds and whether the player has bought it.
	/// </summary>
	[MessagePackObject]
	public class TokenShopSlot
	{
		[Key(0)]
		public string ItemDefId;

		[Key(1)]
		public bool IsBought;
	}
}
