/*
 * A questId at key 1 and a doubleReward flag at key 2.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsQuestsModule_ClaimQuestReward
	{
		[Key(1)]
		public string questId { get; set; }

		[Key(2)]
		public bool doubleReward { get; set; }
	}
}
