/*
 * One string, type, stored by position under MessagePack integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class AchievementModule_ClaimReward
	{
		[Key(1)]
		public string type { get; set; }
	}
}
