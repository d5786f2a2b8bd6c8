/*
 * AchievementModule's saved state: one AchievementState per achievement Type, the claimed progress
 * points and claim count, and the first-login ticks with elapsed days.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class AchievementModuleState
	{
		[Key(0)]
		public List<AchievementState> SavedAchievements = new List<AchievementState>();

		[Key(1)]
		public int OverallProgress;

		[Key(2)]
		public long FirstLoginTime;

		[Key(3)]
		public int DaysFromFirstLogin;

		[Key(4)]
		public int AchievementsUnlocked;
	}
}
