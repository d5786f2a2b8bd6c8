/*
 * Names the offer by its offerId string at key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsOffersModule_ClaimFreeOffer
	{
		[Key(1)]
		public string offerId { get; set; }
	}
}
