/*
 * Same layout as the debug variant: questId at key 1, delta at key 2.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsQuestsModule_IncrementQuestById
	{
		[Key(1)]
		public string questId { get; set; }

		[Key(2)]
		public int delta { get; set; }
	}
}
