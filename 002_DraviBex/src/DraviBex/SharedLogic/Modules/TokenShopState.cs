using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class TokenShopState
	{
		[Key(0)]
		public TokenShopSlot[] Slots;

		/// <summary>
		/// When (in ticks) the shop may get new deals.
		/// </summary>
		[Key(1)]
		public long NextRefreshTime;

		/// <summary>
		/// Whether the player has looked at the deals since they were last refreshed.
		/// </summary>
		[Key(2)]
		public bool IsSeen;
	}
}
