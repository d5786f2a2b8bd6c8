using MessagePack;

namespace S
{
	/// <summary>
	/// The back end's answer to a request.
	/// </summary>
	[MessagePackObject(false)]
	public class Response
	{
		[Key(1)]
		public DataCollection DataCollection { get; set; }
	}
}
