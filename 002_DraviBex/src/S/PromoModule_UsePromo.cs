using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PromoModule_UsePromo
	{
		[Key(1)]
		public string promocode { get; set; }

		[Key(2)]
		public string function { get; set; }

		/// <summary>
		/// Keys 1 to 3 give a four-slot array; slot 0 is nil.
		/// </summary>
		[Key(3)]
		public string parameter { get; set; }
	}
}
