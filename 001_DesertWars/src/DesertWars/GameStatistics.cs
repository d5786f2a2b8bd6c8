/*
 * Turns each analytics event into one log line. Every public method passes a fixed event name and
 * its own arguments, in parameter order, to Report, which joins them after a "Statistics: " prefix
 * and hands the line to Debug.Log. Nothing is kept between calls, so the methods can be called in
 * any order and from any screen. The logged name is the string each method passes, not the
 * method's name, so lines in the log are matched by that string.
 */
using System.Text;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The game's analytics events. Each event is written to the log with its values; no analytics
	/// service is reached from this build.
	/// </summary>
	public static class GameStatistics {
		/// <summary>
		/// A single value gives a line such as "Statistics: TutorialStatStep intro", with one space
		/// before the value and no comma.
		/// </summary>
		public static void OnTutorialStatStep(string step) {
			Report("TutorialStatStep", step);
		}

		public static void OnOutsideClick(string screen) {
			Report("OutsideClick", screen);
		}

		/// <summary>
		/// Strings such as cameFrom are appended as they are, so a comma inside one reads like a
		/// separator in the line.
		/// </summary>
		public static void OnShopItemClick(string itemId, string cameFrom, int totalSessions) {
			Report("ShopItemClick", itemId, cameFrom, totalSessions);
		}

		public static void OnDailyDealPurchased(string itemId, bool dailyDealsNew, int totalSessions) {
			Report("DailyDealPurchased", itemId, dailyDealsNew, totalSessions);
		}

		public static void OnDailyDealsVisited(bool dailyDealsNew, int totalSessions) {
			Report("DailyDealsVisited", dailyDealsNew, totalSessions);
		}

		public static void OnVideoWatched(string screen, string reward, string itemId) {
			Report("VideoWatched", screen, reward, itemId);
		}

		public static void OnCareerQuestClaimed(string questId) {
			Report("CareerQuestClaimed", questId);
		}

		/// <summary>
		/// Logged as DailyRewardClaimed, with the values in parameter order and daysFromFirstLogin
		/// first.
		/// </summary>
		public static void OnDailyrewardClaimed(int daysFromFirstLogin, int day, string rewardId, int totalSessions) {
			Report("DailyRewardClaimed", daysFromFirstLogin, day, rewardId, totalSessions);
		}

		public static void OnSpeedupUpgrade(string itemType, string upgradeId, int level, int price, int totalSessions) {
			Report("SpeedupUpgrade", itemType, upgradeId, level, price, totalSessions);
		}

		public static void OnCurrencySpent(string currency, string purchaseType, string item, int amount, int totalSessions, int totalPlayedTime, int level) {
			Report("CurrencySpent", currency, purchaseType, item, amount, totalSessions, totalPlayedTime, level);
		}

		/// <summary>
		/// The decimal price and the float win rate are written through their ToString, so their
		/// format follows the thread's current culture.
		/// </summary>
		public static void OnFirstPurchase(string skuId, decimal price, string currency, string productFamily, string screenName, int ingame, int real, float recentWinRate, int totalSessions) {
			Report("FirstPurchase", skuId, price, currency, productFamily, screenName, ingame, real, recentWinRate, totalSessions);
		}

		public static void OnInAppPurchase(string skuId, string productFamily, string screenName, int totalSessions, int totalPurchases, int totalPlayedTime) {
			Report("InAppPurchase", skuId, productFamily, screenName, totalSessions, totalPurchases, totalPlayedTime);
		}

		public static void OnSessionEnded(int sessionLength, string screenName, int ingame, int real, int chestCoins, int matchesPlayed, int totalMatches, float recentWinRate, int totalSessions) {
			Report("SessionEnded", sessionLength, screenName, ingame, real, chestCoins, matchesPlayed, totalMatches, recentWinRate, totalSessions);
		}

		public static void OnBattleStarted(string scene, int level, int carsAlive, bool premiumActive, int bots, int startedMatches, int totalSessions) {
			Report("BattleStarted", scene, level, carsAlive, premiumActive, bots, startedMatches, totalSessions);
		}

		public static void OnCarSelected(string carId, string weaponId, string scene, int carLevel, int weaponLevel, int totalSessions, int matchTime, int startedMatches, int slot) {
			Report("CarSelected", carId, weaponId, scene, carLevel, weaponLevel, totalSessions, matchTime, startedMatches, slot);
		}

		/// <summary>
		/// The bool isBot is written as True or False.
		/// </summary>
		public static void OnKill(string carId, string weaponId, string scene, int carLevel, int weaponLevel, float distance, bool isBot, int startedMatches, int matchTime) {
			Report("Kill", carId, weaponId, scene, carLevel, weaponLevel, distance, isBot, startedMatches, matchTime);
		}

		public static void OnDeath(string carId, string weaponId, string scene, int lifeTime, int score, int damage, int startedMatches, int level, int slot) {
			Report("Death", carId, weaponId, scene, lifeTime, score, damage, startedMatches, level, slot);
		}

		public static void OnBattleEnded(string carId, bool buyBackUsed, string scene, int roundScores, float matchTime, string endReason, int frags, int deaths, int startedMatches) {
			Report("BattleEnded", carId, buyBackUsed, scene, roundScores, matchTime, endReason, frags, deaths, startedMatches);
		}

		public static void OnBattleEndedExt(int weaponDamage, float firstEncounterTime, int encounterCounter, float averageFps, int criticalFpsCount, int startedMatches) {
			Report("BattleEndedExt", weaponDamage, firstEncounterTime, encounterCounter, averageFps, criticalFpsCount, startedMatches);
		}

		public static void OnBattleAbandoned(int matchTime, bool isSpectator, string abandonType, int destroyed, int deaths, int damage, int startedMatches, int lives) {
			Report("BattleAbandoned", matchTime, isSpectator, abandonType, destroyed, deaths, damage, startedMatches, lives);
		}

		public static void OnBattleRewardReceived(int matchesToday, int inGame, int chestMoney, int totalSessions, int startedMatches, bool premiumActive) {
			Report("BattleRewardReceived", matchesToday, inGame, chestMoney, totalSessions, startedMatches, premiumActive);
		}

		public static void OnSecondTutorialBattleEnd(int weaponDamage, bool driftCompleted) {
			Report("SecondTutorialBattleEnd", weaponDamage, driftCompleted);
		}

		public static void OnUnableToConnect(string cause) {
			Report("UnableToConnect", cause);
		}

		/// <summary>
		/// The line's event name is Disconnect, whatever this method is called.
		/// </summary>
		public static void OnDisconneect(string cause) {
			Report("Disconnect", cause);
		}

		/// <summary>
		/// Formats each value through StringBuilder.Append(object). A null value adds nothing and
		/// leaves two separators side by side. A call with no values would log only the prefix and
		/// the name.
		/// </summary>
		private static void Report(string eventName, params object[] values) {
			var line = new StringBuilder("Statistics: ").Append(eventName);
			// The first value follows the name after a space, and each later one follows a comma
			// and a space. For example, Report("DailyDealsVisited", true, 5) gives "Statistics:
			// DailyDealsVisited True, 5".
			for (var i = 0; i < values.Length; i++) {
				line.Append(i == 0 ? " " : ", ").Append(values[i]);
			}
			// Each event is one Debug.Log call, so it shows as one entry in the Unity console and
			// the player log.
			Debug.Log(line.ToString());
		}
	}
}
