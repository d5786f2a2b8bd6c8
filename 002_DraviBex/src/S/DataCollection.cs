using MessagePack;

namespace S
{
	/// <summary>
	/// The data an answer carries, serialized as its request's answer type.
	/// </summary>
	[MessagePackObject(false)]
	public class DataCollection
	{
		[Key(1)]
		public byte[] Data { get; set; }
	}
}
