/*
 * AchievementModule rewrites Id, CurrentLevel and FinalGoalReached on each claim, but
 * CurrentProgress carries over, so it may already meet the next level's Goal.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class AchievementState
	{
		[Key(0)]
		public string Id;

		[Key(1)]
		public int CurrentProgress;

		[Key(2)]
		public int CurrentLevel;

		[Key(3)]
		public bool AllRewardsCollected;

		[Key(4)]
		public string Type;

		[Key(5)]
		public string Action;

		[Key(6)]
		public bool FinalGoalReached;

		[Key(7)]
		public bool IsUnlockedByPrerequisite;

		[Key(8)]
		public bool HiddenInList;
	}
}
