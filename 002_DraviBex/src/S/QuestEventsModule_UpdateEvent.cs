using MessagePack;

namespace S
{
	/// <summary>
	/// No members; its MessagePack form is an empty array.
	/// </summary>
	[MessagePackObject(false)]
	public class QuestEventsModule_UpdateEvent
	{
	}
}
