namespace S
{
	/// <summary>
	/// What the back end answers to a promo code.
	/// </summary>
	public enum PromoCodeResponseCode
	{
		Ok,
		WrongCode,
		AlreadyUsed,
		LimitReached
	}
}
