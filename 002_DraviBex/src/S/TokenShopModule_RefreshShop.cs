using MessagePack;

namespace S
{
	/// <summary>
	/// No fields; MessagePack writes it as an empty array.
	/// </summary>
	[MessagePackObject(false)]
	public class TokenShopModule_RefreshShop
	{
	}
}
