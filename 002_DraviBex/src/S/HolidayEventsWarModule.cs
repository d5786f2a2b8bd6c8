/*
 * Defines MessagePack payload classes, one per module command, each named ModuleName_MethodName
 * and carrying that command's arguments as properties. For example,
 * DesertWarsChestModule_BuyChestByTag and DesertWarsChestModule_DebugGiveReward carry the chestTag
 * and rewardId parameters of the matching [SharedCommand] methods. Classes with no properties
 * stand for commands that take no arguments. Every compiler warning is disabled for the file and
 * restored at its end.
 */
#pragma warning disable

using Newtonsoft.Json;
using MessagePack;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;

namespace S
{
	[MessagePackObject]
	public class ChestSlotsModule_ResetPrice
	{
	}

	[MessagePackObject]
	public class ChestSlotsModule_RollForChest
	{
	}

	[MessagePackObject]
	public class ChestSlotsModule_StartOpeningChest
	{
		/// <summary>
		/// Property keys start at 1 and follow parameter order, so renumbering a key changes the
		/// serialized layout of that command.
		/// </summary>
		[Key(1)]
		public int slotIndex { get; set; }
	}

	[MessagePackObject]
	public class ChestSlotsModule_TryOpenChest
	{
		/// <summary>
		/// slotIndex is at key 1 and isPremium at key 2, the same layout the instant-open payload
		/// below uses.
		/// </summary>
		[Key(1)]
		public int slotIndex { get; set; }

		[Key(2)]
		public bool isPremium { get; set; }
	}

	[MessagePackObject]
	public class ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest
	{
		[Key(1)]
		public int slotIndex { get; set; }

		[Key(2)]
		public bool isPremium { get; set; }
	}

	[MessagePackObject]
	public class ChestSlotsModule_ReduceTimeByAd
	{
		[Key(1)]
		public int slotIndex { get; set; }
	}

	[MessagePackObject]
	public class ChestSlotsModule_GiveAdsChest
	{
	}

	[MessagePackObject]
	public class ChestSlotsModule_DebugAddChest
	{
	}

	[MessagePackObject]
	public class ChestSlotsModule_DebugOpenChestByTag
	{
		[Key(1)]
		public string tag { get; set; }
	}

	[MessagePackObject]
	public class ChestSlotsModule_DebugResetSoon
	{
	}

	[MessagePackObject]
	public class DesertWarsChestModule_BuyChestByTag
	{
		[Key(1)]
		public string chestTag { get; set; }
	}

	[MessagePackObject]
	public class DesertWarsChestModule_DebugGiveReward
	{
		[Key(1)]
		public string rewardId { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_GiveDailyChestToPlayer
	{
		[Key(1)]
		public string chestTag { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_GiveAdsChestToPlayer
	{
		[Key(1)]
		public string chestTag { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_GiveDailyHardToPlayer
	{
		[Key(1)]
		public string id { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_GiveAdsHardToPlayer
	{
		[Key(1)]
		public string id { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_GiveDailySoftToPlayer
	{
		[Key(1)]
		public string id { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_GiveAdsSoftToPlayer
	{
		[Key(1)]
		public string id { get; set; }
	}

	[MessagePackObject]
	public class FreeStuffModule_DebugResetCooldown
	{
	}

	[MessagePackObject]
	public class KingChestModule_TryOpenChest
	{
	}

	[MessagePackObject]
	public class KingChestModule_DebugGetAllStars
	{
	}
}
#pragma warning restore
