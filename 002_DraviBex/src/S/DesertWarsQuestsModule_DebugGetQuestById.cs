/*
 * Holds the questId string under MessagePack key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsQuestsModule_DebugGetQuestById
	{
		[Key(1)]
		public string questId { get; set; }
	}
}
