/*
 * Same single-field layout: an offerId string under key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsOffersModule_CloseExpiredOffer
	{
		[Key(1)]
		public string offerId { get; set; }
	}
}
