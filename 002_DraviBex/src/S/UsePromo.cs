using MessagePack;

namespace S
{
	/// <summary>
	/// A request part: the promo code the player entered, for the back end to check.
	/// </summary>
	[MessagePackObject(false)]
	public class UsePromo
	{
		[Key(1)]
		public string Promo { get; set; }
	}
}
