/*
 * MessagePack payloads for shared commands, with one class per module method named Module_Method.
 * Each property carries the method's argument under an integer key starting at 1, and commands
 * without parameters have empty payloads.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsDailyRewardModule_ResetRewards
	{
	}

	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsDailyRewardModule_ClaimRewards
	{
		[Key(1)]
		public bool withBonus { get; set; }
	}

	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsDailyRewardModule_DebugNextDay
	{
	}

	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsDailyRewardModule_DebugLastDay
	{
	}

	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsDailyRewardModule_ShowDailyRewards
	{
	}

	[MessagePackObject(keyAsPropertyName: false)]
	public class DesertWarsLeaderboardModule_DebugSetHonorPoints
	{
		[Key(1)]
		public int points { get; set; }
	}
}
