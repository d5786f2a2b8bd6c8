using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PropertyModule_SetPropertyAsOwned
	{
		/// <summary>
		/// Wire index 1; the property name plays no part in serialization.
		/// </summary>
		[Key(1)]
		public string propertyId { get; set; }
	}
}
