using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// An offer the player has now, and when it ends (ticks).
	/// </summary>
	[MessagePackObject]
	public class OfferState
	{
		[Key(0)]
		public string OfferId;

		[Key(1)]
		public long EndTimestamp;
	}
}
