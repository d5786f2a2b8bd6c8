/*
 * Turns the definitions JSON into typed tables by reflection. FromJson first sets each list field
 * marked GooglePageRef from the JSON property of that page name. It then builds each Dictionary
 * field from the one list field of its value type, keyed by each row's Id field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using Newtonsoft.Json.Linq;

namespace DraviBex.SharedLogic
{
	/// <summary>
	/// The game's definitions: one list for each page of the definitions data, and the defs that
	/// have an Id by their Id.
	/// </summary>
	public class Definitions
	{
		/// <summary>
		/// Each GooglePageRef name is looked up as a top-level JSON property and its rows are
		/// converted to the list's element type; a list field without the attribute is never
		/// loaded.
		/// </summary>
		[GooglePageRef("Cars")] public List<CarDef> CarDefs;
		[GooglePageRef("CarUpgrades")] public List<CarUpgradeDef> CarUpgradeDefs;
		[GooglePageRef("Weapons")] public List<WeaponDef> WeaponDefs;
		[GooglePageRef("WeaponUpgrades")] public List<WeaponUpgradeDef> WeaponUpgradeDefs;
		[GooglePageRef("Chips")] public List<ChipDef> ChipDefs;
		[GooglePageRef("Slots")] public List<SlotDef> SlotDefs;
		[GooglePageRef("Chests")] public List<ChestDef> ChestDefs;
		[GooglePageRef("ChestRewards")] public List<ChestsRewardDef> ChestsRewardDefs;
		[GooglePageRef("DailyRewards")] public List<DailyRewardsDef> DailyRewardsDefs;
		[GooglePageRef("ChestsOrder")] public List<ChestOrderDef> ChestOrderDefs;
		[GooglePageRef("KingChestsOrder")] public List<KingChestOrderDef> KingChestOrderDefs;
		[GooglePageRef("CareerSteps")] public List<CareerStepDef> CareerStepDefs;
		[GooglePageRef("Quests")] public List<QuestDef> QuestDefs;
		[GooglePageRef("Achievements")] public List<AchievementDef> AchievementDefs;
		[GooglePageRef("TokenShop")] public List<TokenShopItemDef> TokenShopItemDefs;
		[GooglePageRef("Badges")] public List<BadgeDef> BadgeDefs;
		[GooglePageRef("BattleRevenues")] public List<BattleRevenueDef> BattleRevenueDefs;
		[GooglePageRef("StarRewards")] public List<StarRewardDef> StarRewardDefs;
		[GooglePageRef("Revenues")] public List<RevenueDef> RevenueDefs;
		[GooglePageRef("Settings")] public List<SettingsDef> SettingsDefs;
		[GooglePageRef("BankCardsDefs")] public List<BankCardsDef> BankCardsDefs;
		[GooglePageRef("Premium")] public List<PremiumPackDef> PremiumPackDefs;
		[GooglePageRef("SoftMoneyShopItems")] public List<SoftMoneyShopItemDef> SoftMoneyShopItemDefs;
		[GooglePageRef("Experience")] public List<ExperienceDef> ExperienceDefs;
		[GooglePageRef("Properties")] public List<PropertyDef> PropertyDefs;
		[GooglePageRef("MyTest")] public List<MyTestDef> MyTestDefs;
		[GooglePageRef("Offers")] public List<OfferDef> OfferDefs;
		[GooglePageRef("RewardPoolLists")] public List<RewardPoolListDef> RewardPoolListDefs;
		[GooglePageRef("RewardPools")] public List<RewardPoolDef> RewardPoolDefs;
		[GooglePageRef("Leagues")] public List<LeagueDef> LeagueDefs;
		[GooglePageRef("BotPresets")] public List<BotPreset> BotPresets;
		[GooglePageRef("SurvBots")] public List<SurvBotDef> SurvBotDefs;
		[GooglePageRef("SurvWaves")] public List<SurvWaveDef> SurvWaveDefs;
		[GooglePageRef("Skills")] public List<SkillDef> SkillDefs;

		/// <summary>
		/// Not read from JSON: FromJson rebuilds each from the list of its value type, so each
		/// needs exactly one List field of that type, and that type needs a public Id field.
		/// </summary>
		public Dictionary<string, CarDef> CarDefDict;
		public Dictionary<string, CarUpgradeDef> CarUpgradeDefDict;
		public Dictionary<string, WeaponDef> WeaponDefDict;
		public Dictionary<string, WeaponUpgradeDef> WeaponUpgradeDefDict;
		public Dictionary<string, ChipDef> ChipDefDict;
		public Dictionary<string, ChestsRewardDef> ChestsRewardDefDict;
		public Dictionary<string, DailyRewardsDef> DailyRewardsDefDict;
		public Dictionary<string, CareerStepDef> CareerStepDefDict;
		public Dictionary<string, QuestDef> QuestDefDict;
		public Dictionary<string, TokenShopItemDef> TokenShopItemDefDict;
		public Dictionary<string, BadgeDef> BadgeDefDict;
		public Dictionary<string, RevenueDef> RevenueDefDict;
		public Dictionary<string, SettingsDef> SettingsDefDict;
		public Dictionary<string, OfferDef> OfferDefDict;
		public Dictionary<string, SkillDef> SkillDefDict;

		/// <summary>
		/// Reads the definitions data: a JSON object with one array of rows for each page.
		/// </summary>
		public static Definitions FromJson(string json)
		{
			var pages = JObject.Parse(json);
			var defs = new Definitions();
			// Public fields only; a non-public list or dictionary is skipped by both passes.
			var fields = typeof(Definitions).GetFields();
			foreach (var field in fields)
			{
				var page = field.GetCustomAttribute<GooglePageRefAttribute>();
				// A page absent from the JSON loads as an empty list rather than null, so the
				// dictionary pass still finds a list to read.
				if (page != null)
					field.SetValue(defs, (pages[page.Page] ?? new JArray()).ToObject(field.FieldType));
			}
			// Must follow the first loop, since each dictionary is built from a list that loop
			// filled; for example CarDefDict takes its rows from CarDefs.
			foreach (var field in fields.Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				var defType = field.FieldType.GetGenericArguments()[1];
				// Single throws when no list field, or more than one, has this element type.
				var list = (IEnumerable)fields.Single(f => f.FieldType == typeof(List<>).MakeGenericType(defType)).GetValue(defs);
				var dict = (IDictionary)Activator.CreateInstance(field.FieldType);
				var id = defType.GetField("Id");
				// Indexer assignment: with two rows whose Id is "a", the later row replaces the
				// earlier one; a null Id throws.
				foreach (var def in list)
					dict[id.GetValue(def)] = def;
				field.SetValue(defs, dict);
			}
			return defs;
		}
	}
}
