using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The offers the player has now, and the ids of those already claimed or expired, which are
	/// not offered again.
	/// </summary>
	[MessagePackObject]
	public class OffersModuleState
	{
		[Key(0)]
		public List<OfferState> Offers = new List<OfferState>();

		[Key(1)]
		public List<string> ClosedOffers = new List<string>();
	}
}
