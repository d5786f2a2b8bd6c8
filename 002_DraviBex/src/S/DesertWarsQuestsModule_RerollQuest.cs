/*
 * Holds one questId string at MessagePack integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsQuestsModule_RerollQuest
	{
		[Key(1)]
		public string questId { get; set; }
	}
}
