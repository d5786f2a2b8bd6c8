/*
 * One stepId string, serialized by position at integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class DesertWarsQuestsModule_ClaimStepReward
	{
		[Key(1)]
		public string stepId { get; set; }
	}
}
