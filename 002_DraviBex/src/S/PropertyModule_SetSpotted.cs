using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PropertyModule_SetSpotted
	{
		/// <summary>
		/// id sits at slot 1; slot 0 is nil, as no key 0 exists.
		/// </summary>
		[Key(1)]
		public string id { get; set; }
	}
}
