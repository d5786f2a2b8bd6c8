using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class RateGameState
	{
		[Key(0)]
		public bool NeverRate;

		/// <summary>
		/// No offer to rate the game before this time.
		/// </summary>
		[Key(1)]
		public long NextOfferTimestamp;
	}
}
