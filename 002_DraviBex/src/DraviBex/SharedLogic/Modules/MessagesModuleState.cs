/*
 * Saved messages state: every message the player sent, kept in a MessagePack-serialized list.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class MessagesModuleState
	{
		[Key(0)]
		public List<SentMessage> SentMessages = new List<SentMessage>();
	}
}
