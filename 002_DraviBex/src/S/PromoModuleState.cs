using System.Collections.Generic;
using MessagePack;

namespace S
{
	/// <summary>
	/// The promo codes the player has used.
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class PromoModuleState
	{
		[Key(0)]
		public List<string> UsedPromoCodes = new List<string>();
	}
}
