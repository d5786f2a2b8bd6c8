using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The state of QuestEventsModule: nothing of its own, the quests it updates are kept by
	/// DesertWarsQuestsModule.
	/// </summary>
	[MessagePackObject]
	public class QuestEventsState
	{
	}
}
