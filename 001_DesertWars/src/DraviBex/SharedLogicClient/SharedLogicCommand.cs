/*
 * Wraps each shared-logic command as a static call. Each method fills the command's S type with
 * its arguments and hands it, with a fixed id, to Run. Run passes it to the CommandProcessor,
 * which serializes it with MessagePack and applies it to the local SharedLogicCore at
 * SharedTime.Now. The processor then writes the profile to PlayerPrefs and adds the command to its
 * unsent list, which goes to the back end whenever syncing is allowed. Commands that give a value
 * return what the local run produced.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using S;
using UnityDI;

namespace DraviBex.SharedLogicClient {
	/// <summary>
	/// The shared logic's commands as the client sends them: one nested class a module, one method a
	/// command, run on the player's SharedLogicCore under the id SharedLogicCore dispatches it on.
	/// </summary>
	public static class SharedLogicCommand {
		/// <summary>
		/// The processor is looked up in the container on every call, so it must be registered
		/// before any command runs. If the local run throws, the exception reaches the caller, and
		/// the command is neither saved nor queued.
		/// </summary>
		private static T Run<T>(int commandId, object command) {
			return ContainerHolder.Container.Resolve<CommandProcessor>().Process<T>(commandId, command);
		}

		public static class AchievementModule {
			/// <summary>
			/// Returns the reward list from the local run. The back end's answer is never read,
			/// because the processor sends its batch with no callbacks.
			/// </summary>
			public static List<ChestsRewardDef> ClaimReward(string type) {
				return Run<List<ChestsRewardDef>>(-1682027410, new S.AchievementModule_ClaimReward { type = type });
			}
		}

		public static class BattleResultsModule {
			/// <summary>
			/// Void commands run as Run&lt;object&gt; and drop the value; only the change to the
			/// profile remains. If syncing is off, as during a battle, the command waits in the
			/// unsent list and goes out with the rest once syncing is on again.
			/// </summary>
			public static void GivePremiumAccountBonus(BattleResult battleResult, bool isPremium) {
				Run<object>(-1214200239, new S.BattleResultsModule_GivePremiumAccountBonus { battleResult = battleResult, isPremium = isPremium });
			}

			/// <summary>
			/// The battle result and the premium flag both travel in the command, so the back end
			/// gets the same input the local run used.
			/// </summary>
			public static BattleRewards RegisterResult(BattleResult battleResult, bool isPremium) {
				return Run<BattleRewards>(234276661, new S.BattleResultsModule_RegisterResult { battleResult = battleResult, isPremium = isPremium });
			}

			/// <summary>
			/// A command with no fields still gets a container holding its id and an empty
			/// serialized object. It is saved and sent like any other.
			/// </summary>
			public static void SetLimitDialogShown() {
				Run<object>(-1006306773, new S.BattleResultsModule_SetLimitDialogShown());
			}
		}

		public static class CarsModule {
			/// <summary>
			/// The arguments are copied into the command's fields by name, so their order here does
			/// not matter to the payload.
			/// </summary>
			public static void AddCarToSquad(int slotId, string carId) {
				Run<object>(-1432727574, new S.CarsModule_AddCarToSquad { slotId = slotId, carId = carId });
			}

			public static void SetActiveCar(string carId) {
				Run<object>(402261067, new S.CarsModule_SetActiveCar { carId = carId });
			}

			public static void SetActiveWeapon(string weaponId, string carId) {
				Run<object>(-1229499786, new S.CarsModule_SetActiveWeapon { weaponId = weaponId, carId = carId });
			}

			public static void SetDefaultWeapon(string carId) {
				Run<object>(-1404871837, new S.CarsModule_SetDefaultWeapon { carId = carId });
			}

			/// <summary>
			/// The bool is the local outcome only. A false result still leaves the command in the
			/// unsent list, so it is sent either way.
			/// </summary>
			public static bool TryBuySlot(int slotId) {
				return Run<bool>(1224943779, new S.CarsModule_TryBuySlot { slotId = slotId });
			}

			public static bool TryUnlockSlot(int slotId) {
				return Run<bool>(-1572705388, new S.CarsModule_TryUnlockSlot { slotId = slotId });
			}

			public static void UnlockCar(string carId) {
				Run<object>(1779160073, new S.CarsModule_UnlockCar { carId = carId });
			}
		}

		public static class ChestSlotsModule {
			public static void ResetPrice() {
				Run<object>(566343817, new S.ChestSlotsModule_ResetPrice());
			}

			/// <summary>
			/// Takes no arguments, so the returned rewards come wholly from the local run.
			/// </summary>
			public static List<ChestsRewardDef> RollForChest() {
				return Run<List<ChestsRewardDef>>(-1414529232, new S.ChestSlotsModule_RollForChest());
			}

			/// <summary>
			/// The slot index and the premium flag are both stored in the command, so the same
			/// choice reaches the back end.
			/// </summary>
			public static List<ChestsRewardDef> TryOpenChest(int slotIndex, bool isPremium) {
				return Run<List<ChestsRewardDef>>(1167031912, new S.ChestSlotsModule_TryOpenChest { slotIndex = slotIndex, isPremium = isPremium });
			}
		}

		public static class DesertWarsChestModule {
			public static List<ChestsRewardDef> BuyChestByTag(string chestTag) {
				return Run<List<ChestsRewardDef>>(1438882687, new S.DesertWarsChestModule_BuyChestByTag { chestTag = chestTag });
			}
		}

		public static class DesertWarsDailyRewardModule {
			/// <summary>
			/// Unlike the other claims, this returns a single reward definition, not a list.
			/// </summary>
			public static ChestsRewardDef ClaimRewards(bool withBonus) {
				return Run<ChestsRewardDef>(-412854330, new S.DesertWarsDailyRewardModule_ClaimRewards { withBonus = withBonus });
			}
		}

		public static class DesertWarsOffersModule {
			public static void ClaimFreeOffer(string offerId) {
				Run<object>(762398270, new S.DesertWarsOffersModule_ClaimFreeOffer { offerId = offerId });
			}

			public static void CloseExpiredOffer(string offerId) {
				Run<object>(1442014974, new S.DesertWarsOffersModule_CloseExpiredOffer { offerId = offerId });
			}

			public static void UpdateOffers() {
				Run<object>(-1675420876, new S.DesertWarsOffersModule_UpdateOffers());
			}
		}

		public static class DesertWarsQuestsModule {
			public static List<ChestsRewardDef> ClaimQuestReward(string questId, bool doubleReward) {
				return Run<List<ChestsRewardDef>>(-376981462, new S.DesertWarsQuestsModule_ClaimQuestReward { questId = questId, doubleReward = doubleReward });
			}

			public static List<ChestsRewardDef> ClaimStepReward(string stepId) {
				return Run<List<ChestsRewardDef>>(-406259938, new S.DesertWarsQuestsModule_ClaimStepReward { stepId = stepId });
			}

			/// <summary>
			/// The delta is passed as given, including negative values; nothing here checks it.
			/// </summary>
			public static void DebugIncrementQuestById(string questId, int delta) {
				Run<object>(-1196395853, new S.DesertWarsQuestsModule_DebugIncrementQuestById { questId = questId, delta = delta });
			}

			public static void RerollQuest(string questId) {
				Run<object>(-1865305588, new S.DesertWarsQuestsModule_RerollQuest { questId = questId });
			}
		}

		public static class FreeStuffModule {
			/// <summary>
			/// The chest tag is the command's only field; the rewards returned are those the local
			/// run produced for it.
			/// </summary>
			public static List<ChestsRewardDef> GiveAdsChestToPlayer(string chestTag) {
				return Run<List<ChestsRewardDef>>(-1983522338, new S.FreeStuffModule_GiveAdsChestToPlayer { chestTag = chestTag });
			}

			public static void GiveAdsHardToPlayer(string id) {
				Run<object>(-1660287953, new S.FreeStuffModule_GiveAdsHardToPlayer { id = id });
			}

			public static void GiveAdsSoftToPlayer(string id) {
				Run<object>(591957600, new S.FreeStuffModule_GiveAdsSoftToPlayer { id = id });
			}

			public static List<ChestsRewardDef> GiveDailyChestToPlayer(string chestTag) {
				return Run<List<ChestsRewardDef>>(645718289, new S.FreeStuffModule_GiveDailyChestToPlayer { chestTag = chestTag });
			}

			public static void GiveDailyHardToPlayer(string id) {
				Run<object>(-655129641, new S.FreeStuffModule_GiveDailyHardToPlayer { id = id });
			}

			public static void GiveDailySoftToPlayer(string id) {
				Run<object>(1722878360, new S.FreeStuffModule_GiveDailySoftToPlayer { id = id });
			}
		}

		public static class GameStatisticsModule {
			public static void AddNewSession() {
				Run<object>(-1642365557, new S.GameStatisticsModule_AddNewSession());
			}

			public static void AddPlayedGames() {
				Run<object>(-1172960345, new S.GameStatisticsModule_AddPlayedGames());
			}

			public static void AddStartedGames() {
				Run<object>(-1342149382, new S.GameStatisticsModule_AddStartedGames());
			}

			/// <summary>
			/// The distance is an int and is passed on unchanged.
			/// </summary>
			public static void AddTravelledDistance(int distance) {
				Run<object>(1569198213, new S.GameStatisticsModule_AddTravelledDistance { distance = distance });
			}

			public static void SetSessionsCount(int count) {
				Run<object>(-92574074, new S.GameStatisticsModule_SetSessionsCount { count = count });
			}
		}

		public static class KingChestModule {
			public static List<ChestsRewardDef> TryOpenChest() {
				return Run<List<ChestsRewardDef>>(-1569100049, new S.KingChestModule_TryOpenChest());
			}
		}

		public static class MigrationModule {
			public static void OnUserLogin() {
				Run<object>(123786076, new S.MigrationModule_OnUserLogin());
			}
		}

		public static class MoneyModule {
			public static void BuySoftPack(string softPackDefId) {
				Run<object>(976019089, new S.MoneyModule_BuySoftPack { softPackDefId = softPackDefId });
			}

			/// <summary>
			/// Both prices travel with the item id and purchase type. The returned bool is the
			/// local run's answer and is not checked against the back end here.
			/// </summary>
			public static bool TryToSpend(string itemId, string purchaseType, int ingamePrice, int realPrice) {
				return Run<bool>(1257142362, new S.MoneyModule_TryToSpend { itemId = itemId, purchaseType = purchaseType, ingamePrice = ingamePrice, realPrice = realPrice });
			}
		}

		public static class PlayerIdentity {
			public static void SetPlayerName(string name) {
				Run<object>(1686338708, new S.PlayerIdentity_SetPlayerName { name = name });
			}
		}

		public static class PremiumShopModule {
			/// <summary>
			/// The store receipt is serialized into the command together with the sku, so it
			/// reaches the back end with the next batch.
			/// </summary>
			public static void ClaimItem(string skuId, UnityPurchaseReceipt receipt) {
				Run<object>(1201249400, new S.PremiumShopModule_ClaimItem { skuId = skuId, receipt = receipt });
			}

			public static void SetDeveloperPayload(string developerPayload) {
				Run<object>(1906261939, new S.PremiumShopModule_SetDeveloperPayload { developerPayload = developerPayload });
			}
		}

		public static class PromoModule {
			/// <summary>
			/// All three strings are passed as given, nulls included.
			/// </summary>
			public static void UsePromo(string promocode, string function, string parameter) {
				Run<object>(-1040763236, new S.PromoModule_UsePromo { promocode = promocode, function = function, parameter = parameter });
			}
		}

		public static class RateGameModule {
			public static void NeverRateGame() {
				Run<object>(795395110, new S.RateGameModule_NeverRateGame());
			}

			public static void RateGameLater() {
				Run<object>(1345014553, new S.RateGameModule_RateGameLater());
			}
		}

		public static class TokenShopModule {
			public static void BuyCardInSlot(int slotId) {
				Run<object>(-1547758449, new S.TokenShopModule_BuyCardInSlot { slotId = slotId });
			}

			public static void RefreshShop() {
				// Returns nothing. Any change the refresh makes is read from the profile
				// afterwards.
				Run<object>(-232673575, new S.TokenShopModule_RefreshShop());
			}

			public static void SetSeen() {
				Run<object>(960361796, new S.TokenShopModule_SetSeen());
			}
		}

		public static class TutorialModule {
			public static void SetBattleChangeCarShown() {
				Run<object>(315173906, new S.TutorialModule_SetBattleChangeCarShown());
			}

			public static void SetFreeBuyBackUsed() {
				Run<object>(-2042036845, new S.TutorialModule_SetFreeBuyBackUsed());
			}

			public static void SetLookedAtCareerGoals() {
				Run<object>(-230051950, new S.TutorialModule_SetLookedAtCareerGoals());
			}

			public static void SetSecondBattleStarted() {
				Run<object>(-387075979, new S.TutorialModule_SetSecondBattleStarted());
			}

			public static void SetTutorialCompleted() {
				// Each tutorial flag is a separate command with no fields; calling one twice
				// queues two commands.
				Run<object>(873734462, new S.TutorialModule_SetTutorialCompleted());
			}

			public static void SetTutorialMissionFinished() {
				Run<object>(1044629707, new S.TutorialModule_SetTutorialMissionFinished());
			}
		}

		public static class UpgradesModule {
			public static void BuyUpgrade(string upgradeInfo) {
				Run<object>(1873632470, new S.UpgradesModule_BuyUpgrade { upgradeInfo = upgradeInfo });
			}

			public static void SpeedUpUpgrade() {
				Run<object>(-1432991162, new S.UpgradesModule_SpeedUpUpgrade());
			}

			public static void UseReadyUpgrade() {
				Run<object>(-1909697591, new S.UpgradesModule_UseReadyUpgrade());
			}
		}

		public static class WeaponsModule {
			public static void UnlockWeapon(string weaponId) {
				// As with every command here, the profile has been written to PlayerPrefs by the
				// time this returns.
				Run<object>(1868674639, new S.WeaponsModule_UnlockWeapon { weaponId = weaponId });
			}
		}
	}
}
