/*
 * Start and end of the premium subscription in ticks; both stay 0 until the first purchase.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class PremiumModuleState
	{
		[Key(0)]
		public long SubscriptionStartTimestamp;

		[Key(1)]
		public long SubscriptionEndTimestamp;
	}
}
