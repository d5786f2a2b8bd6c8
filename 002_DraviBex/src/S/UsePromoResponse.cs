using MessagePack;

namespace S
{
	/// <summary>
	/// The back end's answer to a promo code: whether it is accepted and, when it is, the code and
	/// the bonus it gives (a function of the promo module and its parameter).
	/// </summary>
	[MessagePackObject(false)]
	public class UsePromoResponse
	{
		[Key(1)]
		public PromoCodeResponseCode PromoResponseCode { get; set; }

		[Key(2)]
		public string PromoCode { get; set; }

		[Key(3)]
		public string Function { get; set; }

		[Key(4)]
		public string Parameter { get; set; }
	}
}
