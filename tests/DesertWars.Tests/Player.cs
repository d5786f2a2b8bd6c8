/*
 * Runs one player's shared logic outside the game. The definitions are read once from the
 * repository's defs.json, and the core is built on a given profile (or none) and then logged in.
 * Run serializes each command with MessagePack and hands it to the core under the id found by its
 * type's name, at the time in Now. Tests set Now before each Run, then pass Core.UserProfile to
 * Game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DraviBex.SharedLogic;
using DraviBex.UniversalSerializer;
using MessagePack;

namespace DesertWars.Tests
{
	/// <summary>
	/// A player's shared logic as the game runs it: the definitions data, a login, then commands sent
	/// under the ids that SharedLogicCore dispatches them on.
	/// </summary>
	internal class Player
	{
		/// <summary>
		/// Keyed by the command type's bare name. A type missing here makes Run throw
		/// KeyNotFoundException before the core sees the command.
		/// </summary>
		private static readonly Dictionary<string, int> CommandIds = new Dictionary<string, int>
		{
			{ "MigrationModule_OnUserLogin", 123786076 },
			{ "BattleResultsModule_RegisterResult", 234276661 },
			{ "CarsModule_SetActiveCar", 402261067 },
			{ "CarsModule_AddCarToSquad", -1432727574 },
			{ "CarsModule_UnlockCar", 1779160073 },
			{ "CarsModule_TryBuySlot", 1224943779 },
			{ "CarsModule_TryUnlockSlot", -1572705388 },
			{ "AchievementModule_ClaimReward", -1682027410 },
			{ "ChestSlotsModule_ResetPrice", 566343817 },
			{ "ChestSlotsModule_RollForChest", -1414529232 },
			{ "ChestSlotsModule_StartOpeningChest", 1620688362 },
			{ "ChestSlotsModule_TryOpenChest", 1167031912 },
			{ "DesertWarsChestModule_BuyChestByTag", 1438882687 },
			{ "KingChestModule_TryOpenChest", -1569100049 },
			{ "DesertWarsDailyRewardModule_ClaimRewards", -412854330 },
			{ "DesertWarsQuestsModule_ClaimQuestReward", -376981462 },
			{ "DesertWarsQuestsModule_ClaimStepReward", -406259938 },
			{ "DesertWarsQuestsModule_IncrementQuestById", 1898637076 },
			{ "FreeStuffModule_GiveDailyHardToPlayer", -655129641 },
			{ "FreeStuffModule_GiveDailySoftToPlayer", 1722878360 },
			{ "MoneyModule_TryToSpend", 1257142362 },
			{ "MoneyModule_BuySoftPack", 976019089 },
			{ "PlayerIdentity_SetPlayerName", 1686338708 },
			{ "PremiumShopModule_ClaimItem", 1201249400 },
			{ "UpgradesModule_BuyUpgrade", 1873632470 },
			{ "UpgradesModule_UseReadyUpgrade", -1909697591 },
			{ "WeaponsModule_UnlockWeapon", 1868674639 },
		};

		public static readonly Definitions Defs = Definitions.FromJson(File.ReadAllText(Path.Combine(RepositoryRoot, "001_DesertWars", "Resources", "defs.json")));

		public static string RepositoryRoot
		{
			get
			{
				var dir = AppContext.BaseDirectory;
				// Walks up from the test binaries' folder until a folder holds 001_DesertWars.
				// Past the root, GetDirectoryName returns null and Path.Combine throws.
				while (!Directory.Exists(Path.Combine(dir, "001_DesertWars")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public readonly SharedLogicCore Core;
		/// <summary>
		/// Each command is processed at this time, so moving it before a Run places that command
		/// earlier or later.
		/// </summary>
		public DateTime Now = new DateTime(2026, 3, 2, 10, 0, 0);

		public Player(S.UserProfile profile = null)
		{
			Core = new SharedLogicCore(profile, Defs);
			// The login runs first, before any command a test sends.
			Run(new S.MigrationModule_OnUserLogin());
		}

		public T Module<T>()
		{
			return Core.GetModule<T>();
		}

		public T Run<T>(object command)
		{
			// Serialized by the runtime type, since the parameter is only object.
			var data = MessagePackSerializer.NonGeneric.Serialize(command.GetType(), command, GeneratedFormatterResolver.Instance);
			return Core.ProcessCommand<T>(new S.CommandContainer { CommandId = CommandIds[command.GetType().Name], CommandData = data }, Now);
		}

		public void Run(object command)
		{
			Run<object>(command);
		}
	}
}
