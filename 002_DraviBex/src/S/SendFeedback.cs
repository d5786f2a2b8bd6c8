using MessagePack;

namespace S
{
	/// <summary>
	/// A request part: the player's feedback, with the address to answer to.
	/// </summary>
	[MessagePackObject(false)]
	public class SendFeedback
	{
		[Key(1)]
		public string caption { get; set; }

		[Key(2)]
		public string description { get; set; }

		[Key(3)]
		public string email { get; set; }
	}
}
