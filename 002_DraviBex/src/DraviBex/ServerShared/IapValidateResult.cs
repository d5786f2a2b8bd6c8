namespace DraviBex.ServerShared
{
	/// <summary>
	/// What the store's receipt validation answered for a purchase.
	/// </summary>
	public class IapValidateResult
	{
	}
}
