using System.Collections.Generic;
using MessagePack;

namespace S
{
	/// <summary>
	/// The player's quests: the regular ones in their slot order and those of the current career
	/// step; the career steps reached; the reroll timer.
	/// </summary>
	[MessagePackObject(keyAsPropertyName: false)]
	public class QuestModuleState
	{
		[Key(0)]
		public List<QuestState> Quests = new List<QuestState>();

		[Key(1)]
		public List<CareerStepState> CareerSteps = new List<CareerStepState>();

		[Key(2)]
		public QuestStats Stats = new QuestStats();
	}
}
