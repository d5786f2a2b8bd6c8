using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PropertyModule_BuyProperty
	{
		/// <summary>
		/// propertyId at index 1 of a two-slot array.
		/// </summary>
		[Key(1)]
		public string propertyId { get; set; }
	}
}
