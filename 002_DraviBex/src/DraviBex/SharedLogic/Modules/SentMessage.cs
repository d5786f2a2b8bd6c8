using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A message the player sent to a friend of their social network, and when.
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class SentMessage
	{
		[Key(0)]
		public string FbId;

		[Key(1)]
		public long Timestamp;
	}
}
