using System.Collections.Generic;
using MessagePack;

namespace S
{
	/// <summary>
	/// A request to the back end: the part that is set says what is asked.
	/// </summary>
	[MessagePackObject(false)]
	public class Request
	{
		[Key(1)]
		public List<CommandContainer> Commands { get; set; }

		[Key(2)]
		public UsePromo UsePromo { get; set; }

		[Key(3)]
		public SendFeedback SendFeedback { get; set; }

		[Key(4)]
		public DeleteUserRequest DeleteUserRequest { get; set; }
	}
}
