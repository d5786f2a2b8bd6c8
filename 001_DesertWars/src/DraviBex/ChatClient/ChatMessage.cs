namespace DraviBex.ChatClient {
	/// <summary>
	/// A message of a chat channel, with who sent it.
	/// </summary>
	public class ChatMessage {
		public string Channel;
		public string Sender;
		public string Text;
	}
}
