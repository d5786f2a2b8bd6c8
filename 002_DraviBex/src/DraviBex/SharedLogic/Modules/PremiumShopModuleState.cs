using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The developer payload the client set for the purchase it is making; the next claimed
	/// purchase takes it.
	/// </summary>
	[MessagePackObject]
	public class PremiumShopModuleState
	{
		[Key(0)]
		public string DeveloperPayload;
	}
}
