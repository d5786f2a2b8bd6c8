using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PremiumShopModule_SetDeveloperPayload
	{
		/// <summary>
		/// developerPayload sits at array index 1; renumbering breaks existing data.
		/// </summary>
		[Key(1)]
		public string developerPayload { get; set; }
	}
}
