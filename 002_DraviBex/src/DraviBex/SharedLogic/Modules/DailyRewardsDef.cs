/*
 * Serializable daily reward row that picks a currency reward id or a chest tag for one day of one
 * week.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class DailyRewardsDef
	{
		public string Id;
		public string RewardId;
		public string ChestTag;
		public int DayOfWeek;
		public int WeekIndex;
		public bool IsRandom;
	}
}
