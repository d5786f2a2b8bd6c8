/*
 * Empty MessagePack record; it carries no fields at all.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsOffersModule_UpdateOffers
	{
	}
}
