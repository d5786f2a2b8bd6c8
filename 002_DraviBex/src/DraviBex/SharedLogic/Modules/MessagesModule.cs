using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The messages the player has sent to friends of their social network.
	/// </summary>
	public class MessagesModule : SharedLogicModule<MessagesModuleState>
	{
		[SharedCommand]
		internal void RegisterMessage(string fbId)
		{
			State.SentMessages.Add(new SentMessage
			{
				FbId = fbId,
				Timestamp = CommandTimestamp.Ticks
			});
		}
	}
}
