using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The passing of time for the quests: a regular quest whose cooldown is over is replaced by a
	/// new one.
	/// </summary>
	public class QuestEventsModule : SharedLogicModule<QuestEventsState>
	{
		[Dependency] private DesertWarsQuestsModule _questsModule;

		[SharedCommand]
		internal void UpdateEvent()
		{
			_questsModule.UpdateRegularQuests();
		}
	}
}
