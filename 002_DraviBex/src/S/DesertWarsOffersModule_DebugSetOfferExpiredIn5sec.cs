/*
 * Carries only the offerId at key 1; no time value travels.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsOffersModule_DebugSetOfferExpiredIn5sec
	{
		[Key(1)]
		public string offerId { get; set; }
	}
}
