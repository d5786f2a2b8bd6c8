/*
 * Holds a single string, fbId, at MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MessagesModule_RegisterMessage
	{
		[Key(1)]
		public string fbId { get; set; }
	}
}
